/*
 * Abstract base for recipient models: subclasses supply an id and an href, and displayByType picks
 * the extra detail their ToString appends.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using com.torlario.tms.common;

namespace com.torlario.tms.feedback.model
{
	public abstract class FeedbackCentralRecipientModelBase
	{
		public enum DisplayByType
		{
			Department,
			Email,
			None
		}

		/// <summary>
		/// Nothing here sets it, so it starts as Department, the enum's first (zero) member.
		/// </summary>
		public DisplayByType displayByType;

		public abstract string GetId();
		public abstract string GetHRef();

		public FeedbackCentralRecipientModelBase()
		{
		}
	}
}
