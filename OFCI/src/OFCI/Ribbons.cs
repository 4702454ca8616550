/*
 * Supplies the Outlook ribbon markup and the callbacks behind a feedback menu. Office calls
 * GetCustomUI to pick an embedded ribbon XML by ribbon ID, then GetContent each time the dynamic
 * menu opens. GetContent applies the Office UI language and requests the configuration; the
 * success callback clears and refills two dictionaries keyed by feedback type text, and
 * loadFeedbackMenu then writes one button per key with that text as its tag. A click reaches
 * OnAction, which uses the tag to find the model and opens the add-feedback dialog for the
 * selected mail item; GetImage uses the same tag to find the icon.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.Win32;
using Microsoft.Office.Interop.Outlook;
using com.torlario.tms.common.listener;
using com.torlario.tms.common.util.json;
using Microsoft.Office.Core;
using com.torlario.tms.common;
using com.torlario.windows.outlook.plugin;
using Microsoft.Office.Tools.Ribbon;
using Newtonsoft.Json;
using log4net;

using System.Text;
using System.Security;
using com.torlario.tms.feedback.service;
using com.torlario.tms.feedback.model;
using com.torlario.tms.security.plugin.oauth;
using Exception = System.Exception;

namespace OFCI
{
    /// <summary>
    /// COM-visible because Office reaches IRibbonExtensibility and the callbacks named in the
    /// ribbon XML through COM.
    /// </summary>
    [ComVisible(true)]
    public class Ribbons : Microsoft.Office.Core.IRibbonExtensibility
    {
        /// <summary>
        /// Backing field for fbService; stays null until that property is first read.
        /// </summary>
        private FeedbackCentralService fbServiceLocal;
        /// <summary>
        /// Raw JSON of the last successful configuration response; populateFeedBackTypes parses it.
        /// </summary>
        private String feedbackTypesResult;
        /// <summary>
        /// Set only by populateFeedBackTypes. showAddFeedbackWindow reads its user, so a click
        /// before any configuration has been parsed throws, and OnAction's catch logs it.
        /// </summary>
        private FeedbackCentralConfigurationResponseModelOAuth feedbackCentralConfigurationResponseModel;

        private static readonly ILog log = LogManager.GetLogger(typeof(Ribbons));
        private static string halogenRegPath = @"Software\Halogen\Outlook Plugin 17.1";
        /// <summary>
        /// Held by populateFeedBackTypes while it clears and refills the two dictionaries.
        /// </summary>
        private object thisLock = new Object();

        /// <summary>
        /// Replaced with a new builder on every loadFeedbackMenu call, so no earlier menu text
        /// carries over.
        /// </summary>
        private StringBuilder menuXml;
        /// <summary>
        /// Never reset, so button ids stay unique across rebuilds: a first menu with three types
        /// gets btn0 to btn2, the next gets btn3 to btn5. GetImage checks only the "btn" prefix.
        /// </summary>
        private int btnCount;

        /// <summary>
        /// Icons keyed by feedback type text, the same string written into each button's tag; types
        /// with no image have no entry.
        /// </summary>
        private IDictionary<string, Image> buttonImages;
        /// <summary>
        /// Feedback type models keyed by their text; its key order decides the order of the menu
        /// buttons.
        /// </summary>
        private IDictionary<string, FeedbackTypeModel> buttonFeedbackModels;

        /// <summary>
        /// Called when a Feedback Type is selected from the Ribbon menu
        /// </summary>
        /// <param name="sender">menu item field that was selected</param>
        /// <param name="e"></param>
        private delegate void feedbackTypeActionHandler(object sender, RibbonControlEventArgs e);

        /// <summary>
        /// Both dictionaries start empty, so a menu built before any configuration arrives shows
        /// only the disabled "no feedback types" item.
        /// </summary>
        public Ribbons()
        {
            this.buttonImages = new Dictionary<string, Image>();
            this.buttonFeedbackModels = new Dictionary<string, FeedbackTypeModel>();
        }

        /// <summary>
        /// Creates the service from OfciConfig.Config() on first read and reuses it afterwards;
        /// creation takes no lock.
        /// </summary>
        public FeedbackCentralService fbService
        {
            get
            {
                if (fbServiceLocal == null)
                {
                    fbServiceLocal = new FeedbackCentralService(OfciConfig.Config());
                }
                return fbServiceLocal;
            }
        }

        #region IRibbonExtensibility Members

        /// <summary>
        /// Maps each of three ribbon IDs to an embedded XML resource. Any other ribbon ID gets an
        /// empty string, and a missing resource gives null from GetResourceText.
        /// </summary>
        public string GetCustomUI(string ribbonID)
        {
            string ribbonXml = string.Empty;

            switch (ribbonID)
            {
                case ("Microsoft.Outlook.Explorer"):
                    ribbonXml = GetResourceText("OFCI.RibbonsHome.xml");
                    break;
                case ("Microsoft.Outlook.Mail.Read"):
                    ribbonXml = GetResourceText("OFCI.RibbonsRead.xml");
                    break;
                case ("Microsoft.Outlook.Mail.Compose"):
                    ribbonXml = GetResourceText("OFCI.RibbonsCompose.xml");
                    break;
            }
            return ribbonXml;
        }
        #endregion

        /// <summary>
        /// Builds the LanguageResources key from the Office major version, using the 12.0 path for
        /// versions below 13; major version 16 gives
        /// Software\Microsoft\Office\16.0\Common\LanguageResources. HKLM is read first and HKCU
        /// second, so a per-user UILanguage wins. Each read has its own catch, so one failure does
        /// not stop the others. The thread UI culture is changed only when it differs.
        /// </summary>
        private void readUILanguageFromRegistry()
        {
            // This code is used to reset to display UI language of the outlook plugin
            String outlookLanguageRegKey = "";
            int iVersionOfficeQuickCheck = Common.GetMajorVersion(Common.GetComponentPath());

            if (iVersionOfficeQuickCheck < 13)
                outlookLanguageRegKey = @"Software\Microsoft\Office\12.0\Common\LanguageResources";
            else
                outlookLanguageRegKey = @"Software\Microsoft\Office\" + iVersionOfficeQuickCheck + ".0" + @"\Common\LanguageResources";

            CultureInfo LanguageResourcesValue = Thread.CurrentThread.CurrentUICulture;
            if (outlookLanguageRegKey.Length > 0)
            {
                try
                {
                    using (RegistryKey RegKey = Registry.LocalMachine.OpenSubKey(outlookLanguageRegKey))
                    {
                        // UILanguage is cast to int and used as a culture identifier; a value of
                        // another type throws InvalidCastException, which the catch below logs.
                        if (RegKey != null && RegKey.GetValue("UILanguage") != null)
                            LanguageResourcesValue = new CultureInfo((int)RegKey.GetValue("UILanguage"));
                    }
                }
                catch (Exception ex)
                {
                    if (log.IsErrorEnabled)
                    {
                        log.Error("Error reading UILanguage from HKLM", ex);
                    }
                }
                try
                {
                    // Runs after the machine-wide read so that a per-user setting replaces it.
                    using (RegistryKey RegKey = Registry.CurrentUser.OpenSubKey(outlookLanguageRegKey))
                    {
                        if (RegKey != null && RegKey.GetValue("UILanguage") != null)
                            LanguageResourcesValue = new CultureInfo((int)RegKey.GetValue("UILanguage"));
                    }
                }
                catch (Exception ex)
                {
                    if (log.IsErrorEnabled)
                    {
                        log.Error("Error reading UILanguage from HKCU", ex);
                    }
                }
                try
                {
                    if (!Thread.CurrentThread.CurrentUICulture.Equals(LanguageResourcesValue))
                        Thread.CurrentThread.CurrentUICulture = LanguageResourcesValue;
                }
                catch (Exception ex)
                {
                    if (log.IsErrorEnabled)
                    {
                        log.Error("General error reading UILanguage from registry", ex);
                    }
                }
            }
        }

        #region getButtonValues

        /// <summary>
        /// Returns the dynamic menu XML for the given ribbon control.
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public string GetContent(IRibbonControl control)
        {
            // Order matters: the language is set before any localized string is read, and the
            // configuration is fetched before the menu is built, so the buttons come from the
            // latest response the callback has stored.
            readUILanguageFromRegistry();
            Common.OutlookPluginInfo.SetFullPath(Assembly.GetExecutingAssembly().Location);
            fetchConfiguration();

            // Return menu based on control ID

            switch (control.Id)
            {
                case ("mnuSendFeedbackHome"):
                    return loadFeedbackMenu(true);
                case ("mnuSendFeedback"):
                    return loadFeedbackMenu(false);
                case ("mnuSendFeedbackReadMsg"):
                    return loadFeedbackMenu(false);
            }

            // Unrecognized control id: no menu loaded
            return null;
        }
        #region getButtonIcons

        /// <summary>
        /// Localized with Common.GetCulture(), which is read after readUILanguageFromRegistry may
        /// have changed the thread culture.
        /// </summary>
        public string GetButtonLabel(IRibbonControl control)
        {
            return GetResourceManager().GetString("btnOutlookpluginAddFeedback", Common.GetCulture());
        }

        /// <summary>
        /// The three menu controls share one branded icon. Generated feedback buttons look up their
        /// icon by tag, and each call returns a new Bitmap copied from the cached image. The
        /// placeholder button and types without an image have no dictionary entry, so the lookup
        /// throws, the error is logged and null is returned.
        /// </summary>
        public Bitmap GetImage(IRibbonControl control)
        {
            try
            {
                switch (control.Id)
                {
                    case ("mnuSendFeedbackHome"):
                        return global::OFCI.Properties.Resources.branded_32px_ofbi;
                    case ("mnuSendFeedback"):
                        return global::OFCI.Properties.Resources.branded_32px_ofbi;
                    case ("mnuSendFeedbackReadMsg"):
                        return global::OFCI.Properties.Resources.branded_32px_ofbi;

                }

                // An id shorter than three characters makes Substring throw; the catch below
                // handles it the same way as a missing image.
                if (control.Id.Substring(0, 3).Equals("btn"))
                {
                    return new Bitmap(buttonImages[control.Tag]);
                }
            }
            catch (Exception ex)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error("Failed to load image for: " + control.Id, ex);
                }
            }

            return null;
        }
        #endregion



        #endregion

        /// <summary>
        /// Reset, Help and About are matched by fixed id. Any other id is treated as a feedback
        /// type button whose tag is a buttonFeedbackModels key. The finally block puts back the
        /// cursor that was current on entry.
        /// </summary>
        public void OnAction(IRibbonControl control)
        {          
            Cursor cur = Cursor.Current;
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                if (control.Id.Equals("btnReset"))
                {                     
                    // The authentication data is cleared only when the user answers Yes.
                    if (MessageBox.Show(Properties.Resources.ResourceManager.GetString("disconnectMessage", Common.GetCulture()), Properties.Resources.ResourceManager.GetString("productName", Common.GetCulture()), MessageBoxButtons.YesNo) == DialogResult.Yes) 
                    {
                        deleteAuthinticationData(); 
                    }
                }
                else if (control.Id.Equals("btnHelp"))
                {
                    Globals.OutlookPluginHost.openHelpDialog();
                }
                else if (control.Id.Equals("btnAbout"))
                {
                    openAboutDialog();
                }
                else
                {
                    // The disabled placeholder button never fires, so every tag that reaches this
                    // lookup came from a configured type.
                    FeedbackTypeModel fb = this.buttonFeedbackModels[control.Tag];
                    showAddFeedbackWindow(fb, GetMailItem(control));
                }
            }
            catch (Exception ex)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error("Exception occured trying to show addFeedback window: ", ex);
                }
            }
            finally
            {
                Cursor.Current = cur;
            }
        }

        /// <summary>
        /// Returns the same fixed text for every control and culture.
        /// </summary>
        public string GetGroupLabel(IRibbonControl control)
        {
            return "TalentSpace";
        }

        public string GetLabel(IRibbonControl control)
        {
            return GetResourceManager().GetString("grpFeedBackCentralOpenTitle", Common.GetCulture());
        }

        public string GetKeyTip(IRibbonControl control)
        {
            return GetResourceManager().GetString("btnFeedBackCentralTooltip", Common.GetCulture());
        }

        /// <summary>
        /// Enabled when zero or one item is selected. If the selection cannot be read, including
        /// when there is no active explorer, the control stays enabled.
        /// </summary>
        public bool GetEnabled(IRibbonControl control)
        {
            //Find the current application explorer
            Explorer explorer = Globals.OutlookPluginHost.Application.ActiveExplorer();
            try
            {
                Selection Selection = explorer.Selection;
                return Selection.Count < 2;

            }
            catch (Exception ex)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error("Exception occured: ", ex);
                }
                return true;
            }
        }

        /// <summary>
        /// Keeps the ribbon UI in a static field of OutlookPluginHost and configures log4net from
        /// the application configuration file.
        /// </summary>
        public void Ribbon_Load(IRibbonUI ribbonUI)
        {
            OutlookPluginHost.m_Ribbon = ribbonUI;
            log4net.Config.XmlConfigurator.Configure();
        }

        private static ResourceManager GetResourceManager()
        {
            return global::OFCI.Properties.Resources.ResourceManager;
        }
        #region "Menu methods"

        /// <summary>
        /// Runs on text already escaped by SecurityElement.Escape. Only an ampersand followed by a
        /// space is doubled: "Sales &amp; Marketing" becomes "Sales &amp;amp; Marketing" and then
        /// "Sales &amp;amp;&amp;amp; Marketing", which XML parsing turns into "&amp;&amp;" and the
        /// menu shows as one "&amp;". "Q&amp;A" becomes "Q&amp;amp;A" and is left as it is.
        /// </summary>
        private string EscapeAmpersandForDisplay(string sMenuLabel)
        {
            // Handle ampersands that are placed in menu strings,
            // as this is an escape character to indicate access keys
            // (underlined letters) on menus. If there is an actual
            // ampersand in the name, it should be shown as "&amp; "
            // on menus, not as an access key to the word afterwards,
            // and then not shown at all
            sMenuLabel = sMenuLabel.Replace("&amp; ", "&amp;&amp; ");

            return sMenuLabel;
        }

        /// <summary>
        /// Writes the whole dynamic menu as customUI XML in a single string. The label gets
        /// ampersand doubling, but the tag keeps the plain escaped text, which XML parsing turns
        /// back into the exact dictionary key that OnAction and GetImage look up.
        /// </summary>
        private string loadFeedbackMenu(bool isHomeRibbon)
        {
            try
            {
                menuXml = new StringBuilder("<menu xmlns=\"http://schemas.microsoft.com/office/2006/01/customui\" >");

                if (buttonFeedbackModels.Count > 0)
                {
                    //Create a button for each configuration item
                    foreach (String key in buttonFeedbackModels.Keys)
                    {
                        String label = SecurityElement.Escape(buttonFeedbackModels[key].text);
                        menuXml.Append("<button label=\"" + EscapeAmpersandForDisplay(label) + "\" tag=\"" + label + "\" id=\"btn" + (btnCount++) + "\" onAction=\"OnAction\" getImage=\"GetImage\" />");
                    }
                }
                else
                {
                    //No configuration exists.  Insert an option to notify the user
                    String message = GetResourceManager().GetString("noFeedbackTypesAvailable", Common.GetCulture());
                    // The placeholder is disabled so that no click can reach OnAction's dictionary
                    // lookup with the message text.
                    menuXml.Append("<button label=\"" + message + "\" tag=\"" + message + "\" id=\"btn" + (btnCount++) + "\" onAction=\"OnAction\" getImage=\"GetImage\" enabled=\"false\" />");
                }

                if (isHomeRibbon)
                {
                    //home ribbon gets a separator, and reset button
                    menuXml.Append("<menuSeparator id=\"menusep1\" />");
                    // Reset appears only while a non-empty siteUrl is set, and
                    // deleteAuthinticationData clears that setting.
                    if (ConfigurationManager.AppSettings["siteUrl"] != null &&
                         ConfigurationManager.AppSettings["siteUrl"].Length > 0)
                    {
                        menuXml.Append("<button label=\"" + SecurityElement.Escape(Properties.Resources.ResourceManager.GetString("feedbackTypeMenuItemReset", Common.GetCulture())) + "\" id=\"btnReset\" onAction=\"OnAction\" />");
                    }
                    // Insert Help item always
                    menuXml.Append("<button label=\"" + SecurityElement.Escape(Properties.Resources.ResourceManager.GetString("feedbackTypeMenuItemHelp", Common.GetCulture())) + "\" id=\"btnHelp\" imageMso=\"Help\" onAction=\"OnAction\" />");
                    // Insert About item always
                    menuXml.Append("<button label=\"" + SecurityElement.Escape(Properties.Resources.ResourceManager.GetString("feedbackTypeMenuItemAbout", Common.GetCulture())) + "\" id=\"btnAbout\" onAction=\"OnAction\" />");
                }

                menuXml.Append("</menu>");
                return menuXml.ToString();
            }
            catch (Exception ex)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error("Exception occured trying to create feedback menu: ", ex);
                }
                // On any failure while building the menu, the error is logged and an empty string
                // is returned.
                return "";
            }
        }

        /// <summary>
        /// Shows the About box modally with a wait cursor, and the finally block puts back the
        /// previous cursor.
        /// </summary>
        private void openAboutDialog()
        {
            Cursor cur = Cursor.Current;
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                if (log.IsDebugEnabled)
                {
                    log.Debug("Launching about window");
                }

                using (AboutBox about = new AboutBox())
                {
                    about.FormBorderStyle = FormBorderStyle.FixedToolWindow;
                    about.StartPosition = FormStartPosition.CenterParent;
                    about.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error("Exception occured trying to show about window: ", ex);
                }
            }
            finally
            {
                Cursor.Current = cur;
            }
        }

        #endregion

        #region HttpRequests

        /// <summary>
        /// Passes both handlers to the service. Exceptions thrown by the call itself are logged
        /// here, and request failures reported later go to handleConfigurationFailureResponse.
        /// </summary>
        private void fetchConfiguration()
        {
            Cursor cur = Cursor.Current;
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                if (log.IsDebugEnabled)
                {
                    log.Debug("mnuSendFeedback_ItemsLoading: fetching configuration...");
                }

                this.fbService.fetchConfiguration(
                    new ResultEventArgs.RequestSuccessfulEvent(this.handleConfigurationSuccessResponse),
                    new ResultEventArgs.RequestFailureEvent(this.handleConfigurationFailureResponse));
            }
            catch (Exception ex)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error("Failed to fetch configuration. ", ex);
                }
            }
            finally
            {
                Cursor.Current = cur;
            }
        }

        /// <summary>
        /// Stores the response before parsing, because populateFeedBackTypes reads it from the
        /// field and not from a parameter.
        /// </summary>
        public void handleConfigurationSuccessResponse(object obj, ResultEventArgs e)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                feedbackTypesResult = e.response;
                if (log.IsDebugEnabled)
                {
                    log.Debug("handleConfigurationSuccessResponse: response [" + this.feedbackTypesResult + "]");
                }
                populateFeedBackTypes();
            }
            finally
            {
                // Both callbacks finish with the hand cursor rather than restoring the cursor
                // they found.
                Cursor.Current = Cursors.Hand;
            }
        }

        /// <summary>
        /// Only logs the response and code, then hands them to
        /// Common.HandleFailureResponseFromRequest; the dictionaries keep their previous contents.
        /// </summary>
        public void handleConfigurationFailureResponse(object obj, ResultEventArgs e)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                if (log.IsDebugEnabled)
                {
                    log.Debug("handleConfigurationFailureResponse: response [" + e.response + "][code=" + e.code + "]");
                }
                Common.HandleFailureResponseFromRequest(obj, e);
            }
            finally
            {
                Cursor.Current = Cursors.Hand;
            }
        }
        #endregion

        /// <summary>
        /// Static, so it can run without a Ribbons instance. It blanks siteUrl, accessToken and
        /// refreshToken in AppSettings, and the blank siteUrl hides the Reset item the next time
        /// the Home menu is built. A failure is logged with its message only.
        /// </summary>
        public static void deleteAuthinticationData()
        {
            try
            {
                // Deletes the key that OAuthProxy keeps the tokens in first, so that it goes even
                // where the settings below cannot be changed.
                OAuthProxy.DeleteAuthinticationDataFromConfigurationManager();
                ConfigurationManager.AppSettings["siteUrl"] = "";
                ConfigurationManager.AppSettings["accessToken"] = "";
                ConfigurationManager.AppSettings["refreshToken"] = "";
            }
            catch (Exception ex)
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

        #region "add feedback methods"

        /// <summary>
        /// Decodes the base64 image into buttonImages. If decoding fails, only a debug message is
        /// written and the type stays in the menu without an icon.
        /// </summary>
        private void addFeedBackTypeMenuItem(FeedbackTypeModel model)
        {
            // Feedback types are keyed by their text, so of two types with the same text the
            // later one stands in the menu, and the types after it are still added.
            this.buttonFeedbackModels[model.text] = model;
            try
            {
                if (!String.IsNullOrEmpty(model.image))
                {
                    if (log.IsDebugEnabled)
                    {
                        log.Debug("Fetching feedback type image version " + model.imageVersion);
                    }
                    // image stored as base64 encoding
                    buttonImages[model.text] = Common.Base64ToImage(model.image);
                }
            }
            catch (Exception ex)
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("Failed to load image for feedback type: " + model.feedbackTypeId + ".  Exception: ", ex);
                }

            }
        }

        #endregion

        /// <summary>
        /// An Inspector context gives its open item if it is a mail item. An Explorer context gives
        /// a mail item only when exactly one item is selected; Outlook selections are indexed from
        /// 1. Every other case returns null.
        /// </summary>
        private MailItem GetMailItem(IRibbonControl control)
        {
            if (control.Context is Inspector)
            {
                Inspector inspector = (Inspector)control.Context;
                if (inspector.CurrentItem is MailItem)
                {
                    return inspector.CurrentItem as MailItem;
                }
            }
            if (control.Context is Explorer)
            {
                Explorer explorer = (Explorer)control.Context;
                try
                {
                    Selection selection = explorer.Selection;
                    if (selection.Count != 1)
                    {
                        return null;
                    }

                    if (selection[1] is MailItem)
                    {
                        return selection[1] as MailItem;
                    }
                }
                catch (System.Exception e)
                {
                    if (log.IsDebugEnabled)
                    {
                        log.Debug("Failed get current mail message: ", e);
                    }
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Sends the populated model and the user from the last parsed configuration to the
        /// service's dialog; getPopulatedFCModel may pass null.
        /// </summary>
        private void showAddFeedbackWindow(FeedbackTypeModel feedbackTypeModel, MailItem mailItem)
        {
            this.fbService.showAddFeedbackDialog(getPopulatedFCModel(feedbackTypeModel, mailItem), this.feedbackCentralConfigurationResponseModel.user);
        }

        /// <summary>
        /// Returns null when OfciConverter throws, after logging the error.
        /// </summary>
        public FeedbackCentralModel getPopulatedFCModel(FeedbackTypeModel feedbackTypeModel, MailItem mailItem)
        {         
            FeedbackCentralModel fcModel = null;

            try
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug(String.Format("Building FeedbackCentralModel for {0} id={1}", feedbackTypeModel.text, feedbackTypeModel.feedbackTypeId));
                }

                OfciConverter converter = new OfciConverter();
                fcModel = converter.getFeedbackCentralModel(feedbackTypeModel, mailItem);
            }
            catch (Exception ex)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error("Failed to build feedback central model from email.", ex);
                }
            }

            return fcModel;
        }

        /// <summary>
        /// Sends a GET to siteUrl plus "/ui-api/employees/me" with the stored access token as a
        /// bearer token, adding Accept-Language only when a lang setting exists. Missing JSON
        /// fields become empty strings. On any failure the error is logged at debug level and the
        /// object is returned with whatever fields were already set.
        /// </summary>
        private FeedbackCentralRecipientModelOAuth fetchCurrentUser()
        {
            FeedbackCentralRecipientModelOAuth result = new FeedbackCentralRecipientModelOAuth();
            String URL = ConfigurationManager.AppSettings["siteUrl"] + "/ui-api/employees/me";

            HttpWebRequest request = Common.CreateWebRequest(URL);
            request.Method = "GET";
            request.Headers["Authorization"] = "Bearer " + ConfigurationManager.AppSettings["accessToken"];
            if (!String.IsNullOrEmpty(ConfigurationManager.AppSettings["lang"]))
            {
                request.Headers["Accept-Language"] = ConfigurationManager.AppSettings["lang"];
            }
            // Timeout is in milliseconds: 45 * 1000 gives 45 seconds.
            request.Timeout = 45 * 1000;
            try
            {
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                String responseStream = new StreamReader(response.GetResponseStream()).ReadToEnd();
                response.Close();
                // A response that is not a JSON object leaves map null; the field reads below then
                // throw, and the catch handles it.
                Hashtable map = JSON.JsonDecode(responseStream) as Hashtable;
                result.href = (map["href"] != null) ? map["href"].ToString() : "";
                result.userId = (map["id"] != null) ? map["id"].ToString() : "";
                result.emailAddress = (map["email"] != null) ? map["email"].ToString() : "";
                result.firstName = (map["firstName"] != null) ? map["firstName"].ToString() : "";
                result.lastName = (map["lastName"] != null) ? map["lastName"].ToString() : "";
                // displayName is built from the fields just set, through the model's ToString.
                result.displayName = result.ToString();
            }
            catch (Exception e)
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("Feedback user fetch error: \"" + e.Message + "\"");
                }
            }
            return result;
        }

        /// <summary>
        /// Downloads the icon bytes with the bearer token and returns them as base64, matching the
        /// format that addFeedBackTypeMenuItem decodes. On failure it returns "", which that method
        /// treats as having no image.
        /// </summary>
        private String fetchBase64Icon(String url)
        {
            string imageString = "";
            HttpWebRequest request = Common.CreateWebRequest(url);
            request.Method = "GET";
            request.Headers["Authorization"] = "Bearer " + ConfigurationManager.AppSettings["accessToken"];
            request.Timeout = 45 * 1000;

            try
            {
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        byte[] buffer = new byte[512];
                        int bytesRead = 0;
                        // Reads the raw bytes in 512-byte chunks from the StreamReader's
                        // BaseStream, so no text decoding is applied to the image data.
                        while ((bytesRead = reader.BaseStream.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            ms.Write(buffer, 0, bytesRead);
                        }
                        byte[] imageBytes = ms.ToArray();
                        imageString = Convert.ToBase64String(imageBytes);
                    }
                }
            }
            catch (Exception ex)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error("Failed to build feedback central model from email.", ex);
                }
            }
            return imageString;
        }

        /// <summary>
        /// This method fetches the actual feedback message types. For each feedback message type it creates a ribbon button. 
        /// It fetches the image that is assigned with the feedback message type and downloads the same and attaches against the 
        /// ribbon button.
        /// </summary>
        private void populateFeedBackTypes()
        {
            // Both dictionaries are cleared inside the lock before parsing, so a response that
            // fails to parse leaves an empty menu with the placeholder instead of stale types.
            lock (thisLock)
            {
                Cursor cur = Cursor.Current;
                try
                {
                    buttonFeedbackModels.Clear();
                    buttonImages.Clear();
                    Cursor.Current = Cursors.WaitCursor;
                    if (feedbackTypesResult.Length > 0)
                    {
                        if (log.IsDebugEnabled)
                        {
                            log.Debug("Converting feedbackTypes to FeedbackCentralConfigurationResponseModel... rawResult=[" + feedbackTypesResult + "]");
                        }

                        feedbackCentralConfigurationResponseModel = JsonConvert.DeserializeObject<FeedbackCentralConfigurationResponseModelOAuth>(feedbackTypesResult);
                        // Two response shapes are accepted: a typed model with feedBackTypes, or a
                        // raw "content" array that has to be mapped by hand.
                        if (feedbackCentralConfigurationResponseModel.feedBackTypes != null)
                        {
                            foreach (FeedbackTypeModel model in feedbackCentralConfigurationResponseModel.feedBackTypes)
                            {
                                addFeedBackTypeMenuItem(model);
                            }
                        }
                        else
                        {
                            // Each content entry must have title, description, icon.url, id, href,
                            // send, share and recipients.href. A missing key throws, which ends
                            // the loop; the entries added before it stay in the menu.
                            Hashtable result = JSON.JsonDecode(feedbackTypesResult) as Hashtable;
                            ArrayList arrayList = result["content"] as ArrayList;
                            foreach (Hashtable map in arrayList)
                            {
                                FeedbackTypeModel feedbackTypeModel = new FeedbackTypeModel();
                                feedbackTypeModel.text = map["title"].ToString();
                                feedbackTypeModel.description = map["description"].ToString();
                                // One blocking HTTP request is made per feedback type to get its
                                // icon, all while the lock is held.
                                feedbackTypeModel.image = fetchBase64Icon((map["icon"] as Hashtable)["url"].ToString());
                                feedbackTypeModel.feedbackTypeId = map["id"].ToString();
                                feedbackTypeModel.href = map["href"].ToString();
                                // The send and share strings become flags. For example, share
                                // "OPTIONAL_WITH_MANAGER" sets only shareWithManagerOptionEnabled,
                                // "ALWAYS" sets only shareAlways, and any other value sets none of
                                // the three share flags.
                                feedbackTypeModel.sendToSelfOnly = map["send"].ToString() == "SELF";
                                feedbackTypeModel.shareAlways = map["share"].ToString() == "ALWAYS";
                                feedbackTypeModel.shareWithManagerOptionEnabled = map["share"].ToString() == "OPTIONAL_WITH_MANAGER";
                                feedbackTypeModel.shareWithEmployeeOptionEnabled = map["share"].ToString() == "OPTIONAL_WITH_EMPLOYEE";
                                //Adding recipient url
                                feedbackTypeModel.validRecipientUrl = (map["recipients"] as Hashtable)["href"].ToString();
                                addFeedBackTypeMenuItem(feedbackTypeModel);
                            }
                            // In this path the user is fetched separately; in the typed path it
                            // comes from the deserialized response.
                            feedbackCentralConfigurationResponseModel.user = fetchCurrentUser();
                        }
                    }
                    else
                    {
                        if (log.IsDebugEnabled)
                        {
                            log.Debug("No configuration data returned from server query!!");
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (log.IsErrorEnabled)
                    {
                        log.Error("Failed to parse feedback type configuration. ", ex);
                    }
                }
                finally
                {
                    Cursor.Current = Cursors.Hand;
                }
            }
        }

        /**
     * Read the contents of an embedded resource
     * 
     * @return The text of the resource named.
     */
        private static string GetResourceText(string resourceName)
        {
            // Matches the resource name against the manifest names without regard to case and
            // returns the first match's text, or null when none matches.
            System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
            string[] resourceNames = asm.GetManifestResourceNames();
            for (int i = 0; i < resourceNames.Length; ++i)
            {
                if (string.Compare(resourceName, resourceNames[i], StringComparison.OrdinalIgnoreCase) == 0)
                {
                    using (StreamReader resourceReader = new StreamReader(asm.GetManifestResourceStream(resourceNames[i])))
                    {
                        if (resourceReader != null)
                        {
                            return resourceReader.ReadToEnd();
                        }
                    }
                }
            }
            return null;
        }
    }
}
