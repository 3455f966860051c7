/*
 * Looks up login users in an XML file under App_Data and exposes one shared user manager and an
 * integrated-login switch from configuration. UserByLoginCredentials reloads the file on every
 * call and returns the first matching row as a user, or null.
 */
using Base.Business.Entities;
using System;
using System.Configuration;
using System.Data;
using System.Web.Hosting;

namespace Dymaxium.Library.BusinessLogic
{
    public static class ProjectHandler
    {
        public static readonly CUserManager UserManager = new CUserManager();

        /// <summary>
        /// Read on each access; Boolean.Parse throws if the setting is missing or not true/false
        /// text.
        /// </summary>
        public static Boolean IsIntegratedLoginEnabled => Boolean.Parse(ConfigurationManager.AppSettings["IntegratedLoginEnabled"]);
    }

    public class CUserManager
    {
        public CEUser UserByLoginCredentials(String username, String password)
        {
            DataSet users = new DataSet();
            users.ReadXml(HostingEnvironment.MapPath("~/App_Data/Users.xml"));
            foreach (DataRow row in users.Tables["User"].Rows)
            {
                // The username matches ignoring case, the password only by exact ordinal
                // comparison. Every column is read as a string, so UserID must parse as an
                // integer.
                if (String.Equals((String)row["Username"], username, StringComparison.OrdinalIgnoreCase) && (String)row["Password"] == password)
                {
                    return new CEUser { UserID = Int32.Parse((String)row["UserID"]), Username = (String)row["Username"], Password = password };
                }
            }
            return null;
        }

        public void ProcessLogin(ref CLoginActionResult result, CEUser user)
        {
            // Every call sets Success whatever the user; result must not be null.
            result.ResultType = enCLoginActionResultType.Success;
        }
    }
}
