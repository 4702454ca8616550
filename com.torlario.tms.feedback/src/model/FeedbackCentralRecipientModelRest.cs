/*
 * Recipient read from a paged REST response, with id as its identifier. ToString chooses a
 * localized format string by middle-name presence and display mode, then fills it with the name
 * parts and department. Equality and hashing mirror the OAuth model but use id.
 */
using Newtonsoft.Json;
using System;
using System.Text;

namespace com.torlario.tms.feedback.model
{
	public class FeedbackCentralRecipientModelRest : FeedbackCentralRecipientModelBase
	{

		public FeedbackCentralRecipientModelRest()
			: base()
		{
		}

		public override string GetId()
		{
			return this.id;
		}

		public override string GetHRef()
		{
			return this.href;
		}


		[JsonProperty(PropertyName = "department")]
		public string department { get; set; }


		[JsonProperty(PropertyName = "email")]
		public string email { get; set; }


		[JsonProperty(PropertyName = "firstName")]
		public string firstName { get; set; }

		[JsonProperty(PropertyName = "lastName")]
		public string lastName { get; set; }

		[JsonProperty(PropertyName = "middleName")]
		public string middleName { get; set; }


		[JsonProperty(PropertyName = "id")]
		public string id { get; set; }


		[JsonProperty(PropertyName = "href")]
		public string href { get; set; }


		public override String ToString()
		{
			// This value is always replaced by one of the branches below.
			String format = getLocalizedString("RecipientFormat_Short");
			// The WithDept formats are used only in Department mode with a non-empty department;
			// Email mode gets the plain Short or Long format, so no email is shown.
			if (displayByType == DisplayByType.Department && !String.IsNullOrEmpty(department))
			{
				if (!String.IsNullOrEmpty(middleName))
				{
					format = getLocalizedString("RecipientFormat_LongWithDept");
				}
				else
				{
					format = getLocalizedString("RecipientFormat_ShortWithDept");
				}
			}
			else
			{
				if (!String.IsNullOrEmpty(middleName))
				{
					format = getLocalizedString("RecipientFormat_Long");
				}
				else
				{
					format = getLocalizedString("RecipientFormat_Short");
				}
			}


			// Arguments are fixed as {0} first, {1} middle, {2} last, {3} department; which of
			// them appear depends on the chosen resource string.
			return String.Format(format, firstName, middleName, lastName, department);
		}

		public override bool Equals(Object obj)
		{
			if (obj == null)
			{
				return false;
			}
			FeedbackCentralRecipientModelBase compareObj = obj as FeedbackCentralRecipientModelBase;
			if (compareObj == null)
			{
				return false;
			}

			// id must be non-null; the comparison is ordinary string equality against the other
			// recipient's GetId.
			return id.Equals(compareObj.GetId());
		}

		public override int GetHashCode()
		{
			int hash = 0;
			// Non-numeric ids hash to 0, as TryParse sets the out value to 0 on failure.
			Int32.TryParse(id, out hash);
			return hash;
		}

		/// <summary>
		/// Looks the key up for the culture from Common.GetCulture; if the lookup throws, the key
		/// itself is returned, so ToString would output literal text such as
		/// "RecipientFormat_Short".
		/// </summary>
		private String getLocalizedString(string keyName)
		{
			try
			{
				return com.torlario.tms.feedback.service.Properties.Resources.ResourceManager.GetString(keyName, com.torlario.tms.common.Common.GetCulture());
			}
			catch (Exception)
			{
				//it was not important.
			}
			return keyName;
		}

	}
}
