/*
 * JSON wrapper mapping the "users" array to OAuth recipients; without that key users stays null,
 * since the constructor creates no list.
 */
using com.torlario.tms.feedback.model;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace com.torlario.tms.feedback.service
{
    public class FeedbackCentralRecipientResponseModel
    {
        public FeedbackCentralRecipientResponseModel()
        {
        }

        [JsonProperty(PropertyName = "users")]
        public List<FeedbackCentralRecipientModelOAuth> users { get; set; }
 
    }
}
