/*
 * Sends REST calls with a bearer token, keeping token state in the process's appSettings and in a
 * per-user registry copy. Construction loads the registry values into appSettings. Each
 * ExecuteRequest then calls RefreshToken, which reuses an access token still valid for more than
 * five seconds and otherwise exchanges the refresh token at tokenServiceUrl; if that fails, it
 * shows the login dialog and tries once more. New tokens go to appSettings first and then to the
 * registry, so the next session starts from them. Failures show up as an empty response, log
 * entries and, for web errors, a localized message box.
 */
using System;
using System.Text;
using System.Net;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Security.Principal;
using System.Configuration;
using System.Collections;
using System.Globalization;
using log4net;
using System.Threading;
using com.torlario.tms.common;
using com.torlario.tms.common.exceptions;
using com.torlario.tms.common.util.json;
using System.Windows.Forms;
using Microsoft.Win32;

namespace com.torlario.tms.security.plugin.oauth
{
    public class OAuthProxy
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(OAuthProxy));

        /// <summary>
        /// Supplies the target path, HTTP method and POST body for ExecuteRequest; set once by the
        /// constructor.
        /// </summary>
        private CallContext _currentCallContext = null;

        /// <summary>
        /// Subkey under HKEY_CURRENT_USER that holds the persisted token values between sessions.
        /// </summary>
        private static string halogenPath = "Software\\Examplesoft\\Outlook Plugin 17.1";

        /// <summary>
        /// Runs once, before any member of the class is first used, including the static registry
        /// methods.
        /// </summary>
        static OAuthProxy()
        {
            // Makes the appSettings writable before the first write below.
            WritableAppSettings.Install();
        }

        /// <summary>
        /// Any values already in the registry overwrite the matching appSettings entries here,
        /// before any request is made.
        /// </summary>
        public OAuthProxy(CallContext currentCallContext)
        {
            log4net.Config.XmlConfigurator.Configure();

            _currentCallContext = currentCallContext;

            MergeAuthinticationDataToConfigurationManager();
        }

        /// <summary>
        /// Copies the persisted values into appSettings; if the subkey is absent, appSettings are
        /// left untouched, and any registry error is logged and swallowed.
        /// </summary>
        public static void MergeAuthinticationDataToConfigurationManager()
        {
            try
            {
                RegistryKey hkcu = Registry.CurrentUser;
                RegistryKey key = hkcu.OpenSubKey(halogenPath);

                if (key != null)
                {
                    // A value missing from the key becomes an empty string, which the later length
                    // checks treat as absent.
                    ConfigurationManager.AppSettings["accessTokenExpirationUtc"] = key.GetValue("accessTokenExpirationUtc", "").ToString();
                    ConfigurationManager.AppSettings["accessTokenIssueDateUtc"] = key.GetValue("accessTokenIssueDateUtc", "").ToString();
                    ConfigurationManager.AppSettings["accessToken"] = key.GetValue("accessToken", "").ToString();
                    ConfigurationManager.AppSettings["refreshToken"] = key.GetValue("refreshToken", "").ToString();
                    ConfigurationManager.AppSettings["siteUrl"] = key.GetValue("siteUrl", "").ToString();
                    ConfigurationManager.AppSettings["clientId"] = key.GetValue("clientId", "").ToString();
                    ConfigurationManager.AppSettings["tokenServiceUrl"] = key.GetValue("tokenServiceUrl", "").ToString();
                    // Without a stored language, the current UI culture's IETF tag is used, for
                    // example "en-US".
                    ConfigurationManager.AppSettings["lang"] = key.GetValue("lang", Thread.CurrentThread.CurrentUICulture.IetfLanguageTag).ToString();
                    key.Close();
                }
            }
            catch(Exception ex)
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("Error Accessing registry");
                }
                if (log.IsErrorEnabled)
                {
                    log.Error(ex.Message);
                }
            }
        }

        /// <summary>
        /// Removes the whole subkey; the false argument means a missing subkey raises no error.
        /// Values already loaded into appSettings stay until overwritten.
        /// </summary>
        public static void DeleteAuthinticationDataFromConfigurationManager()
        {
            try
            {
                Registry.CurrentUser.DeleteSubKeyTree(halogenPath, false);
            }
            catch(Exception ex)
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("Error Modifying registry");
                }
                if (log.IsErrorEnabled)
                {
                    log.Error(ex.Message);
                }
            }
        }

        /// <summary>
        /// Writes the appSettings token values back to the registry; a failure is only logged, so
        /// callers cannot tell whether persisting succeeded.
        /// </summary>
        public static void MergeAuthinticationDataFromConfigurationManager()
        {
            try
            {
                RegistryKey hkcu = Registry.CurrentUser;                
                // Ensures the subkey exists, then reopens it writable for the SetValue calls
                // below.
                hkcu.CreateSubKey(halogenPath).Close();
                RegistryKey key = hkcu.OpenSubKey(halogenPath, true);

                if (key != null)
                {
                    key.SetValue("accessTokenExpirationUtc", ConfigurationManager.AppSettings["accessTokenExpirationUtc"]);
                    key.SetValue("accessTokenIssueDateUtc", ConfigurationManager.AppSettings["accessTokenIssueDateUtc"]);
                    key.SetValue("accessToken", ConfigurationManager.AppSettings["accessToken"]);
                    key.SetValue("refreshToken", ConfigurationManager.AppSettings["refreshToken"]);
                    key.SetValue("siteUrl", ConfigurationManager.AppSettings["siteUrl"]);
                    key.SetValue("clientId", ConfigurationManager.AppSettings["clientId"]);
                    key.SetValue("tokenServiceUrl", ConfigurationManager.AppSettings["tokenServiceUrl"]);
                    key.SetValue("lang", ConfigurationManager.AppSettings["lang"]);
                    key.Close();
                }
            }
            catch(Exception ex)
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("Error Modifying registry");
                }
                if (log.IsErrorEnabled)
                {
                    log.Error(ex.Message);
                }
            }
        }

        /// <summary>
        /// Returns true when a usable access token is in appSettings, either still valid or newly
        /// obtained with the refresh token. Returns false when siteUrl is empty, the request fails
        /// or the body is empty. errorMessage is set only when the server answered with an HTTP
        /// error status.
        /// </summary>
        public bool RefreshKeyCloakToken(ref string errorMessage)
        {
            errorMessage = "";
            if (ConfigurationManager.AppSettings["siteUrl"] != null && ConfigurationManager.AppSettings["siteUrl"].Length > 0)
            {
                if (ConfigurationManager.AppSettings["accessToken"] != null && ConfigurationManager.AppSettings["accessToken"].Length > 0)
                {
                    string accessTokenExpirationUtc = ConfigurationManager.AppSettings["accessTokenExpirationUtc"];
                    DateTime accessTokenExpirationDateUtc;
                    // Written and read in the invariant culture, so a change of the user's regional
                    // format between sessions keeps it readable; an unreadable expiry counts as
                    // expired.
                    if (DateTime.TryParse(accessTokenExpirationUtc, CultureInfo.InvariantCulture, DateTimeStyles.None, out accessTokenExpirationDateUtc))
                    {
                        DateTime utcNow = DateTime.UtcNow;
                        DateTime comparisonTime = utcNow.AddSeconds(5); //buffer of 5 seconds
                        // The token counts as valid only if it outlives now plus five seconds. For
                        // example, at 10:00:00 an expiry of 10:00:05 is still used, while 10:00:04
                        // triggers a refresh.
                        if (comparisonTime.CompareTo(accessTokenExpirationDateUtc) <= 0)
                        {  //Access token has not expired
                            return true;
                        }
                    }
                }
                // Clearing first means the expired token is no longer in appSettings if any step
                // below fails.
                ConfigurationManager.AppSettings["accessToken"] = "";

                // The refresh grant is sent as a form body built from the stored clientId and
                // refreshToken.
                string postData = "grant_type=refresh_token&client_id=" + ConfigurationManager.AppSettings["clientId"];
                postData = postData + "&refresh_token=" + ConfigurationManager.AppSettings["refreshToken"];

                string tokenServiceUrl = ConfigurationManager.AppSettings["tokenServiceUrl"];
                HttpWebRequest refreshWebRequest = Common.CreateWebRequest(tokenServiceUrl);
                refreshWebRequest.Method = "POST";
                // Timeout is in milliseconds, so 45 seconds.
                refreshWebRequest.Timeout = 45000;
                refreshWebRequest.ContentType = "application/x-www-form-urlencoded";
                byte[] postDataBytes = Encoding.ASCII.GetBytes(postData);
                refreshWebRequest.ContentLength = postDataBytes.Length;
                string respBody = "";
                HttpWebResponse respToken = null;
                try
                {
                    using (Stream requestStream = refreshWebRequest.GetRequestStream())
                    {
                        requestStream.Write(postDataBytes, 0, postDataBytes.Length);
                    }

                    respToken = (HttpWebResponse)refreshWebRequest.GetResponse();
                    StreamReader sr = new StreamReader(respToken.GetResponseStream());
                    respBody = sr.ReadToEnd();
                    respToken.Close();
                }
                catch (WebException e)
                {
                    // ProtocolError means the server replied with an error status; only then is a
                    // user-facing message produced. Timeouts and connection failures return false
                    // with an empty message.
                    if (e.Status == WebExceptionStatus.ProtocolError)
                    {
                        errorMessage = Properties.Resources.ResourceManager.GetString("translate_cannot_authorize");
                        if (log.IsDebugEnabled)
                        {
                            log.Debug("Refresh Access Token: authorization failed.");
                        }
                    }
                    else if (log.IsDebugEnabled)
                    {
                        log.Debug("Refresh Access Token: returning \"" + e.Message + "\"");
                    }
                    return false;
                }
                catch(Exception ex)
                {
                    if (log.IsDebugEnabled)
                    {
                        log.Debug("Refresh Access Token: returning \"" + ex.Message + "\"");
                    }
                    return false;
                }
                // An empty body falls through to return false, with the access token already
                // cleared.
                if (respBody.Length > 0)
                {
                    Hashtable RespHashTable = JSON.JsonDecode(respBody) as Hashtable;
                    // expires_in is in seconds, so a value of 300 at 10:00:00 UTC stores an expiry
                    // of 10:05:00, in the same invariant format that the check above parses.
                    ConfigurationManager.AppSettings["accessTokenExpirationUtc"] = DateTime.UtcNow.AddSeconds(Convert.ToDouble(RespHashTable["expires_in"].ToString())).ToString(CultureInfo.InvariantCulture);
                    ConfigurationManager.AppSettings["accessTokenIssueDateUtc"] = DateTime.UtcNow.ToString(CultureInfo.InvariantCulture);
                    ConfigurationManager.AppSettings["accessToken"] = RespHashTable["access_token"].ToString();
                    ConfigurationManager.AppSettings["refreshToken"] = RespHashTable["refresh_token"].ToString();
                    // Runs after the new tokens are in appSettings and before they are persisted.
                    KeyCloakAuth.FetchUserSettings();
                    // Persisting here lets the next session's constructor load the fresh tokens.
                    MergeAuthinticationDataFromConfigurationManager();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Tries a silent refresh first. If that fails, it shows the KeyCloakAuth dialog modally
        /// over the process's main window with the error text, then returns false on Cancel or
        /// Retry. For any other result, it persists the current appSettings and attempts the
        /// refresh exactly once more.
        /// </summary>
        private bool RefreshToken()
        {
            string errorMessage = "";
            if (!RefreshKeyCloakToken(ref errorMessage))
            {
                KeyCloakAuth keyCloakAuth = new KeyCloakAuth();
                keyCloakAuth.SetErrorMesage(errorMessage);
                IntPtr winHandle = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;
                DialogResult result = keyCloakAuth.ShowDialog(new Win32WindowWrapper(winHandle));
                // Processes window messages still pending after the dialog closes, before
                // continuing.
                System.Windows.Forms.Application.DoEvents();
                switch (result)
                {
                    case System.Windows.Forms.DialogResult.Cancel:
                    case System.Windows.Forms.DialogResult.Retry:
                        return false;
                }
                MergeAuthinticationDataFromConfigurationManager();
                return RefreshKeyCloakToken(ref errorMessage);
            }
            return true;
        }

        /// <summary>
        /// Returns the response body, or an empty string when no token could be obtained or the
        /// request failed.
        /// </summary>
        public string ExecuteRequest()
        {
            string respBody = "";
            if (RefreshToken())
            {
                string requestURL = _currentCallContext.ResourceREST;
                if (requestURL.IndexOf("http://") != 0 && requestURL.IndexOf("https://") != 0)
                {
                    requestURL = ConfigurationManager.AppSettings["siteUrl"] + requestURL;
                }
                HttpWebRequest respRequest = Common.CreateWebRequest(requestURL);
                respRequest.Method = _currentCallContext.Method;
                respRequest.Headers["Authorization"] = "Bearer " + ConfigurationManager.AppSettings["accessToken"];
                // The language header is omitted when lang is null or empty.
                if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["lang"]))
                {
                    respRequest.Headers["Accept-Language"] = ConfigurationManager.AppSettings["lang"];
                }
                respRequest.Timeout = 45000;
                try
                {
                    // Only POST sends a body; every other method is sent without one.
                    if (respRequest.Method == "POST")
                    {
                        respRequest.ContentType = "application/json";
                        // POST bodies come from the "postBody" parameter and are encoded as UTF-8.
                        byte[] postDataBytes = Encoding.UTF8.GetBytes(_currentCallContext.Parameters["postBody"]);
                        respRequest.ContentLength = postDataBytes.Length;
                        using (Stream requestStream = respRequest.GetRequestStream())
                        {
                            requestStream.Write(postDataBytes, 0, postDataBytes.Length);
                        }
                    }
                    HttpWebResponse response = (HttpWebResponse)respRequest.GetResponse();
                    StreamReader sr = new StreamReader(response.GetResponseStream());
                    respBody = sr.ReadToEnd();
                    response.Close();
                }
                catch (Exception ex)
                {
                    if (log.IsDebugEnabled)
                    {
                        log.Debug("Feedback types error: \"" + ex.Message + "\"");
                    }
                    // The WebException may be thrown directly or wrapped as the inner exception;
                    // anything else is only logged.
                    WebException webException = (ex as WebException) ?? (ex.InnerException as WebException);
                    if (webException != null)
                    {
                        // Response is null when no HTTP reply was received, for example on a
                        // connection failure, and that case maps to TMS00000000.
                        HttpWebResponse httpWebResponse = (HttpWebResponse)webException.Response;
                        string errorType = string.Empty;
                        if (httpWebResponse != null)
                        {
                            // 400 maps to FILE_UPLOAD_FAILED; 401 and 403 map to
                            // USER_UNAUTHORIZED; 404 and 503 map to METHOD_DOESNOT_EXIST; every
                            // other status maps to TMS00000000.
                            switch (httpWebResponse.StatusCode)
                            {
                                case HttpStatusCode.BadRequest:
                                    errorType = ErrorType.FILE_UPLOAD_FAILED.ToString();
                                    break;
                                case HttpStatusCode.Forbidden:
                                    errorType = ErrorType.USER_UNAUTHORIZED.ToString();
                                    break;
                                case HttpStatusCode.NotFound:
                                    errorType = ErrorType.METHOD_DOESNOT_EXIST.ToString();
                                    break;
                                case HttpStatusCode.ServiceUnavailable:
                                    errorType = ErrorType.METHOD_DOESNOT_EXIST.ToString();
                                    break;
                                case HttpStatusCode.Unauthorized:
                                    errorType = ErrorType.USER_UNAUTHORIZED.ToString();
                                    break;
                                default:
                                    errorType = ErrorType.TMS00000000.ToString();
                                    break;
                            }                            
                        }
                        else
                        {
                            errorType = ErrorType.TMS00000000.ToString();
                        }
                        // Converts the chosen name back to its enum value so that a TMSException
                        // can be built from it.
                        ErrorType updatedErrorType = (ErrorType)Enum.Parse(typeof(ErrorType), errorType);
                        TMSException tmsException = new TMSException(new Exception(), updatedErrorType);
                        // The exception's message then serves as the resource key for the
                        // localized error text.
                        errorType = tmsException.Message;
                        if (log.IsDebugEnabled)
                        {
                            log.Debug("Showing error mesg: [" + errorType + "]", ex);
                        }
                        // Blocks until the user dismisses it; respBody stays empty, so the caller
                        // receives an empty string.
                        MessageBox.Show(getLocalizedString(errorType), getLocalizedString("errorTitle"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else if (log.IsErrorEnabled)
                    {
                        log.Error("Unrecognized exception: ", ex);
                    }
                }
            }
            return respBody;
        }

        private bool Interop_SecurityAlertDialogWillBeShown(bool blnIsSSLDialog)
        {
            return true;
        }

        /// <summary>
        /// Looks up the resource in the culture from Common.GetCulture. Only an exception falls
        /// back to returning the key itself; for a missing key, ResourceManager returns null.
        /// </summary>
        private string getLocalizedString(string keyName)
        {
            try
            {
                return Properties.Resources.ResourceManager.GetString(keyName, Common.GetCulture());
            }
            catch (Exception ex)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error("Failed to get localized value for " + keyName + ". " + ex.Message);
                }
            }
            return keyName;
        }
    }
}
