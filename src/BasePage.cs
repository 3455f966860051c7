/*
 * Gives every page a shared base that wraps its markup in a generated HTML document and holds the
 * session and cookie helpers used for login. OnInit moves the page's controls into a new server
 * form and surrounds it with literal head and body markup, so PageTitle must be set before OnInit
 * runs to appear in the title. LoginFromCookies reads cookie values through
 * ApplicationCookieDetail and CookieValue and checks them with the user manager. On success it can
 * store the user ID in session, which IsLoggedIn then reports. The other helpers get, fill, send
 * or expire response cookies and register startup scripts.
 */
using Base.Business.Entities;
using Dymaxium.Library.BusinessLogic;
using Dymaxium.Library.Utils;
using Dymaxium.Web.Utils;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace Base.Business.Web
{
    public class BasePage : Page
    {
        public Boolean CheckUser { get; set; }
        public String PageTitle { get; set; }
        /// <summary>
        /// Only the presence of the key is checked, not its value.
        /// </summary>
        public Boolean IsLoggedIn => Session["UserID"] != null;

        protected override void OnInit(EventArgs e)
        {
            HtmlForm form = new HtmlForm();
            // Controls[0] is re-read on each pass because adding a control to the form removes it
            // from the page's collection, so the loop ends when the page is empty and the controls
            // keep their order.
            while (Controls.Count > 0)
            {
                form.Controls.Add(Controls[0]);
            }
            // A null PageTitle gives an empty title. AddMessage appends each message as a
            // paragraph at the end of the body, set through textContent so it shows as text.
            Controls.Add(new LiteralControl("<!DOCTYPE html><html><head><title>" + HttpUtility.HtmlEncode(PageTitle) + "</title><script>function AddMessage(msg) { document.body.appendChild(document.createElement('p')).textContent = msg; }</script></head><body>"));
            Controls.Add(form);
            Controls.Add(new LiteralControl("</body></html>"));
            base.OnInit(e);
        }

        protected void SaveSession(Int32 userID)
        {
            Session["UserID"] = userID;
        }

        protected void GoToModuleMain()
        {
            Response.Redirect(CAppManager.ModuleMainURL);
        }

        protected CLoginActionResult LoginFromCookies(Boolean saveSession)
        {
            CApplicationCookieDetail detail = ApplicationCookieDetail(Context);
            // Only a KeepMeLoggedIn value of exactly "1" leads to a credential check; "0", a
            // missing cookie or any other text yields null here.
            CEUser user = CUtils.ForceTriState(detail.KeepMeLoggedIn) == enCETriState.Yes ? ProjectHandler.UserManager.UserByLoginCredentials(detail.Username, detail.Password) : null;
            if (user == null)
            {
                return null;
            }
            CLoginActionResult result = new CLoginActionResult();
            ProjectHandler.UserManager.ProcessLogin(ref result, user);
            // The session is written only when the caller asks for it and the login succeeded; the
            // result is returned either way.
            if (saveSession && result.ResultType == enCLoginActionResultType.Success)
            {
                SaveSession(user.UserID);
            }
            return result;
        }

        protected CApplicationCookieDetail ApplicationCookieDetail(HttpContext context)
        {
            // Username and Password are decrypted after URL-decoding, while the two flags stay
            // plain text; a missing cookie leaves its property null.
            return new CApplicationCookieDetail
            {
                Username = CookieValue(context, "Username", true),
                Password = CookieValue(context, "Password", true),
                RememberMe = CookieValue(context, "RememberMe", false),
                KeepMeLoggedIn = CookieValue(context, "KeepMeLoggedIn", false)
            };
        }

        private static String CookieValue(HttpContext context, String name, Boolean encrypted)
        {
            HttpCookie cookie = context.Request.Cookies[name];
            String value = cookie == null ? null : HttpUtility.UrlDecode(cookie.Value);
            // Null or empty values skip decryption, so an absent cookie stays null and an empty
            // one stays empty.
            return encrypted && !String.IsNullOrEmpty(value) ? CUtils.Decrypt(value) : value;
        }

        protected HttpCookie GetCookie(String name, HttpRequest request, HttpResponse response)
        {
            return GetCookie(name, false, request, response);
        }

        protected HttpCookie GetCookie(String name, Boolean create, HttpRequest request, HttpResponse response)
        {
            // Indexing Response.Cookies adds an empty cookie of that name to the response if none
            // is there yet, so this happens only when create is true or the request already
            // carries the cookie.
            return create || request.Cookies[name] != null ? response.Cookies[name] : null;
        }

        protected void ConfigureCookie(HttpCookie cookie, String value)
        {
            cookie.Value = value;
            // Expiry is one year from the server's local time at the call.
            cookie.Expires = DateTime.Now.AddYears(1);
        }

        protected void SetCookie(HttpCookie cookie, HttpResponse response)
        {
            response.Cookies.Set(cookie);
        }

        protected void ExpireCookie(HttpCookie cookie)
        {
            if (cookie != null)
            {
                // A date in the past makes the browser drop the cookie, but only once the cookie
                // is sent in a response. Null is ignored.
                cookie.Expires = DateTime.Now.AddDays(-1);
            }
        }

        protected void ScriptExecute(String key, String script, Boolean addScriptTags)
        {
            // Keyed by the page's runtime type, so registering the same key twice on one page adds
            // the script once.
            ClientScript.RegisterStartupScript(GetType(), key, script, addScriptTags);
        }
    }
}
