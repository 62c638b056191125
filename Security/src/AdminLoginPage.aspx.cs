/*
 * Admin login page backed by the WykqEntities database and the WebHelper cipher. Login first
 * checks the captcha code that CaptchaImage keeps in the session. It then compares the typed
 * password, once encrypted, with the stored one. On a match it stores the admin row in the
 * session, where RegisterPage looks for it, deletes the Wy_ygkq rows whose khn is two years back,
 * and redirects. A hint button reports whether the first admin's password still equals a fixed
 * text. A recovery popup decrypts a named admin's stored password and mails it.
 */
using System;
using System.Web;
using System.Transactions;
using System.Linq;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.SessionState;
using System.Net.Mail;
using BFWR7XKogXOZqNefin;
using WykqModel;

public class AdminLoginPage : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState {


    protected global::System.Web.UI.ScriptManager ScriptManager1;

    protected global::System.Web.UI.WebControls.TextBox tbx_yhm_gly;
    
    protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;

    protected global::System.Web.UI.WebControls.TextBox tbx_mm_gly;
    
    protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;

    protected global::System.Web.UI.WebControls.TextBox tbx_yzm_gly;

    protected global::System.Web.UI.WebControls.Image Img_gly;

    protected global::System.Web.UI.WebControls.Button btn_glydl;

    protected global::System.Web.UI.WebControls.LinkButton lbn_cg_zhmm;

    protected global::System.Web.UI.WebControls.Label Lbl_gly_ts;

    protected global::System.Web.UI.WebControls.LinkButton lbn_sxyzm_gly;

    protected global::System.Web.UI.WebControls.Button btn_gly_dlts;

    protected global::System.Web.UI.WebControls.TextBox tbx_yhm_p;

    protected global::System.Web.UI.WebControls.TextBox tbx_yzm_p;

    protected global::System.Web.UI.WebControls.Image Img_yzm_p;

    protected global::System.Web.UI.WebControls.LinkButton lbn_sxyzm_p;

    protected global::System.Web.UI.WebControls.Button Btn_zhmm_p;

    protected global::System.Web.UI.WebControls.Button Btn_gb_p;

    protected global::System.Web.UI.WebControls.Label lbl_ts_p;

    protected global::System.Web.UI.WebControls.Panel Panel1;
    
    protected global::AjaxControlToolkit.ModalPopupExtender ModalPopupExtender1;

    protected global::System.Web.UI.UpdatePanel UpdatePanel2;

    protected global::System.Web.UI.UpdateProgress UpdateProgress_glydl;

