/*
 * Plain data types passed between the page, the user manager and the cookie helpers: a three-way
 * flag, a login outcome, the four cookie values and a user record.
 */
using Dymaxium.Web.Utils;
using System;

namespace Base.Business.Entities
{
    public enum enCETriState
    {
        /// <summary>
        /// NotSet is the default value, so an unset field reads as neither Yes nor No.
        /// </summary>
        NotSet,
        Yes,
        No
    }

    public enum enCLoginActionResultType
    {
        /// <summary>
        /// Failure is the default, so a new CLoginActionResult starts as a failure.
        /// </summary>
        Failure,
        Success
    }

    public class CLoginActionResult
    {
        public enCLoginActionResultType ResultType { get; set; }
    }

    public class CApplicationCookieDetail
    {
        public String Username { get; set; }
        public String Password { get; set; }
        public String RememberMe { get; set; }
        public String KeepMeLoggedIn { get; set; }
    }

    public class CEUser
    {
        public Int32 UserID { get; set; }
        public String Username { get; set; }
        public String Password { get; set; }
        /// <summary>
        /// Recomputed on every read by protecting Password with the machine key; a null Password
        /// throws.
        /// </summary>
        public String PasswordEncrypted => CUtils.Encrypt(Password);

        public Boolean IsDymaxiumUser()
        {
            // The suffix check ignores case; a null Username throws.
            return Username.EndsWith("@contoso.com", StringComparison.OrdinalIgnoreCase);
        }
    }
}
