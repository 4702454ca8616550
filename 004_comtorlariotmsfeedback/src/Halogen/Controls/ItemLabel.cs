using System;
using System.Windows.Forms;

namespace Halogen.Controls
{
    /// <summary>
    /// A chip for one chosen item: its text and, when ShowImage is set, a remove mark that raises
    /// ItemLabelClick with the chip as sender.
    /// </summary>
    public class ItemLabel : FlowLayoutPanel
    {
        public delegate void ItemClickedEventHandler(object sender, EventArgs e);

        public event ItemClickedEventHandler ItemLabelClick;

        private readonly Label text = new Label();
        private readonly Button removeMark = new Button();

        public ItemLabel()
        {
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            WrapContents = false;
            Margin = new Padding(2);
            text.AutoSize = true;
            text.Margin = new Padding(3, 5, 0, 3);
            removeMark.Name = "removeMark";
            removeMark.Text = "\u00D7";
            removeMark.FlatStyle = FlatStyle.Flat;
            removeMark.FlatAppearance.BorderSize = 0;
            removeMark.Size = new System.Drawing.Size(20, 20);
            removeMark.Margin = new Padding(0, 2, 2, 2);
            removeMark.Click += (s, e) => ItemLabelClick?.Invoke(this, e);
            Controls.Add(text);
            Controls.Add(removeMark);
        }

        public override string Text
        {
            get { return text.Text; }
            set { text.Text = value; }
        }

        public bool ShowImage
        {
            get { return removeMark.Visible; }
            set { removeMark.Visible = value; }
        }
    }
}
