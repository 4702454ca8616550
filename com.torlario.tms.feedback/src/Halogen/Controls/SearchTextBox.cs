using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Halogen.Controls
{
    /// <summary>
    /// A search box: shows its inactive text while it is empty and unfocused, offers suggestions
    /// from its custom source, in a list under it, once the minimum number of characters is typed,
    /// and shows a busy mark while a search runs. Choosing a suggestion puts it in the box.
    /// </summary>
    public class SearchTextBox : TextBox
    {
        private readonly int minimumCharacters;
        private readonly Label inactiveLabel = new Label();
        private readonly Label busyMark = new Label();
        private readonly PictureBox icon = new PictureBox();
        private readonly ListBox suggestions = new ListBox();

        public SearchTextBox(int minimumCharacters)
        {
            this.minimumCharacters = minimumCharacters;
            inactiveLabel.AutoSize = false;
            inactiveLabel.Dock = DockStyle.Fill;
            inactiveLabel.BackColor = Color.Transparent;
            // The label covers the text area, so clicks on it must hand focus to the box.
            inactiveLabel.Click += (s, e) => Focus();
            busyMark.Text = "\u2026";
            busyMark.Dock = DockStyle.Right;
            busyMark.Width = 18;
            busyMark.Visible = false;
            icon.Dock = DockStyle.Right;
            icon.Width = 18;
            icon.Image = SearchIcon();
            suggestions.Name = "suggestions";
            suggestions.Visible = false;
            suggestions.Click += (s, e) =>
            {
                if (suggestions.SelectedItem != null)
                {
                    string chosen = (string)suggestions.SelectedItem;
                    suggestions.Visible = false;
                    Text = chosen;
                    SelectionStart = TextLength;
                    // Clicking the list took focus; returning it also hides the inactive text.
                    Focus();
                }
            };
            // Docking runs from the last added control. The icon takes the right edge, the busy
            // mark sits left of it, and the label fills the rest.
            Controls.Add(inactiveLabel);
            Controls.Add(busyMark);
            Controls.Add(icon);
        }

        public string InactiveText
        {
            get { return inactiveLabel.Text; }
            set { inactiveLabel.Text = value; }
        }

        public Font InactiveFont
        {
            get { return inactiveLabel.Font; }
            set { inactiveLabel.Font = value; }
        }

        public Color InactiveForeColor
        {
            get { return inactiveLabel.ForeColor; }
            set { inactiveLabel.ForeColor = value; }
        }

        public bool ShowIcon
        {
            get { return icon.Visible; }
            set { icon.Visible = value; }
        }

        /// <summary>
        /// Turns the suggestions from the custom source on or off; they stay off while fewer than
        /// the minimum characters are typed.
        /// </summary>
        public bool AutoSuggection
        {
            get { return AutoCompleteMode != AutoCompleteMode.None; }
            set
            {
                AutoCompleteSource = AutoCompleteSource.CustomSource;
                // Length is checked only here, not while typing. With a minimum of 3 and "ab"
                // typed, the mode stays None until this is set again.
                AutoCompleteMode = value && TextLength >= minimumCharacters ? AutoCompleteMode.Suggest : AutoCompleteMode.None;
                ShowSuggestions(AutoCompleteMode != AutoCompleteMode.None && Focused);
            }
        }

        /// <summary>
        /// Shows the busy mark; it may be set from a worker thread.
        /// </summary>
        public bool ProgressIndicator
        {
            get { return busyMark.Visible; }
            set
            {
                // BeginInvoke returns at once, so the getter may still show the old state briefly.
                if (InvokeRequired)
                {
                    BeginInvoke((MethodInvoker)(() => ProgressIndicator = value));
                    return;
                }
                busyMark.Visible = value;
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            // Runs before base raises TextChanged, so subscribers find the label already matched
            // to the text.
            ShowInactiveText();
            base.OnTextChanged(e);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            ShowInactiveText();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            ShowInactiveText();
        }

        private void ShowInactiveText()
        {
            inactiveLabel.Visible = TextLength == 0 && !Focused;
        }

        private void ShowSuggestions(bool show)
        {
            Form form = FindForm();
            if (!show || form == null || AutoCompleteCustomSource.Count == 0)
            {
                suggestions.Visible = false;
                return;
            }
            // The list goes on the form, not in the box, because a child would be clipped to the
            // box's height.
            form.Controls.Add(suggestions);
            suggestions.Items.Clear();
            // Every item of the source is listed, not only those matching the typed text.
            suggestions.Items.AddRange(AutoCompleteCustomSource.Cast<string>().ToArray());
            Point below = form.PointToClient(PointToScreen(new Point(0, Height)));
            // The height is at most 8 rows plus 6 px. With ItemHeight 13, 20 items give 110 px and
            // 3 items give 45 px.
            suggestions.SetBounds(below.X, below.Y, Width, Math.Min(8, suggestions.Items.Count) * suggestions.ItemHeight + 6);
            suggestions.Visible = true;
            suggestions.BringToFront();
        }

        private static Image SearchIcon()
        {
            Bitmap bitmap = new Bitmap(16, 16);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            using (Pen pen = new Pen(Color.Gray, 2))
            {
                graphics.DrawEllipse(pen, 2, 2, 8, 8);
                graphics.DrawLine(pen, 9, 9, 14, 14);
            }
            return bitmap;
        }
    }
}
