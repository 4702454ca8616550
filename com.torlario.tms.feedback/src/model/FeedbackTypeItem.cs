/*
 * Name/value/description triple whose ToString returns only the name, so it shows by name wherever
 * it is rendered as text.
 */
using System;

namespace com.torlario.tms.feedback.model
{
    public class FeedbackTypeItem
    {
        public string name;
        public string value;
        public string description;

        public FeedbackTypeItem(string name, string value, string description)
        {
            this.name = name;
            this.value = value;
            this.description = description;
        }

        public override String ToString()
        {
            return name;
        }
    }
}
