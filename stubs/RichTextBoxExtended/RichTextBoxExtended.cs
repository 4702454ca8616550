// Stand-in for the RichTextBoxExtended editor control (outside code, not on NuGet): a rich text
// box under a tool bar whose Bold, Italic, Underline and Bullets buttons format the selection,
// with the members the New Feedback form sets.
using System.Drawing;
using System.Windows.Forms;

namespace RichTextBoxExtended
{
    public enum StampActions
    {
        EditedBy
    }

    public class RichTextBoxExtended : UserControl
    {
        private readonly ToolStripButton bold;
        private readonly ToolStripButton italic;
        private readonly ToolStripButton underline;
        private readonly ToolStripButton bullets;
        private bool showToolBarText;

        public RichTextBoxExtended()
        {
            Toolbar = new ToolStrip();
            RichTextBox = new RichTextBox();
            bold = AddButton("B", "Bold", () => Toggle(FontStyle.Bold));
            italic = AddButton("I", "Italic", () => Toggle(FontStyle.Italic));
            underline = AddButton("U", "Underline", () => Toggle(FontStyle.Underline));
            bullets = AddButton("\u2022", "Bullets", () => RichTextBox.SelectionBullet = !RichTextBox.SelectionBullet);
            bold.Font = new Font(bold.Font, FontStyle.Bold);
            italic.Font = new Font(italic.Font, FontStyle.Italic);
            underline.Font = new Font(underline.Font, FontStyle.Underline);
            Controls.Add(RichTextBox);
            Controls.Add(Toolbar);
        }

        public RichTextBox RichTextBox { get; }

        public ToolStrip Toolbar { get; }

        public bool ShowBold { get => bold.Visible; set => bold.Visible = value; }

        public bool ShowItalic { get => italic.Visible; set => italic.Visible = value; }

        public bool ShowUnderline { get => underline.Visible; set => underline.Visible = value; }

        public bool ShowBullets { get => bullets.Visible; set => bullets.Visible = value; }

        /// <summary>
        /// Buttons show their names instead of their short marks.
        /// </summary>
        public bool ShowToolBarText
        {
            get => showToolBarText;
            set
            {
                showToolBarText = value;
                foreach (ToolStripButton button in Toolbar.Items)
                {
                    button.Text = value ? button.ToolTipText : (string)button.Tag;
                }
            }
        }

        public StampActions StampAction { get; set; }

        public Color StampColor { get; set; }

        public bool DetectURLs { get => RichTextBox.DetectUrls; set => RichTextBox.DetectUrls = value; }

        public bool AutoWordSelection { get => RichTextBox.AutoWordSelection; set => RichTextBox.AutoWordSelection = value; }

        public bool ReadOnly { get => RichTextBox.ReadOnly; set => RichTextBox.ReadOnly = value; }

        public bool AcceptsTab { get => RichTextBox.AcceptsTab; set => RichTextBox.AcceptsTab = value; }

        private ToolStripButton AddButton(string mark, string name, System.Action action)
        {
            ToolStripButton button = new ToolStripButton(mark) { Name = "btn" + name, Tag = mark, ToolTipText = name };
            button.Click += (s, e) => action();
            Toolbar.Items.Add(button);
            return button;
        }

        private void Toggle(FontStyle style)
        {
            Font font = RichTextBox.SelectionFont ?? RichTextBox.Font;
            RichTextBox.SelectionFont = new Font(font, font.Style ^ style);
        }
    }
}
