using com.torlario.tms.communication.service;
using com.torlario.tms.common;
using com.torlario.tms.feedback.service.Properties;
using com.torlario.tms.security.plugin.oauth;
using System.Collections.Generic;
using static com.torlario.tms.common.listener.ResultEventArgs;
using System;
using System.Configuration;
using com.torlario.tms.feedback.view;
using com.torlario.tms.feedback.model;
using System.Windows.Forms;
using System.Net;
                        
namespace com.torlario.tms.feedback.service {
    public class FeedbackCentralService {
        
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(FeedbackCentralService));

        private IService service;

        /// <summary>
        /// Constructor for the Feedback API service.
        /// </summary>
        /// <param name="config">This is a Dictionary of key value pair configuration values that the plugin
        ///   requires to function, such as Client ID and secret.</param>
        public FeedbackCentralService(Dictionary<string, string> config) {

            // Loads log4net settings from the application config before the IsDebugEnabled checks
            // below, so they see the configured levels.
            log4net.Config.XmlConfigurator.Configure();

            if (log.IsDebugEnabled) {
                log.Debug("Setting up FeedbackCentralService...");
            }

            // Tries TLS 1.2, then 1.1, then 1.0. Each assignment replaces the earlier one, so only
            // one protocol is enabled. ServicePointManager is process-wide, so this affects every
            // connection the process makes.
            bool success = false;

            try {

                // SecurityProtocolType in .NET 4.0 has no Tls12 or Tls11 member, so the raw value
                // is cast from SecurityProtocolType4_5. The setter throws where the runtime lacks
                // support, which lets the next fallback run.
                ServicePointManager.SecurityProtocol = (SecurityProtocolType)SecurityProtocolType4_5.Tls12;
                success = true;
            }
            catch (Exception e) {
                if (log.IsDebugEnabled) {
                    log.Debug("TLS 1.2 cannot be initialized. " + e.ToString());
                }
            }

            if (!success) {

                try {

                    ServicePointManager.SecurityProtocol = (SecurityProtocolType)SecurityProtocolType4_5.Tls11;
                    success = true;
                }
                catch (Exception e) {
                    if (log.IsDebugEnabled) {
                        log.Debug("TLS 1.1 cannot be initialized. " + e.ToString());
                    }
                }
            }

            if (!success) {

                // Last fallback, not guarded: if this throws, the constructor fails.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls;
            }

            // Order matters: GetService returns the field set here, and the plugin must exist
            // before SetConfig is called on it.
            SetService(new Service());
            GetService().SetSecurityPlugin(new OAuthSecurityPlugin());
            GetService().GetSecurityPlugin().SetConfig(config);
        }

        /// <summary>
        /// Retrieves the service
        /// </summary>
        /// <returns>Returns the current service</returns>
        public IService GetService() {
            return service;
        }

        /// <summary>
        /// Sets the service object that controls the network communication to the API layer.
        /// </summary>
        /// <param name="service">The service object that controls the network communication to the API Layer</param>
        public void SetService(IService service) {
            this.service = service;
        }

        /// <summary>
        /// Fetches configuration to setup up the feedback layer
        /// </summary>
        /// <param name="onRequestSuccess">Callback for when the request is successful</param>
        /// <param name="onRequestFailure">Callback for when the request fails</param>
        public void fetchConfiguration(
                RequestSuccessfulEvent onRequestSuccess,
                RequestFailureEvent onRequestFailure) {

            if (log.IsDebugEnabled) {
                log.Debug("Fetching configuration: Language: " + Common.UrlEncode( Common.GetLanguageISOCode()));
            }

            this.service.StartRequest(
                HttpMethod.GET, "/ui-api/feedback-types",
                             string.Empty, string.Empty, onRequestSuccess, onRequestFailure);
        }

        /// <summary>
        /// Shows the form to add new Feedback
        /// </summary>
        /// <param name="model">This is the FeedbackCentralModel containing the QuestionSet model data</param>
        /// <param name="currentUser">This is the currently logged in login user</param>
        public void showAddFeedbackDialog(FeedbackCentralModel model, 
                FeedbackCentralRecipientModelOAuth currentUser) {

            if (log.IsDebugEnabled) {
                log.Debug("Creating new Feedback Form window");
            }

            // ShowDialog blocks until the form closes, and the using block then disposes the form.
            // Exceptions during setup or display are logged and not rethrown, so the caller gets
            // no failure signal.
            using (FrmAddFeedback form = new FrmAddFeedback()) {
                try {

                    form.CurrentUser = currentUser;
                    form.FeedbackCentralModel = model;

                    form.FormBorderStyle = FormBorderStyle.FixedToolWindow;
                    form.StartPosition = FormStartPosition.CenterParent;
                    form.Service = this.service;
                    form.ShowDialog();
                }
                catch (Exception x) {

                    if (log.IsErrorEnabled) {
                        log.Error("Error creating new form Window: ", x);
                    }
                }
            }
        }
    }
}
