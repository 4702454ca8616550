/*
 * JSON shape of the OAuth configuration response: the "feedBackTypes" array becomes
 * FeedbackTypeModel objects and "user" one OAuth recipient.
 */
using com.torlario.tms.feedback.model;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace com.torlario.tms.feedback.service
{
    public class FeedbackCentralConfigurationResponseModelOAuth
    {
        public FeedbackCentralConfigurationResponseModelOAuth()
        {
        }

        [JsonProperty(PropertyName = "feedBackTypes")]
        public List<FeedbackTypeModel> feedBackTypes { get; set; }

        [JsonProperty(PropertyName = "user")]
        public FeedbackCentralRecipientModelOAuth user { get; set; }
    }
}
