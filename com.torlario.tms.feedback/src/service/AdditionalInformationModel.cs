/*
 * Pairs a text with a recipient display mode; ToString returns just the text. Equals and
 * GetHashCode defer to object, so equality is by reference: two instances with the same text and
 * mode are unequal.
 */
using System;
using com.torlario.tms.feedback.model;

namespace com.torlario.tms.feedback.service
{
    public class AdditionalInformationModel
    {
        public String Text;

        /// <summary>
        /// The constructor always overwrites this default.
        /// </summary>
        public FeedbackCentralRecipientModelBase.DisplayByType displayByType = FeedbackCentralRecipientModelBase.DisplayByType.None;

        public AdditionalInformationModel(String text,FeedbackCentralRecipientModelBase.DisplayByType displayByType)
        {
            Text = text;
            this.displayByType = displayByType;
        }


        public override string ToString()
        {
            return Text;
        }     
       
        public override bool Equals(Object obj)
        {
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
