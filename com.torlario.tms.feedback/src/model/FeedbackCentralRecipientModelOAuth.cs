/*
 * Recipient read from JSON through the JsonProperty names, with userId as its id. ToString
 * composes a display name from the name parts and, depending on the inherited displayByType, a
 * bracketed department or email. Equality and hashing both rest on userId alone.
 */
using Newtonsoft.Json;
using System;

namespace com.torlario.tms.feedback.model
{
	public class FeedbackCentralRecipientModelOAuth : FeedbackCentralRecipientModelBase
	{
		public FeedbackCentralRecipientModelOAuth()
			: base()
		{
		}

		public override string GetId()
		{
			return this.userId;
		}

		public override string GetHRef()
		{
			return this.href;
		}

		[JsonProperty(PropertyName = "displayName")]
		public string displayName { get; set; }

		[JsonProperty(PropertyName = "department")]
		public string department { get; set; }


		[JsonProperty(PropertyName = "emailAddress")]
		public string emailAddress { get; set; }

		[JsonProperty(PropertyName = "firstName")]
		public string firstName { get; set; }

		[JsonProperty(PropertyName = "lastName")]
		public string lastName { get; set; }

		[JsonProperty(PropertyName = "middleInitial")]
		public string middleInitial { get; set; }

		[JsonProperty(PropertyName = "userId")]
		public string userId { get; set; }

		[JsonProperty(PropertyName = "href")]
		public string href { get; set; }

		public override String ToString()
		{
			string str = firstName;
			// The middle initial is added only when non-empty, so no double space appears between
			// first and last name.
			if (middleInitial != null && middleInitial.Length > 0)
			{
				str += " " + middleInitial;
			}
			str += " " + lastName;
			// Example: firstName "Ann", lastName "Lee", department "Sales" gives "Ann Lee [Sales]"
			// in Department mode, "Ann Lee" in None mode, and also "Ann Lee" in Email mode if
			// emailAddress is empty.
			if (displayByType == DisplayByType.Department)
			{
				if (!String.IsNullOrEmpty(department))
				{
					str += " " + "[" + department + "]";
				}
			}
			else if (displayByType == DisplayByType.Email)
			{
				if (!String.IsNullOrEmpty(emailAddress))
				{
					str += " " + "[" + emailAddress + "]";
				}

			}
			return str;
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
			// Compares userId with GetId of any recipient base, so a Rest recipient with the same
			// id string counts as equal; userId must be non-null here.
			return userId.Equals(compareObj.GetId());
		}

		public override int GetHashCode()
		{
			int hash = 0;
			// TryParse leaves hash at 0 for non-numeric ids, so such recipients share one bucket;
			// equal ids still give equal hashes, matching Equals.
			Int32.TryParse(userId, out hash);
			return hash;
		}

	}
}
