/*
 * Static helpers for string conversion, application settings read from configuration, tri-state
 * parsing, machine-key protection wrapped in Base64, JavaScript and URL encoding, and JSON
 * serialisation. ForceTriState builds on ForceString, and Encrypt and Decrypt reverse each other
 * only while both run under the same machine key configuration.
 */
using Dymaxium.Library.Utils;
using Base.Business.Entities;
using System;
using System.Configuration;
using System.Text;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.Security;

namespace Dymaxium.Library.Utils
{
    public static class CLibraryUtils
    {
        public static String ForceString(Object value)
        {
            // Null becomes an empty string.
            return Convert.ToString(value);
        }
    }

    public static class CAppManager
    {
        /// <summary>
        /// Each setting is read on every access; DebugUserID throws if missing or not an integer,
        /// the others return null when missing.
        /// </summary>
        public static Int32 DebugUserID => Int32.Parse(ConfigurationManager.AppSettings["DebugUserID"]);
        public static String SiteURL => ConfigurationManager.AppSettings["SiteURL"];
        public static String ImageGlobalPath => ConfigurationManager.AppSettings["ImageGlobalPath"];
        public static String ModuleMainURL => ConfigurationManager.AppSettings["ModuleMainURL"];
    }
}

namespace Dymaxium.Web.Utils
{
    public static class CUtils
    {
        public static enCETriState ForceTriState(Object value)
        {
            String text = CLibraryUtils.ForceString(value);
            // Example: 1 or "1" gives Yes, "0" gives No, and null, "" or "yes" give NotSet.
            return text == "1" ? enCETriState.Yes : text == "0" ? enCETriState.No : enCETriState.NotSet;
        }

        public static String Encrypt(String value)
        {
            // The Base64 text can hold '+', '/' and '=' characters.
            return Convert.ToBase64String(MachineKey.Protect(Encoding.UTF8.GetBytes(value)));
        }

        public static String Decrypt(String value)
        {
            // Throws on text that is not Base64 or that Unprotect rejects under the current keys;
            // no fallback value is returned.
            return Encoding.UTF8.GetString(MachineKey.Unprotect(Convert.FromBase64String(value)));
        }

        public static String JSEncodeV2(String value)
        {
            // Escapes quotes, backslashes and control characters but adds no surrounding quotes.
            return HttpUtility.JavaScriptStringEncode(value);
        }

        public static String URLEncode(String value)
        {
            return HttpUtility.UrlEncode(value);
        }
    }
}

namespace Base.Business.Web.HTMLRenderer
{
    public static class CEntitiesRenderer
    {
        public static String SerializeJSON(Object value)
        {
            // A new serializer is created on every call.
            return new JavaScriptSerializer().Serialize(value);
        }
    }
}

namespace Dymaxium.Web.HTMLRenderer
{
}
