/*
 * Holds the Outlook client's static endpoint settings: relative authentication, autoconfiguration
 * and feedback-type paths, a custom-scheme redirect for the authorization code, and a base site
 * address; the fields are public and writable, and AppConstants inherits them.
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
    public class KeyCloakOutlook
    {
        public static string authAPI = "/api/outlook/authentication";
        public static string autoconfigAPI = "/api/oidc/autoconfiguration/outlook";
        public static string authRedurect = "hal-outlook-feedback://authentication/code";
        public static string client = "outlook";
        public static string feedbackTypes = "/api/feedback-types";
        public static string siteUrlBase = "https://global.examplecloud.example/";
    }
}
