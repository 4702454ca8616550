/*
 * Holds static endpoint settings for the mobile client, with empty authentication,
 * autoconfiguration and redirect values; the fields are not readonly, so any code can reassign
 * them at runtime.
 */
using System.Runtime.Serialization.Json;
using System.Security.Principal;
using log4net;
using com.torlario.tms.common;
using com.torlario.tms.common.exceptions;
using com.torlario.tms.common.util.json;
using System.Windows.Forms;
using Microsoft.Win32;

namespace com.torlario.tms.security.plugin.oauth
{
    public class KeyCloakMobile
    {
        public static string authAPI = "";
        public static string autoconfigAPI = "";
        public static string authRedurect = "";
        public static string client = "mobile";
        public static string feedbackTypes = "/ui-api/feedback-types";
        public static string siteUrlBase = "https://global.examplecloud.example/";
    }
}
