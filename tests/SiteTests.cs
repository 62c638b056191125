/*
 * Integration tests that host the Security site in its own application domain and drive it through
 * the Site object. Site can run raw SQL, fetch pages through the ASP.NET runtime and call the
 * captcha handler. It can also build a page by reflection, set its text boxes or session values,
 * call one handler and return the results joined with bars. SiteTests combines these into login,
 * registration and password steps and checks each page branch by the texts it produces. All tests
 * share one database and one session, and several restore what they change.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.Hosting;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using AjaxControlToolkit;
using WykqModel;
using Xunit;
using static BFWR7XKogXOZqNefin.StringTable;

// Runs in the site's own domain (web.config, markup, Application_Start); the build puts it in bin.
public class Site : MarshalByRefObject
{
	/// <summary>
	/// One session collection is reused across calls, so Run with newSession false keeps the
	/// previous call's login and captcha state.
	/// </summary>
	private readonly SessionStateItemCollection session = new SessionStateItemCollection();

	public int Sql(string sql, params object[] values) => new WykqEntities().Database.ExecuteSqlCommand(sql, values);

	public string Get(string page, string query = "")
	{
		StringWriter output = new StringWriter();
		// SimpleWorkerRequest sends the page through the full runtime pipeline and writes the
		// response into the StringWriter.
		HttpRuntime.ProcessRequest(new SimpleWorkerRequest(page, query, output));
		return output.ToString();
	}

	public string Captcha()
	{
		new CaptchaImage().ProcessRequest(Context());
		// Returns the content type and stored code joined together, for example image/png3F0A.
		return HttpContext.Current.Response.ContentType + session[DJ0mTYhPL(378)];
	}

	// Makes the page's controls, sets texts, else session values, and calls the handler.
	public string Run(bool newSession, string pageClass, string handler, params string[] input)
	{
		if (newSession) session.Clear();
		HttpContext context = Context();
		Page page = (Page)Activator.CreateInstance(typeof(WykqEntities).Assembly.GetType(pageClass));
		// SetContext is a non-public Page method; calling it binds the page to the test context so
		// Session and Response work.
		Call(page, "SetContext", context);
		// Every non-public control field gets a fresh control added to the page. The popup
		// extender is pointed at Panel1 so its prerender can find the panel.
		foreach (FieldInfo field in page.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance).Where(f => typeof(Control).IsAssignableFrom(f.FieldType)))
		{
			Control control = (Control)Activator.CreateInstance(field.FieldType);
			control.ID = field.Name;
			page.Controls.Add(control);
			field.SetValue(page, control);
			if (control is ModalPopupExtender popup) popup.PopupControlID = "Panel1";
		}
		// Input comes in name and value pairs. A name matching a text box sets its text; any other
		// name becomes a session key. For example, DJ0mTYhPL(378), ABCD, tbx_yzm_gly, abcd stores
		// ABCD in the session and types abcd.
		for (int i = 0; i < input.Length; i += 2)
		{
			if (page.FindControl(input[i]) is TextBox box) box.Text = input[i + 1];
			else session[input[i]] = input[i + 1];
		}
		// OnInit registers the ScriptManager with the page, so GetCurrent and startup scripts work
		// below.
		Call(page.FindControl("ScriptManager1"), "OnInit", EventArgs.Empty);
		Call(page, handler, null, EventArgs.Empty);
		// Only pages with a Panel1 have the popup; its prerender copies the shown flag to the
		// panel's visibility.
		if (page.FindControl("Panel1") != null) Call(page.FindControl("ModalPopupExtender1"), "OnPreRender", EventArgs.Empty);
		// The result is every text control's text, then the popup state, the redirect location,
		// the single startup script if any, and the session admin's user name, separated by bars.
		return string.Join("|", page.Controls.OfType<ITextControl>().Select(c => c.Text)) + "|popup:" + page.FindControl("Panel1")?.Visible + "|" + context.Response.RedirectLocation
			+ "|" + ScriptManager.GetCurrent(page).GetRegisteredStartupScripts().SingleOrDefault()?.Script + "|" + (session[DJ0mTYhPL(0)] as Wy_admin)?.Yhm;
	}

	private HttpContext Context()
	{
		// Each call gets a new context, but all calls share the same session collection.
		HttpContext context = HttpContext.Current = new HttpContext(new SimpleWorkerRequest("", "", new StringWriter()));
		SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("", session, null, 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
		return context;
	}

	private static void Call(object target, string method, params object[] arguments) =>
		target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, arguments);
}

public class SiteTests
{
	/// <summary>
	/// The hosted domain is rooted at the Security folder, four levels above the test output
	/// directory.
	/// </summary>
	private static readonly Site Site = (Site)ApplicationHost.CreateApplicationHost(typeof(Site), "/", Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory + "/../../../../Security"));
	/// <summary>
	/// Home is the redirect target with the bars that surround the redirect field in Run's result.
	/// </summary>
	private static readonly string Admin = DJ0mTYhPL(48), Password = DJ0mTYhPL(162), Home = "|/" + DJ0mTYhPL(20) + "|";

	// The session's captcha is ABCD; the other values go to the handler's form.
	private static string Login(string handler, string typed, string user = "", string password = "") => Site.Run(true, "AdminLoginPage", handler,
		DJ0mTYhPL(378), "ABCD", "tbx_yzm_gly", typed, "tbx_yzm_p", typed, handler == "Btn_zhmm_p_Click" ? "tbx_yhm_p" : "tbx_yhm_gly", user, "tbx_mm_gly", password);

	private static string Register(string handler, string user = null, string code = "")
	{
		// Logs in first with abcd against the stored ABCD, so the shared session carries that
		// admin into the registration page.
		Login("btn_glydl_Click", "abcd", user ?? Admin, Password);
		return Site.Run(false, "RegisterPage", handler, "tbx_zcm", code);
	}

	/// <summary>
	/// The update has no WHERE clause, so it sets the password of every admin row.
	/// </summary>
	private static int SetPassword(string password) =>
		Site.Sql("UPDATE Wy_admin SET mm = {0}", WebHelper.Encrypt(password, WebHelper.salt, WebHelper.jmmy));

	[Fact]
	public void LoginChecksCaptchaAndPasswordThenDeletesAttendanceOfTwoYearsBack()
	{
		int year = DateTime.Now.Year;
		// Adds two rows two years back and one a year back. The successful login must delete the
		// first two, and the last one is removed at the end as cleanup.
		Site.Sql("INSERT INTO Wy_ygkq (khn) VALUES ({0}), ({0}), ({1})", year - 2, year - 1);
		Assert.Contains(DJ0mTYhPL(360) + "|", Login("btn_glydl_Click", ""));
		Assert.Contains(DJ0mTYhPL(400) + "|", Login("btn_glydl_Click", "abce"));
		Assert.Contains(DJ0mTYhPL(470) + "|", Login("btn_glydl_Click", "abcd", Admin, "wrong"));
		// Without a new session the earlier matched code has already been removed, so the same
		// typed code now fails.
		Assert.Contains(DJ0mTYhPL(400) + "|", Site.Run(false, "AdminLoginPage", "btn_glydl_Click", "tbx_yzm_gly", "abcd"));
		// A successful login leaves the label empty, redirects, registers no script and puts the
		// admin in the session.
		Assert.EndsWith("|/" + DJ0mTYhPL(420) + "||" + Admin, Login("btn_glydl_Click", "abcd", Admin, Password));
		Assert.Equal(0, Site.Sql("DELETE FROM Wy_ygkq WHERE khn = {0}", year - 2));
		Assert.Equal(1, Site.Sql("DELETE FROM Wy_ygkq WHERE khn = {0}", year - 1));
	}

	[Fact]
	public void HintTellsWhetherThePasswordIsStillTheDefault()
	{
		Assert.Contains("|layer.alert(\"" + DJ0mTYhPL(172), Login("btn_gly_dlts_Click", ""));
		// The password is changed and then restored so the other tests can still log in with it.
		SetPassword("changed");
		string page = Login("btn_gly_dlts_Click", "");
		SetPassword(Password);
		Assert.Contains("|layer.alert(\"" + DJ0mTYhPL(282), page);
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
		Assert.Contains(DJ0mTYhPL(530) + "|popup:True", Login("Btn_zhmm_p_Click", "x", Admin));
		Assert.Contains(DJ0mTYhPL(548) + "|popup:True", Login("Btn_zhmm_p_Click", "abcd"));
		Assert.Contains(DJ0mTYhPL(568) + "|popup:True", Login("Btn_zhmm_p_Click", "abcd", "nobody"));
		Assert.Contains(DJ0mTYhPL(758) + "|popup:True", Login("Btn_zhmm_p_Click", "abcd", Admin));
		// The previous successful recovery removed the code, so reusing it fails.
		Assert.Contains(DJ0mTYhPL(530) + "|", Site.Run(false, "AdminLoginPage", "Btn_zhmm_p_Click", "tbx_yzm_p", "abcd"));
		// Reads the newest file in /tmp/security-mail, so mail delivery must be configured to drop
		// files there.
		string mail = File.ReadAllText(new DirectoryInfo("/tmp/security-mail").GetFiles().OrderBy(f => f.LastWriteTime).Last().FullName);
		// Quoted-printable soft line breaks are removed before matching.
		Assert.Matches("To: admin@localhost[^$]*" + Admin + ".*" + Password, mail.Replace("=\r\n", ""));
		Assert.Contains("|popup:False", Login("Btn_gb_p_Click", ""));
	}

	[Fact]
	public void RegistrationOpensOnlyForTheSuperAdminWithOneRegistrationRow()
	{
		Assert.Contains(Home, Site.Run(true, "RegisterPage", "Page_Load"));
		// Copies the admin's password to a second user named other, who can log in but must be
		// redirected away from registration.
		Site.Sql("INSERT INTO Wy_admin (Yhm, mm) SELECT 'other', mm FROM Wy_admin");
		Assert.Contains(Home, Register("Page_Load", "other"));
		// A second row makes the count 2, which redirects; the row is deleted again afterwards.
		Site.Sql("INSERT INTO Wy_rjzc (jqm, zcm) VALUES ('', '')");
		Assert.Contains(Home, Register("Page_Load"));
		Site.Sql("DELETE FROM Wy_rjzc LIMIT 1");
	}

	[Fact]
	public void UnregisteredItShowsTheMachineCodeAndSavesACode()
	{
		// Requesting a page first makes the runtime run Application_Start, which stores the
		// machine name.
		Site.Get("AdminLoginPage.aspx");
		Assert.Contains(DJ0mTYhPL(112), Register("btn_zc_Click", null, " "));
		Assert.Contains(DJ0mTYhPL(130), Register("btn_zc_Click", null, "not-a-code"));
		// After a wrong code is saved, the page shows the machine name in its first text control.
		Assert.StartsWith(Environment.MachineName + "||", Register("Page_Load"));
		Assert.Equal(1, Site.Sql("UPDATE Wy_rjzc SET zcm = '' WHERE zcm = {0}", "not-a-code"));
	}

	[Fact]
	public void ExtenderEmitsItsBehaviourAndScript()
	{
		// Renders a page that uses the extender, checks its behaviour descriptor, then fetches its
		// script resource.
		string html = Site.Get("ModalPopupAnimationExample.aspx");
		Assert.Contains("Behavior, {\"ModalPopupBehaviorID\":\"ModalPopupExtender1\",\"OnHidden\":\"{\\\"AnimationTarget\\\":\\\"Popup", html);
		Assert.Contains("\"OnShown\":\"{", html);
		string script = html.Split('"').Last(s => s.StartsWith("/ScriptResource.axd")).Replace("&amp;", "&");
		Assert.Contains("registerClass('MelneNix", Site.Get("ScriptResource.axd", script.Split('?')[1]));
	}
}
