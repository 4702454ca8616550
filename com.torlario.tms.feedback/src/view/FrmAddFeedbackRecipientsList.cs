using System;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace com.torlario.tms.feedback.view {
    public class FrmAddFeedbackRecipientsList {

        // characters that will be filtered out of names
        static string[] namesFilter = { @"\", @"""", @"&", @"<", @">" };

        public static int recipientsListMax = 30;
        public static int recipientsListPageSize = 30;
        public static int recipientsFilterMinChars = 1;

        // used to remove problematic characters that can
        // make the system unstable
        public static string filterName(string inString) {

            // A null input throws at Replace, and an empty input returns empty. Example: "A<b>&c"
            // becomes "Abc".
            string returnString = inString;

            foreach (string s in namesFilter) {
                returnString = returnString.Replace(s, "");
            }

            return returnString;
        }
    }
}
