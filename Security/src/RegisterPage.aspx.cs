/*
 * Registration page open only to the admin whose user name equals a fixed text, as the login page
 * stores that admin in the session. Anyone else, and any failure while loading, is redirected to
 * one fixed address. On first load the page needs exactly one Wy_rjzc row with both values set. If
 * that row's zcm equals the encrypted machine name held in application state, the form is locked
 * with a notice; otherwise the machine name is shown. Saving writes the typed code without
 * checking it, so the check happens on the next load.
 */
using System;
using System.Web.SessionState;
using System.Web;
using System.Linq;
using System.Transactions;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Net.Mail;
using BFWR7XKogXOZqNefin;
using WykqModel;

public class RegisterPage : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState {


    protected global::System.Web.UI.ScriptManager ScriptManager1;

    protected global::System.Web.UI.WebControls.TextBox tbx_jqm;

    protected global::System.Web.UI.WebControls.TextBox tbx_zcm;

    protected global::System.Web.UI.WebControls.Button btn_zc;

    protected global::System.Web.UI.WebControls.Label lbl_ts;

    protected global::System.Web.UI.UpdatePanel UpdatePanel1;

    protected global::System.Web.UI.UpdateProgress UpdateProgress1;

    private WykqEntities entities;

    private WebHelper helper;
    
        protected global::System.Web.Profile.DefaultProfile Profile {
            get {
                return ((global::System.Web.Profile.DefaultProfile)(this.Context.Profile));
            }
        }
        
        protected global::ASP.global_asax ApplicationInstance {
            get {
                return ((global::ASP.global_asax)(this.Context.ApplicationInstance));
            }
        }

        protected void Page_Load(object sender, EventArgs e) {
            try {
                // The as cast gives null both when nothing is stored and when the stored value is
                // not a Wy_admin.
                Wy_admin admin = Session[StringTable.DJ0mTYhPL(0)] as Wy_admin;
                if (admin == null) {
                    Response.Redirect(StringTable.DJ0mTYhPL(20));
                } else if (admin.Yhm != StringTable.DJ0mTYhPL(48)) {
                    Response.Redirect(StringTable.DJ0mTYhPL(20));
                }
                if (!IsPostBack) {
                    // Application_Start stores this value; if it is missing, ToString throws and
                    // the catch redirects.
                    string machineCode = Application[StringTable.DJ0mTYhPL(62)].ToString();
                    IQueryable<Wy_rjzc> registrations = from r in entities.Wy_rjzc select r;
                    int count = registrations.Count();
                    // Zero rows and several rows are both rejected: a table with 2 rows redirects,
                    // and only exactly 1 row lets loading go on.
                    if (count == 0 || count >= 2) {
                        Response.Redirect(StringTable.DJ0mTYhPL(20));
                    }
                    Wy_rjzc registration = registrations.First();
                    if (registration.jqm == null || registration.zcm == null) {
                        Response.Redirect(StringTable.DJ0mTYhPL(20));
                    }
                    // First is queried again here rather than reusing registration; both read the
                    // same single row.
                    string registrationCode = registrations.First().zcm.Trim();
                    // Encryption is deterministic, so a fresh encryption of the machine name can
                    // be compared with the stored code by string equality.
                    if (registrationCode == WebHelper.Encrypt(machineCode, WebHelper.salt, WebHelper.jmmy)) {
                        tbx_zcm.ReadOnly = true;
                        btn_zc.Enabled = false;
                        lbl_ts.Text = StringTable.DJ0mTYhPL(84);
                    } else {
                        // The machine name is shown only while the stored code does not match it.
                        tbx_jqm.Text = machineCode;
                    }
                }
            } catch {
                Response.Redirect(StringTable.DJ0mTYhPL(20));
            }
        }

        protected void btn_zc_Click(object sender, EventArgs e) {
            try {
                IQueryable<Wy_rjzc> registrations = from r in entities.Wy_rjzc select r;
                // The input is trimmed, so text made only of spaces counts as empty and is
                // rejected below.
                string registrationCode = tbx_zcm.Text.Trim();
                if (registrationCode == "") {
                    lbl_ts.Text = StringTable.DJ0mTYhPL(112);
                    return;
                }
                // This overwrites the first row's code. On an empty table First throws, and the
                // message ends up in the label.
                registrations.First().zcm = registrationCode;
                entities.SaveChanges();
                lbl_ts.Text = StringTable.DJ0mTYhPL(130);
            } catch (Exception ex) {
                lbl_ts.Text = ex.Message;
            }
        }

        public RegisterPage() {
            entities = new WykqEntities();
            helper = new WebHelper();
        }
}
