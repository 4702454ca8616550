using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Tests.Support
{
    /// <summary>
    /// Acts on a window as a user would once it is open: a timer on the test's thread, which
    /// keeps ticking inside a modal dialog's message loop.
    /// </summary>
    public static class Ui
    {
        public static void When<T>(Action<T> act, Func<T, bool> match = null, bool every = false) where T : Form
        {
            T form = null;
            When(() => (form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && (match == null || match(f)))) != null, () => act(form), every);
        }

        /// <summary>
        /// Runs act on the test's thread once ready says so, or every time with every.
        /// </summary>
        public static void When(Func<bool> ready, Action act, bool every = false)
        {
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                if (ready())
                {
                    if (!every)
                    {
                        timer.Dispose();
                    }
                    act();
                }
            };
            timer.Start();
        }

        /// <summary>
        /// Closes the next message box, or every one with every, with the button of the given
        /// text, and hands on the message it showed.
        /// </summary>
        public static void Answer(string button, Action<string> shown = null, bool every = false)
        {
            When<Form>(box =>
            {
                shown?.Invoke((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                box.Controls.OfType<Button>().First(b => b.Text == button).PerformClick();
            }, f => f.GetType().Name == "MessageBoxForm", every);
        }

        /// <summary>
        /// Lets the test's thread handle its messages until done says so.
        /// </summary>
        public static void Pump(Func<bool> done)
        {
            DateTime until = DateTime.Now.AddSeconds(30);
            while (!done())
            {
                if (DateTime.Now > until)
                {
                    throw new TimeoutException();
                }
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).First();
        }

        public static IEnumerable<Control> All(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }
    }
}
