/*
 * Paged REST recipient response: the "content" array maps to users and "page" to paging counts;
 * either stays null when its key is absent.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using com.torlario.tms.feedback.model;
namespace com.torlario.tms.feedback.service
{
	public class FeedbackCentralRecipientResponseModelRest
	{
		public FeedbackCentralRecipientResponseModelRest()
		{
		}

		[JsonProperty(PropertyName = "content")]
		public List<FeedbackCentralRecipientModelRest> users { get; set; }

		[JsonProperty(PropertyName = "page")]
		public FeedbackCentralRecipientsPage page { get; set; }
	}
}
