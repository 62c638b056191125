using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Hosting;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using AjaxControlToolkit;
using MelneNix.WebControls.AJAX.ModalPopupAnimationExtender;
using WykqModel;
using Xunit;
using static BFWR7XKogXOZqNefin.StringTable;

// Runs in the site's domain made by ApplicationHost (web.config, markup, Application_Start); the build puts it in bin.
public class Site : MarshalByRefObject
{
    private readonly SessionStateItemCollection session = new SessionStateItemCollection();
    private readonly StringWriter output = new StringWriter();

    public int Sql(string sql, params object[] values) => new WykqEntities().Database.ExecuteSqlCommand(sql, values);

    public string Get(string page, string query = "")
    {
        output.GetStringBuilder().Clear();
        HttpRuntime.ProcessRequest(new SimpleWorkerRequest(page, query, output));
        return output.ToString();
    }

    public string Captcha()
    {
        new CaptchaImage().ProcessRequest(Context());
        return HttpContext.Current.Response.ContentType + session[DJ0mTYhPL(378)];
    }

    public string Render(string animations)
    {
        UserControl box = new UserControl { ID = "box", Controls = { new Panel { ID = "Popup" } } };
        box.Controls.Add(new ModalPopupAnimationExtender { TargetControlID = "Popup", ModalPopupBehaviorID = "popup", Animations = animations });
        new Page { Controls = { new System.Web.UI.HtmlControls.HtmlForm { Controls = { new ScriptManager(), box } } } }.ProcessRequest(Context());
        HttpContext.Current.Response.Flush();
        return output.ToString();
    }

    // Makes the page's controls as its markup does, sets these texts (else session values), calls the handler and
    // gives back the text of the named control, or the popup's state, the redirect, the script or the session admin.
    public string Run(bool newSession, string pageClass, string handler, string result, params string[] input)
    {
        if (newSession) session.Clear();
        HttpContext context = Context();
        Page page = (Page)Activator.CreateInstance(typeof(WykqEntities).Assembly.GetType(pageClass));
        Call(page, "SetContext", context);
        foreach (FieldInfo field in page.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance).Where(f => typeof(Control).IsAssignableFrom(f.FieldType)))
        {
            page.Controls.Add((Control)Activator.CreateInstance(field.FieldType));
            page.Controls[page.Controls.Count - 1].ID = field.Name;
            field.SetValue(page, page.Controls[page.Controls.Count - 1]);
        }
        for (int i = 0; i < input.Length; i += 2)
        {
            if (page.FindControl(input[i]) is TextBox box) box.Text = input[i + 1];
            else session[input[i]] = input[i + 1];
        }
        Call(page.FindControl("ScriptManager1"), "OnInit", EventArgs.Empty);
        Call(page, handler, null, EventArgs.Empty);
        if (page.FindControl("ModalPopupExtender1") is ModalPopupExtender popup)
        {
            popup.TargetControlID = "lbn_cg_zhmm";
            popup.PopupControlID = "Panel1";
            Call(popup, "OnPreRender", EventArgs.Empty);
        }
        return result == "popup" ? page.FindControl("Panel1").Visible.ToString()
            : result == "redirect" ? context.Response.RedirectLocation
            : result == "script" ? ScriptManager.GetCurrent(page).GetRegisteredStartupScripts().Single().Script
            : result == "admin" ? (session[DJ0mTYhPL(0)] as Wy_admin).Yhm
            : ((ITextControl)page.FindControl(result)).Text;
    }

    private HttpContext Context()
    {
        output.GetStringBuilder().Clear();
        HttpContext context = HttpContext.Current = new HttpContext(new SimpleWorkerRequest("", "", output));
        SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("", session, null, 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
        return context;
    }

    private static void Call(object target, string method, params object[] arguments) =>
        target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, arguments);
}

