using com.torlario.tms.feedback.model;
using com.torlario.tms.feedback.service;
using log4net;
using Outlook = Microsoft.Office.Interop.Outlook;
using System;
using System.Linq;
using System.IO;
using log4net.Config;
using com.torlario.tms.common;

namespace OFCI
{
    class OfciConverter
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(OfciConverter));

        /// <summary>
        /// Loads log4net configuration each time a converter is created.
        /// </summary>
        public OfciConverter()
        {
            log4net.Config.XmlConfigurator.Configure();
        }

        /// <summary>
        /// Convert a feedback type model and a email item into a feedback central model.
        /// </summary>
        /// <param name="feedbackTypeModel">one of the offered feedback types</param>
        /// <param name="mailItem">an email object from Outlook</param>
        /// <returns>
        /// A feedback central model.  When called with a null mailItem, results in a feedback central model 
        /// that includes information about the type of feedback, but no details about the specific feedback instance.
        /// </returns>
        public FeedbackCentralModel getFeedbackCentralModel(FeedbackTypeModel feedbackTypeModel, Outlook.MailItem mailItem)
        {
            FeedbackCentralModel feedbackCentralModel = new FeedbackCentralModel();
            try
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug(string.Format("Converting email to FeedbackCentralModel for {0} id={1}",
                        feedbackTypeModel.text, feedbackTypeModel.feedbackTypeId));
                }

                feedbackCentralModel.FeedbackTypeId = feedbackTypeModel.feedbackTypeId;
                feedbackCentralModel.FeedbackHRef = feedbackTypeModel.href;
                feedbackCentralModel.FeedbackTypeTitle = feedbackTypeModel.text;

                feedbackCentralModel.Language = Common.GetLanguageISOCode();

                feedbackCentralModel.FeedbackTypeModel = feedbackTypeModel;

                // Note: mailItem is supplied as a null when we want an empty model,
                // specific to the feedback type, but, without details about a specific instance of feedback.
                if (mailItem != null)
                {
                    feedbackCentralModel.Title = mailItem.Subject;
                    // A random suffix keeps repeated saves of the same message, which share an
                    // EntryID, from writing to the same temporary file.
                    Random random = new Random();
                    int number = random.Next();
                    String tempDir = System.Environment.GetEnvironmentVariable("temp");
                    String fileName = tempDir + "\\" + mailItem.EntryID + "_" + number;
                    String mailDataFilename = fileName + ".mail";
                    // The message is saved as RTF, so Description holds raw RTF markup, not plain
                    // text.
                    mailItem.SaveAs(mailDataFilename, Outlook.OlSaveAsType.olRTF);
                    // The reader must be closed before the delete, or File.Delete fails on the
                    // open file. If reading throws, the reader is not closed and the temporary
                    // file stays behind.
                    TextReader rtfTextReader = new StreamReader(mailDataFilename);
                    feedbackCentralModel.Description = rtfTextReader.ReadToEnd();
                    rtfTextReader.Close();

                    // clear temp mail data file
                    if (log.IsDebugEnabled) { log.Debug("Removing tmp file: " + mailDataFilename); }
                    File.Delete(mailDataFilename);
                }
                else
                {
                    if (log.IsDebugEnabled)
                    {
                        log.Debug("No mail item to work with.");
                    }
                }

                if (log.IsDebugEnabled)
                {
                    log.Debug("FeedbackCentralModel [" + feedbackCentralModel.ToString() + "]");
                }
            }
            catch (Exception ex)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error("Failed to build feedback central model from email.", ex);
                }
            }
            return feedbackCentralModel;
        }
    }
}
