/*
 * BackgroundWorker subclass whose only addition is a public inputText string field, initialized
 * empty.
 */
using System.ComponentModel;
using System.Timers;
using System.Windows.Forms;

namespace com.torlario.tms.feedback.view
{
    class FrmAddFeedbackBackgroundWorker : BackgroundWorker
    {
        public string inputText = "";

        public FrmAddFeedbackBackgroundWorker()
        {

        }
    }
}
