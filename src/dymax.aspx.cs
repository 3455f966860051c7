/*
 * Serves the login page: on a first request it tries a cookie-based login, and otherwise pre-fills
 * the form from stored cookie details. On submit it checks the credentials and requires the user
 * to pass the IsDymaxiumUser check before processing the login. It then saves the session and
 * writes or expires the remember-me and keep-logged-in cookies. Success redirects to the module
 * main page, and any failure is shown as a client-side message.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Dymaxium.Library.Utils;
using Dymaxium.Library.BusinessLogic;
using Base.Business.Web;
using Dymaxium.Web.Utils;
using Base.Business.Entities;
using Base.Business.Web.HTMLRenderer;
using System.Web.UI.DataVisualization.Charting;
using System.Data.SqlClient;
using Dymaxium.Web.HTMLRenderer;

public class modules_dymax : BasePage
{
    protected HtmlImage imgHeaderLogo;
    protected HtmlAnchor clHome;
    protected HtmlInputText tbUsername;
    protected HtmlInputText tbPassword;
    protected HtmlInputCheckBox cbRememberMe;
    protected HtmlInputCheckBox cbKeepLoggedIn;
    protected HtmlAnchor clSubmit;

    protected override void OnInit(EventArgs e)
    {
        // Set before base.OnInit so the base initialisation already sees these values.
        CheckUser = false;
        PageTitle = "Login";
        base.OnInit(e);
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // The form is shown only when integrated login is on, nobody is logged in and DebugUserID
        // is zero; any other case redirects straight to the module main page.
        if (ProjectHandler.IsIntegratedLoginEnabled && !IsLoggedIn && CAppManager.DebugUserID == 0)
        {
            if (!this.Page.IsPostBack)
            {
                // Only on the first GET: a successful login from saved cookies skips rendering the
                // form.
                CLoginActionResult result = LoginFromCookies(true);
                if (result != null && result.ResultType == enCLoginActionResultType.Success)
                {
                    GoToModuleMain();
                    return;
                }
            }

            // Runs on postbacks too, so the ServerClick handler is attached on every request;
            // postback events fire after Load, so the submit click still reaches clSubmit_Click.
            bindPage();
        }
        else
        {
            GoToModuleMain();
        }
    }

    private void bindPage()
    {
        clHome.HRef = CAppManager.SiteURL;
        imgHeaderLogo.Src = CAppManager.SiteURL + CAppManager.ImageGlobalPath + "backgrounds/dymax_header.png";

        clSubmit.ServerClick += clSubmit_Click;

        if (!Page.IsPostBack)
        {
            CApplicationCookieDetail detail = ApplicationCookieDetail(Context);
            
            // Only a Yes tri-state checks a box, and the saved username and password are
            // pre-filled only when remember-me is checked.
            cbRememberMe.Checked = CUtils.ForceTriState(detail.RememberMe) == enCETriState.Yes;
            cbKeepLoggedIn.Checked = CUtils.ForceTriState(detail.KeepMeLoggedIn) == enCETriState.Yes;
            tbUsername.Value = CLibraryUtils.ForceString(cbRememberMe.Checked ? detail.Username : null);
            tbPassword.Value = CLibraryUtils.ForceString(cbRememberMe.Checked ? detail.Password : null);
        }

        // Reapplied on every request so the input always renders as a password field.
        tbPassword.Attributes["type"] = "password";
    }

    private void clSubmit_Click(object sender, EventArgs e)
    {
        try
        {
            CEUser user = null;
            CLoginActionResult result = new CLoginActionResult();
            String username = tbUsername.Value.Trim();
            String password = tbPassword.Value.Trim();

            // Blank or whitespace-only fields skip the lookup and leave result untouched, so the
            // Success check below decides the outcome.
            if (username != "" && password != "")
            {
                user = ProjectHandler.UserManager.UserByLoginCredentials(username, password);
                // A UserID of 0 is treated the same as no matching user.
                if (user != null && user.UserID != 0)
                {
                    if (!user.IsDymaxiumUser())
                    {
                        // Thrown before ProcessLogin, so no login is recorded; the catch below
                        // shows the message.
                        throw new InvalidOperationException("A valid Contoso e-mail address is required.");
                    }

                    ProjectHandler.UserManager.ProcessLogin(ref result, user);
                }
            }

            if (result == null || result.ResultType != enCLoginActionResultType.Success)
            {
                throw new InvalidOperationException("Username and/or password is invalid.");
            }

            if (user != null && user.UserID != 0)
            {
                // Cookies are written only if the saved session actually makes IsLoggedIn true.
                SaveSession(user.UserID);

                if (IsLoggedIn)
                {
                    Boolean remeberMe = cbRememberMe.Checked;
                    Boolean keep = cbKeepLoggedIn.Checked;
                    Dictionary<String, String> cookies = new Dictionary<string, string>();

                    if (remeberMe)
                    {
                        // The username is encrypted here, and the password is stored in its
                        // already-encrypted form; both are URL-encoded later when written.
                        cookies.Add("Username", CUtils.Encrypt(user.Username));
                        cookies.Add("Password", user.PasswordEncrypted);
                        cookies.Add("RememberMe", "1");
                    }
                    else
                    {
                        // Unchecking remember-me expires the earlier cookies, so the next visit
                        // does not pre-fill the form.
                        ExpireCookie(GetCookie("Username", Request, Response));
                        ExpireCookie(GetCookie("Password", Request, Response));
                        ExpireCookie(GetCookie("RememberMe", Request, Response));
                    }

                    if (keep)
                    {
                        cookies.Add("KeepMeLoggedIn", "1");
                    }
                    else
                    {
                        ExpireCookie(GetCookie("KeepMeLoggedIn", Request, Response));
                    }

                    // Only the values collected above are written, each URL-encoded and configured
                    // before being set on the response.
                    foreach (String key in cookies.Keys)
                    {
                        HttpCookie cookie = GetCookie(key, true, Request, Response);
                        ConfigureCookie(cookie, Dymaxium.Web.Utils.CUtils.URLEncode(cookies[key]));
                        SetCookie(cookie, Response);
                    }

                    GoToModuleMain();
                }
            }
        }
        catch (Exception ex)
        {
            // Every failure, including lookup errors, is reported as a user error rather than
            // propagated.
            AddPageMessage(ex.Message, true);
        }
    }

    private void AddPageMessage(String msg)
    {
        AddPageMessage(msg, false);
    }

    private void AddPageMessage(String msg, Boolean isUserError)
    {
        AddPageMessage(msg, isUserError, true, true);
    }

    private void AddPageMessage(String msg, Boolean isUserError, Boolean msgTimeout, Boolean msgTimeoutLong)
    {
        // The Ticks suffix gives each call its own script key. For example, with the defaults
        // (true, true), a user error passes 20 and the options {First: true, Second: false}.
        ScriptExecute("AddMessage_" + DateTime.Now.Ticks, String.Format("AddMessage(\"{0}\", {1}, false, {2});", CUtils.JSEncodeV2(msg), isUserError ? "20" : "null", CEntitiesRenderer.SerializeJSON(new {
            First = msgTimeout,
            Second = !msgTimeoutLong
        })), true);
    }
}