public class SiteTests
{
    private static readonly Site Site = (Site)ApplicationHost.CreateApplicationHost(typeof(Site), "/", Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory + "/../../../../001_part"));
    private static readonly string Admin = DJ0mTYhPL(48), Password = DJ0mTYhPL(162), Home = "/" + DJ0mTYhPL(20);

    private static string Login(string handler, string result, string typed, params string[] texts) =>
        Site.Run(true, "AdminLoginPage", handler, result, new[] { DJ0mTYhPL(378), "ABCD", handler.StartsWith("Btn") ? "tbx_yzm_p" : "tbx_yzm_gly", typed }.Concat(texts).ToArray());

    private static string Register(string handler, string result, string user = null, string code = "")
    {
        Login("btn_glydl_Click", "admin", "abcd", "tbx_yhm_gly", user ?? Admin, "tbx_mm_gly", user == null ? Password : "pw");
        return Site.Run(false, "RegisterPage", handler, result, "tbx_zcm", code);
    }

    private static int SetPassword(string user, string password) =>
        Site.Sql("UPDATE Wy_admin SET mm = {0} WHERE Yhm = {1}", webncxk_class.Encrypt(password, webncxk_class.salt, webncxk_class.jmmy), user);

    [Fact]
    public void LoginChecksCaptchaAndPasswordThenDeletesAttendanceOfTwoYearsBack()
    {
        int year = DateTime.Now.Year;
        Site.Sql("INSERT INTO Wy_ygkq (khn) VALUES ({0}), ({0}), ({1})", year - 2, year - 1);
        Assert.Equal(DJ0mTYhPL(360), Login("btn_glydl_Click", "Lbl_gly_ts", ""));
        Assert.Equal(DJ0mTYhPL(400), Login("btn_glydl_Click", "Lbl_gly_ts", "abce"));
        Assert.Equal(DJ0mTYhPL(470), Login("btn_glydl_Click", "Lbl_gly_ts", "abcd", "tbx_yhm_gly", Admin, "tbx_mm_gly", "wrong"));
        Assert.Equal("/" + DJ0mTYhPL(420), Login("btn_glydl_Click", "redirect", "abcd", "tbx_yhm_gly", Admin, "tbx_mm_gly", Password));
        Assert.Equal(Admin, Site.Run(false, "AdminLoginPage", "Page_Load", "admin"));
        Assert.Equal(0, Site.Sql("DELETE FROM Wy_ygkq WHERE khn = {0}", year - 2));
        Assert.Equal(1, Site.Sql("DELETE FROM Wy_ygkq WHERE khn = {0}", year - 1));
    }

    [Fact]
    public void HintTellsWhetherThePasswordIsStillTheDefault()
    {
        Assert.Contains(DJ0mTYhPL(172), Login("btn_gly_dlts_Click", "script", ""));
        SetPassword(Admin, "changed");
        string script = Login("btn_gly_dlts_Click", "script", "");
        SetPassword(Admin, Password);
        Assert.StartsWith("layer.alert(\"" + DJ0mTYhPL(282), script);
    }

    [Fact]
    public void CaptchaStoresANewCodeForEachImage()
    {
        Assert.Matches("^image/png\\w{4}$", Site.Captcha());
        Assert.NotEqual(Site.Captcha(), Site.Captcha());
    }

    [Fact]
    public void PasswordRecoveryKeepsThePopupOpenAndMailsThePassword()
    {
        Assert.Equal(DJ0mTYhPL(530), Login("Btn_zhmm_p_Click", "lbl_ts_p", "x"));
        Assert.Equal(DJ0mTYhPL(548), Login("Btn_zhmm_p_Click", "lbl_ts_p", "abcd"));
        Assert.Equal(DJ0mTYhPL(568), Login("Btn_zhmm_p_Click", "lbl_ts_p", "abcd", "tbx_yhm_p", "nobody"));
        Assert.Equal("True", Login("Btn_zhmm_p_Click", "popup", "abcd", "tbx_yhm_p", "nobody"));
        Assert.Equal(DJ0mTYhPL(758), Login("Btn_zhmm_p_Click", "lbl_ts_p", "abcd", "tbx_yhm_p", Admin));
        string mail = File.ReadAllText(new DirectoryInfo("/tmp/security-mail").GetFiles().OrderBy(f => f.LastWriteTime).Last().FullName);
        Assert.Matches("To: admin@localhost[^$]*" + Admin + ".*" + Password, mail.Replace("=\r\n", ""));
        Assert.Equal("False", Login("Btn_gb_p_Click", "popup", ""));
    }

    [Fact]
    public void RegistrationOpensOnlyForTheSuperAdminWithOneRegistrationRow()
    {
        Assert.Equal(Home, Site.Run(true, "RegisterPage", "Page_Load", "redirect"));
        Site.Sql("INSERT INTO Wy_admin (Yhm, mm) VALUES ('other', '')");
        SetPassword("other", "pw");
        Assert.Equal(Home, Register("Page_Load", "redirect", "other"));
        Site.Sql("INSERT INTO Wy_rjzc (jqm, zcm) VALUES ('', '')");
        Assert.Equal(Home, Register("Page_Load", "redirect"));
        Site.Sql("DELETE FROM Wy_rjzc");
        Assert.Equal(Home, Register("Page_Load", "redirect"));
        Site.Sql("INSERT INTO Wy_rjzc (jqm, zcm) VALUES ('', '')");
    }

    [Fact]
    public void UnregisteredItShowsTheMachineCodeAndSavesACode()
    {
        Site.Get("AdminLoginPage.aspx");
        Assert.Equal(DJ0mTYhPL(112), Register("btn_zc_Click", "lbl_ts", null, " "));
        Assert.Equal(DJ0mTYhPL(130), Register("btn_zc_Click", "lbl_ts", null, "not-a-code"));
        Assert.Equal(Environment.MachineName, Register("Page_Load", "tbx_jqm"));
        Assert.Equal(1, Site.Sql("UPDATE Wy_rjzc SET zcm = '' WHERE zcm = {0}", "not-a-code"));
    }

    [Fact]
    public void ExtenderEmitsItsBehaviourAndScript()
    {
        string html = Site.Render("<OnShown><FadeIn AnimationTarget=\"Popup\" /></OnShown>");
        Assert.Contains("Behavior, {\"ModalPopupBehaviorID\":\"popup\",\"OnShown\":\"{\\\"AnimationTarget\\\":\\\"box_Popup", html);
        Assert.DoesNotContain("OnHidden", html);
        html = Site.Get("ModalPopupAnimationExample.aspx");
        Assert.Contains("\"OnHidden\":", html);
        Assert.Contains("registerClass('MelneNix", Site.Get("ScriptResource.axd", Regex.Matches(html, "ScriptResource.axd\\?([^\"]*)")[2].Groups[1].Value));
    }
}
