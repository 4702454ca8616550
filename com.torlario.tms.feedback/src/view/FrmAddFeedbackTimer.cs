using System.Timers;
using System.Windows.Forms;

namespace com.torlario.tms.feedback.view
{
    class FrmAddFeedbackTimer : System.Timers.Timer
    {
        static double typeAheadGraceTimerMs = 500; // don't process user input until user stops typing for 500ms

        public string inputText = "";

        /// <summary>
        /// Interval is 500 ms. Elapsed runs on a thread-pool thread unless SynchronizingObject is
        /// set.
        /// </summary>
        public FrmAddFeedbackTimer() : base(typeAheadGraceTimerMs)
        {
        }
    }
}
