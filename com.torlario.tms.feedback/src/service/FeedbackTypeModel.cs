/*
 * JSON model of a feedback type: sharing flags, descriptive text and image data, its id, its href,
 * and a recipients URL. Opt-in serialization means only members marked with JsonProperty are read
 * or written, which here is all of them. ToString gives a bracketed key=value summary.
 */
using com.torlario.tms.feedback.model;
using Newtonsoft.Json;
using System;

namespace com.torlario.tms.feedback.service
{
    [JsonObject(MemberSerialization.OptIn)]
    public class FeedbackTypeModel
    { 

        public FeedbackTypeModel()
        {
        }

        [JsonProperty(PropertyName = "sendToSelfOnly")]
        public bool sendToSelfOnly { get; set; }

        [JsonProperty(PropertyName = "shareWithEmployeeOptionEnabled")]
        public bool shareWithEmployeeOptionEnabled { get; set; }

        [JsonProperty(PropertyName = "shareWithManagerOptionEnabled")]
        public bool shareWithManagerOptionEnabled { get; set; }

        [JsonProperty(PropertyName = "shareAlways")]
        public bool shareAlways { get; set; }

        [JsonProperty(PropertyName = "createdDate")]
        public String createdDate { get; set; }

        [JsonProperty(PropertyName = "description")]
        public String description { get; set; }

        [JsonProperty(PropertyName = "imageVersion")]
        public String imageVersion { get; set; }

        [JsonProperty(PropertyName = "image")]
        public String image { get; set; }

        [JsonProperty(PropertyName = "feedbackTypeId")]
        public String feedbackTypeId { get; set; }

        [JsonProperty(PropertyName = "href")]
        public String href { get; set; }

        [JsonProperty(PropertyName = "text")]
        public string text { get; set; }

		/// <summary>
		/// The JSON key "feedbackTypeRecipients" is bound to validRecipientUrl, so code and payload
		/// use different names for this value.
		/// </summary>
		[JsonProperty(PropertyName = "feedbackTypeRecipients")]
		public string validRecipientUrl { get; set; }

        /// <summary>
        /// Leaves out shareAlways, image, href and validRecipientUrl; bools print as True or False
        /// and null strings as empty brackets, e.g. "text=[]".
        /// </summary>
        public override String ToString()
        {
            return "shareWithEmployeeOptionEnabled=["+ shareWithEmployeeOptionEnabled+ "] "
            +"shareWithManagerOptionEnabled=["+shareWithManagerOptionEnabled+"] "
            +"sendToSelfOnly=[" + sendToSelfOnly + "] "
            +"createdDate=[" + createdDate+"] "
            +"description=[" + description + "] "
            +"imageVersion=[" + imageVersion + "] "
            +"feedbackTypeId=[" + feedbackTypeId+"] "
            +"text=[" + text+"]";
        }
    }
}
