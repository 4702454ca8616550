/*
 * Paging counts read from the "page" object of a REST recipient response; any key missing from the
 * JSON leaves its int at 0.
 */
using Newtonsoft.Json;
using com.torlario.tms.common;

namespace com.torlario.tms.feedback.service
{
	public class FeedbackCentralRecipientsPage
	{

		public FeedbackCentralRecipientsPage()
		{
		}

		[JsonProperty(PropertyName = "size")]
		public int size { get;set;}

		[JsonProperty(PropertyName = "totalElements")]
		public int totalElements { get; set; }
		

		[JsonProperty(PropertyName = "totalPages")]
		public int totalPages { get; set; }

		[JsonProperty(PropertyName = "number")]
		public int number { get; set; }
	}
}