    /// <summary>
    /// One context per page instance, made in the constructor; every query, delete and save on this
    /// page goes through it.
    /// </summary>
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
        }

        /// <summary>
        /// Decrypts the password of whichever Wy_admin row the database returns first and shows one
        /// of two messages, depending on whether that password, trimmed, equals a fixed text. Any
        /// failure is swallowed and no message is shown, such as an empty table making First throw
        /// or a stored value that is not valid Base64.
        /// </summary>
        protected void btn_gly_dlts_Click(object sender, EventArgs e) {
            try {
                string password = helper.Decrypt(entities.Wy_admin.First().mm, WebHelper.salt, WebHelper.jmmy);
                if (password.Trim() == StringTable.DJ0mTYhPL(162)) {
                    LayerHelper.Msg(StringTable.DJ0mTYhPL(172), StringTable.DJ0mTYhPL(264), StringTable.DJ0mTYhPL(270), this.Page);
                } else {
                    LayerHelper.Msg(StringTable.DJ0mTYhPL(282), StringTable.DJ0mTYhPL(264), StringTable.DJ0mTYhPL(270), this.Page);
                }
            } catch {
            }
        }

        protected void btn_glydl_Click(object sender, EventArgs e) {
            try {
                // An empty captcha field is reported on its own, before any comparison with the
                // session.
                if (tbx_yzm_gly.Text.Trim() == string.Empty) {
                    Lbl_gly_ts.Text = StringTable.DJ0mTYhPL(360);
                    return;
                }
                // The comparison ignores case, so a session code ABCD matches a typed abcd. With
                // no code in the session the left side is null, which never equals the trimmed
                // text, so the check fails.
                if (Session[StringTable.DJ0mTYhPL(378)]?.ToString().ToLower() != tbx_yzm_gly.Text.Trim().ToLower()) {
                    Lbl_gly_ts.Text = StringTable.DJ0mTYhPL(400);
                    return;
                }
                // The code is removed only after it has matched, so it serves one attempt; a wrong
                // code leaves it in place.
                Session.Remove(StringTable.DJ0mTYhPL(378));
                string password = tbx_mm_gly.Text.Trim();
                // Encrypt derives the same key and IV every time, so equal passwords give equal
                // ciphertexts and the query can compare them directly.
                string encryptedPassword = WebHelper.Encrypt(password, WebHelper.salt, WebHelper.jmmy);
                // The query runs lazily: Count and First each send it to the database again.
                IQueryable<Wy_admin> admins = entities.Wy_admin.Where(a => a.mm == encryptedPassword && a.Yhm == tbx_yhm_gly.Text.Trim());
                if (admins.Count() > 0) {
                    // The whole admin entity goes under the session key that RegisterPage reads to
                    // allow access.
                    Session[StringTable.DJ0mTYhPL(0)] = admins.First();
                    // If the current year is Y, only rows with khn exactly Y-2 are deleted; rows
                    // from earlier years are not matched.
                    int cutoffYear = DateTime.Now.Year - 2;
                    IQueryable<Wy_ygkq> oldRecords = entities.Wy_ygkq.Where(r => r.khn == cutoffYear);
                    // Each delete is saved on its own, but the scope wraps them in one
                    // transaction. If any delete fails, the exception skips Complete, the scope
                    // rolls back, and the catch shows the message.
                    using (TransactionScope scope = new TransactionScope()) {
                        foreach (Wy_ygkq record in oldRecords) {
                            entities.Wy_ygkq.DeleteObject(record);
                            entities.SaveChanges();
                        }
                        scope.Complete();
                    }
                    Response.Redirect(StringTable.DJ0mTYhPL(420));
                } else {
                    Lbl_gly_ts.Text = StringTable.DJ0mTYhPL(470);
                    return;
                }
            } catch (Exception ex) {
                // Any failure, including a failed delete, is shown in the login label instead of
                // an error page.
                Lbl_gly_ts.Text = ex.Message;
            }
        }

        protected void lbn_sxyzm_gly_Click(object sender, EventArgs e) {
            Img_gly.ImageUrl = StringTable.DJ0mTYhPL(494);
        }

        protected void tbx_mm_gly_Load(object sender, EventArgs e) {
        }

        protected void tbx_mm_gly_TextChanged(object sender, EventArgs e) {
        }

        /// <summary>
        /// Show is called so the recovery popup stays open after this postback; every exit of the
        /// recovery handler does the same.
        /// </summary>
        protected void lbn_sxyzm_p_Click(object sender, EventArgs e) {
            Img_yzm_p.ImageUrl = StringTable.DJ0mTYhPL(494);
            ModalPopupExtender1.Show();
        }

        protected void Btn_zhmm_p_Click(object sender, EventArgs e) {
            // The typed code has its quotes doubled by ConvertSQL and is compared without regard
            // to case. An empty field or a missing session code both fail here.
            if (helper.ConvertSQL(tbx_yzm_p.Text.Trim().ToLower()) != Session[StringTable.DJ0mTYhPL(378)]?.ToString().Trim().ToLower()) {
                lbl_ts_p.Text = StringTable.DJ0mTYhPL(530);
                ModalPopupExtender1.Show();
                return;
            }
            Session.Remove(StringTable.DJ0mTYhPL(378));
            if (tbx_yhm_p.Text.Trim() == string.Empty) {
                lbl_ts_p.Text = StringTable.DJ0mTYhPL(548);
                ModalPopupExtender1.Show();
                return;
            }
            try {
                // The admin is found by user name alone; if several rows share it, the first row's
                // password and mail address are used.
                IQueryable<Wy_admin> admins = entities.Wy_admin.Where(a => a.Yhm == tbx_yhm_p.Text.Trim());
                if (admins.Count() == 0) {
                    lbl_ts_p.Text = StringTable.DJ0mTYhPL(568);
                    ModalPopupExtender1.Show();
                    return;
                }
                // Decrypt reverses Encrypt with the same salt and key, which turns the stored
                // ciphertext back into the plain password for the mail body.
                string password = helper.Decrypt(admins.First().mm, WebHelper.salt, WebHelper.jmmy);
                string mailFrom = StringTable.DJ0mTYhPL(586);
                string mailTo = admins.First().Email;
                string smtpServer = StringTable.DJ0mTYhPL(620);
                string smtpUser = StringTable.DJ0mTYhPL(638);
                string smtpPassword = StringTable.DJ0mTYhPL(658);
                string subject = StringTable.DJ0mTYhPL(686);
                string body = string.Concat(StringTable.DJ0mTYhPL(698), tbx_yhm_p.Text.Trim(), StringTable.DJ0mTYhPL(708), password, StringTable.DJ0mTYhPL(726));
                // Send returns false instead of throwing on mail errors, so those reach the else
                // branch; only lookup and decrypt errors reach the catch.
                bool sent = helper.Send(mailFrom, mailTo, subject, body, smtpServer, smtpUser, smtpPassword);
                if (sent) {
                    lbl_ts_p.Text = StringTable.DJ0mTYhPL(758);
                    ModalPopupExtender1.Show();
                } else {
                    lbl_ts_p.Text = StringTable.DJ0mTYhPL(790);
                    ModalPopupExtender1.Show();
                }
            } catch (Exception ex) {
                lbl_ts_p.Text = ex.Message;
                ModalPopupExtender1.Show();
            }
        }

        protected void Btn_gb_p_Click(object sender, EventArgs e) {
            ModalPopupExtender1.Hide();
        }

        public AdminLoginPage() {
            entities = new WykqEntities();
            helper = new WebHelper();
        }
}
