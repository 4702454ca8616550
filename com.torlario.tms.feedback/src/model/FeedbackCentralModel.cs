/*
 * Mutable holder for one feedback entry's settings: a recipient map from string keys to ints,
 * title, description, two visibility flags, a language, and the feedback type. The type is kept
 * both as a FeedbackTypeModel object and as separate title, id and href strings. Every property is
 * a plain get/set over its private field with no validation or cross-updating. The only logic is
 * ToString, which renders a labelled text dump for diagnostics.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using com.torlario.tms.feedback.service;

namespace com.torlario.tms.feedback.model
{
    public class FeedbackCentralModel
    {
        /// <summary>
        /// Created empty by the constructor, but the setter accepts any value; ToString reads
        /// Recipients.Count, so it needs a non-null map here.
        /// </summary>
        private Dictionary<string, int> m_Recipients;
        private string m_Title;
        private string m_Description;
        private bool m_IsForSelf;
        private bool m_CanManagerViewFeedback;
        /// <summary>
        /// Stored independently of m_feedbackTypeTitle, m_feedbackTypeId and m_feedbackHRef;
        /// setting one of them never updates the others.
        /// </summary>
        private FeedbackTypeModel m_feedbackTypeModel;
		private string m_feedbackTypeTitle;
		private string m_feedbackTypeId;
		private string m_feedbackHRef;
		private string m_language;

        public FeedbackCentralModel()
        {
            m_Recipients = new Dictionary<string, int>();
        }

        public Dictionary<string, int> Recipients
        {
            get
            {
                return m_Recipients;
            }
            set
            {
                m_Recipients = value;
            }
        }

        public string Title
        {
            get
            {
                return m_Title;
            }
            set
            {
                m_Title = value;
            }
        }

		public string FeedbackTypeTitle
		{
			get { return m_feedbackTypeTitle; }
			set { m_feedbackTypeTitle = value; }
		}

		public string FeedbackTypeId
		{
			get { return m_feedbackTypeId; }
			set { m_feedbackTypeId = value; }
		}

		public string FeedbackHRef
		{
			get { return m_feedbackHRef; }
			set { m_feedbackHRef = value; }
		}

		public string Language
		{
			get { return m_language; }
			set { m_language = value; }
		}

        public string Description
        {
            get
            {
                return m_Description;
            }
            set
            {
                m_Description = value;
            }
        }

        public bool isForSelf
        {
            get
            {
                return m_IsForSelf;
            }
            set
            {
                m_IsForSelf = value;
            }
        }

        public bool CanManagerViewFeedback
        {
            get
            {
                return m_CanManagerViewFeedback;
            }
            set
            {
                m_CanManagerViewFeedback = value;
            }
        }

        public FeedbackTypeModel FeedbackTypeModel
        {
            get
            {
                return m_feedbackTypeModel;
            }
            set
            {
                m_feedbackTypeModel = value;
            }
        }

        /// <summary>
        /// Builds the class name, an '=' underline, then one "label: value" line per field;
        /// Description, FeedbackHRef and FeedbackTypeModel are left out, and recipients appear only
        /// as their count.
        /// </summary>
        public override String ToString()
        {

            StringBuilder retBuilder = new StringBuilder();
            retBuilder.AppendLine(this.GetType().Name);
            // PadRight on an empty string yields exactly the requested count of '=':
            // "FeedbackCentralModel" is 20 characters, so the underline is 25.
            retBuilder.AppendLine(string.Empty.PadRight(GetType().Name.Length + 5, '='));
            retBuilder.AppendFormat("{0}: {1}{2}", "title", this.Title, Environment.NewLine);
            retBuilder.AppendFormat("{0}: {1}{2}", "isForSelf", this.isForSelf, Environment.NewLine);
            retBuilder.AppendFormat("{0}: {1}{2}", "canManagerViewFeedback", this.CanManagerViewFeedback, Environment.NewLine);
            retBuilder.AppendFormat("{0}: {1}{2}", "language", this.Language, Environment.NewLine);
			retBuilder.AppendFormat("{0}: {1}{2}", "feedbackTypeTitle", this.FeedbackTypeTitle, Environment.NewLine);
			retBuilder.AppendFormat("{0}: {1}{2}", "feedbackTypeId", this.FeedbackTypeId, Environment.NewLine);
			retBuilder.AppendFormat("{0}: {1}{2}", "recipientCount", this.Recipients.Count, Environment.NewLine);


            return retBuilder.ToString();
        }




    }
}
