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
            // GrowAndShrink lets the chip shrink back when ShowImage hides the remove mark.
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            // Without this the mark could wrap under the text.
            WrapContents = false;
            Margin = new Padding(2);
            text.AutoSize = true;
            text.Margin = new Padding(3, 5, 0, 3);
            removeMark.Name = "removeMark";
            removeMark.Image = RemoveImage();
            removeMark.FlatStyle = FlatStyle.Flat;
            removeMark.FlatAppearance.BorderSize = 0;
            removeMark.Size = new System.Drawing.Size(20, 20);
            removeMark.Margin = new Padding(0, 2, 2, 2);
            // The chip, not the button, is passed as sender, so a handler can remove the chip it
            // gets.
            removeMark.Click += (s, e) => ItemLabelClick?.Invoke(this, e);
            Controls.Add(text);
            Controls.Add(removeMark);
        }

        public override string Text
        {
            get { return text.Text; }
            // Routed to the inner label, since the panel does not draw its own Text.
            set { text.Text = value; }
        }

        public bool ShowImage
        {
            get { return removeMark.Visible; }
            set { removeMark.Visible = value; }
        }

        private static System.Drawing.Image RemoveImage()
        {
            // A new Bitmap starts transparent; the two 2 px lines form a cross inside 10 x 10.
            System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(10, 10);
            using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
            using (System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.DimGray, 2))
            {
                graphics.DrawLine(pen, 1, 1, 8, 8);
                graphics.DrawLine(pen, 8, 1, 1, 8);
            }
            return bitmap;
        }
    }
}
