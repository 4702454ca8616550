/*
 * Drives the add-feedback form end to end. Each test signs in and schedules its UI steps with
 * Ui.When, then calls showAddFeedbackDialog. The scheduled steps run on timer ticks while the
 * dialog is open, and the assertions run once it has closed. The dialog closes either because Send
 * closed it or because the steps call form.Close. The steps must be scheduled before the call,
 * because nothing after the call runs until the dialog is gone. Results come from the last JSON
 * line the test server appended to its feedback file.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using com.torlario.tms.feedback.model;
using com.torlario.tms.feedback.service;
using com.torlario.tms.feedback.view;
using Halogen.Controls;
using Newtonsoft.Json.Linq;
using Tests.Support;
using Xunit;

namespace Tests
{
    public class FeedbackFormTests
    {
        /// <summary>
        /// RTF description with one bold word. The send test expects that word to arrive as HTML in
        /// a strong element.
        /// </summary>
        private const string Rtf = @"{\rtf1\ansi{\fonttbl\f0 Arial;}\f0 Thanks for the \b great\b0  demo.\par}";

        /// <summary>
        /// Builds a model whose type href and recipient URL point at the test server. selfOnly,
        /// shareAlways and managerOption set the type's sendToSelfOnly, shareAlways and
        /// shareWithManagerOptionEnabled flags. The title holds a non-ASCII letter, so its encoding
        /// is checked on the way out.
        /// </summary>
        private static FeedbackCentralModel Model(string typeId, bool selfOnly, bool shareAlways, bool managerOption)
        {
            FeedbackTypeModel type = new FeedbackTypeModel
            {
                feedbackTypeId = typeId, text = "Type " + typeId, href = Server.Url + "/ui-api/feedback-types/" + typeId,
                validRecipientUrl = Server.Url + "/ui-api/feedback-types/" + typeId + "/recipients",
                sendToSelfOnly = selfOnly, shareAlways = shareAlways, shareWithManagerOptionEnabled = managerOption
            };
            return new FeedbackCentralModel
            {
                FeedbackTypeModel = type, FeedbackTypeId = typeId, FeedbackHRef = type.href, FeedbackTypeTitle = type.text,
                Title = "Démo on Friday", Description = Rtf
            };
        }

        /// <summary>
        /// The author, employee 1. The self-only test expects this href as the only recipient.
        /// </summary>
        private static FeedbackCentralRecipientModelOAuth Me()
        {
            return new FeedbackCentralRecipientModelOAuth { userId = "1", firstName = "Alex", lastName = "Morgan", href = Server.Url + "/ui-api/employees/1" };
        }

        internal static void KeyDown(Control control, Keys key)
        {
            // OnKeyDown is protected, so it is invoked through reflection. This raises the
            // control's KeyDown handling as a key press would, without focus or a real keystroke.
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { new KeyEventArgs(key) });
        }

        /// <summary>
        /// Types text in the recipient search, waits for the suggestions, picks one and presses
        /// Enter, as a user would.
        /// </summary>
        internal static void PickRecipient(Form form, string typed, string suggestion, Action then)
        {
            TextBox search = Ui.Find<TextBox>(form, "userSearchBox");
            search.Text = typed;
            // Polls until the search has put the wanted suggestion into the autocomplete source.
            // It then sets the text to exactly that suggestion, presses Enter and runs then, all
            // inside the same timer tick.
            Ui.When(() => search.AutoCompleteCustomSource.Cast<string>().Contains(suggestion), () =>
            {
                search.Text = suggestion;
                KeyDown(search, Keys.Return);
                then();
            });
        }

        internal static JObject LastFeedback()
        {
            // Null when nothing was ever sent. Otherwise the file holds one JSON object per line,
            // and the newest one is parsed.
            return File.Exists(Server.FeedbackFile) ? JObject.Parse(File.ReadAllLines(Server.FeedbackFile).Last()) : null;
        }

        [Fact]
        public void SendPostsTheFeedbackAndClosesTheForm()
        {
            Session.SignIn();
            // Starts true, so the assertion below fails if the form never appears.
            bool sendEnabledWithoutRecipient = true;
            Ui.When<FrmAddFeedback>(form =>
            {
                sendEnabledWithoutRecipient = Ui.Find<Button>(form, "btnSend").Enabled;
                // Type 12 enables the manager-share option. Checking it is why the sent feedback
                // must have shared set to true.
                Ui.Find<CheckBox>(form, "chkAllowManagementView").Checked = true;
                // The text "fi" is expected to suggest this person, whose href is employees/2.
                PickRecipient(form, "fi", "Dana J Fisher -- Sales", () => Ui.Find<Button>(form, "btnSend").PerformClick());
            });

            new FeedbackCentralService(new System.Collections.Generic.Dictionary<string, string>()).showAddFeedbackDialog(Model("12", false, false, true), Me());

            Assert.False(sendEnabledWithoutRecipient);
            JObject sent = LastFeedback();
            Assert.Equal("Démo on Friday", (string)sent["title"]);
            Assert.Contains("<strong>great</strong>", (string)sent["description"]);
            Assert.Equal(Server.Url + "/ui-api/feedback-types/12", (string)sent["feedbackType"]["href"]);
            Assert.Equal(Server.Url + "/ui-api/employees/1", (string)sent["author"]["href"]);
            // Exactly one recipient, the picked person; the author is not added.
            Assert.Equal(new[] { Server.Url + "/ui-api/employees/2" }, sent["recipients"].Select(r => (string)r["href"]));
            Assert.True((bool)sent["shared"]);
            // Sending must close the form by itself, since no close is scheduled in this test.
            Assert.Empty(Application.OpenForms.OfType<FrmAddFeedback>());
        }

        [Fact]
        public void SendNeedsATitleAndARecipient()
        {
            Session.SignIn();
            // Counts the lines before the test, so the final check proves that nothing was sent.
            int sentBefore = File.Exists(Server.FeedbackFile) ? File.ReadAllLines(Server.FeedbackFile).Length : 0;
            // Send button state after picking a recipient, after setting a blank title, and after
            // removing the recipient again.
            bool[] enabled = new bool[3];
            bool placeholderBack = false;
            Ui.When<FrmAddFeedback>(form =>
            {
                Button send = Ui.Find<Button>(form, "btnSend");
                PickRecipient(form, "fi", "Sam Fischer -- Support", () =>
                {
                    enabled[0] = send.Enabled;
                    // A title of only spaces must count as empty.
                    Ui.Find<TextBox>(form, "txtTitle").Text = "  ";
                    enabled[1] = send.Enabled;
                    Ui.Find<TextBox>(form, "txtTitle").Text = "Thanks";
                    // Removes the only recipient through the removeMark button of the ItemLabel
                    // named "3". With no recipient left, the placeholder label must come back.
                    Ui.Find<Button>(Ui.Find<ItemLabel>(form, "3"), "removeMark").PerformClick();
                    enabled[2] = send.Enabled;
                    placeholderBack = form.Controls.Find("NoRecipientLabel", true).Length == 1;
                    // Send is disabled here, so PerformClick does nothing and the form has to be
                    // closed explicitly.
                    send.PerformClick();
                    form.Close();
                });
            });

            new FeedbackCentralService(new System.Collections.Generic.Dictionary<string, string>()).showAddFeedbackDialog(Model("11", false, true, false), Me());

            Assert.Equal(new[] { true, false, false }, enabled);
            Assert.True(placeholderBack);
            Assert.Equal(sentBefore, File.Exists(Server.FeedbackFile) ? File.ReadAllLines(Server.FeedbackFile).Length : 0);
        }

        [Fact]
        public void SelfOnlyTypeIsSentToTheCurrentUser()
        {
            Session.SignIn();
            // Both start at values that fail the assertions if the form never appears.
            bool searchShown = true;
            int rowsLost = -1;
            Ui.When<FrmAddFeedback>(form =>
            {
                // A self-only type must not show the recipient search panel.
                searchShown = form.Controls.Find("tblUserSearchPanel", true).Length > 0;
                TableLayoutPanel layout = Ui.Find<TableLayoutPanel>(form, "tblLayoutPanel");
                int rows = layout.RowStyles.Count;
                // Clear asks for confirmation, so the Yes click is scheduled before the button
                // opens that message box.
                Ui.Answer("Yes");
                Ui.Find<Button>(form, "btnClear").PerformClick();
                // Clearing must not remove any rows from the layout.
                rowsLost = rows - layout.RowStyles.Count;
                Ui.Find<TextBox>(form, "txtTitle").Text = "Cleared";
                Ui.Find<Button>(form, "btnSend").PerformClick();
            });

            new FeedbackCentralService(new System.Collections.Generic.Dictionary<string, string>()).showAddFeedbackDialog(Model("10", true, false, false), Me());

            Assert.False(searchShown);
            Assert.Equal(0, rowsLost);
            JObject sent = LastFeedback();
            Assert.Equal("Cleared", (string)sent["title"]);
            // Sent only to the author, because type 10 is self-only.
            Assert.Equal(new[] { Server.Url + "/ui-api/employees/1" }, sent["recipients"].Select(r => (string)r["href"]));
            Assert.False((bool)sent["shared"]);
        }

        [Fact]
        public void RecipientSearchStopsAtTheMaximumOrTheLastPage()
        {
            Session.SignIn();
            // The limits are static, so they are saved here and restored in finally. They are
            // shrunk to a maximum of 2 and a page size of 1, so the search has to page.
            int max = FrmAddFeedbackRecipientsList.recipientsListMax, pageSize = FrmAddFeedbackRecipientsList.recipientsListPageSize;
            FrmAddFeedbackRecipientsList.recipientsListMax = 2;
            FrmAddFeedbackRecipientsList.recipientsListPageSize = 1;
            int atMaximum = 0, atLastPage = 0;
            try
            {
                Ui.When<FrmAddFeedback>(form =>
                {
                    TextBox search = Ui.Find<TextBox>(form, "userSearchBox");
                    DateTime started = DateTime.Now;
                    search.Text = "fi";
                    // Waits a fixed time instead of a condition, because the point is that the
                    // count stops at 2, not merely that it reaches 2.
                    Ui.When(() => DateTime.Now - started > TimeSpan.FromSeconds(4), () =>
                    {
                        atMaximum = search.AutoCompleteCustomSource.Count;
                        // Raises the maximum so that only the end of the server's results can stop
                        // the second search.
                        FrmAddFeedbackRecipientsList.recipientsListMax = 30;
                        started = DateTime.Now;
                        search.Text = "f";
                        Ui.When(() => DateTime.Now - started > TimeSpan.FromSeconds(5), () =>
                        {
                            atLastPage = search.AutoCompleteCustomSource.Count;
                            form.Close();
                        });
                    });
                });

                new FeedbackCentralService(new System.Collections.Generic.Dictionary<string, string>()).showAddFeedbackDialog(Model("11", false, true, false), Me());
            }
            finally
            {
                FrmAddFeedbackRecipientsList.recipientsListMax = max;
                FrmAddFeedbackRecipientsList.recipientsListPageSize = pageSize;
            }

            Assert.Equal(2, atMaximum);
            // The test data is expected to hold five people matching "f", loaded one per page.
            Assert.Equal(5, atLastPage);
        }
    }
}
