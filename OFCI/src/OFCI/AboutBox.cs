using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using com.torlario.tms.common;

namespace OFCI
{
    /// <summary>
    /// The add-in's name, version, organisation and website.
    /// </summary>
    public class AboutBox : Form
    {
        public AboutBox()
        {
            // The menu caption's "&" access-key markers are dropped here so they do not appear in
            // the title bar.
            Text = Properties.Resources.ResourceManager.GetString("feedbackTypeMenuItemAbout", Common.GetCulture()).Replace("&", "");
            ClientSize = new Size(380, 190);
            MaximizeBox = false;
            MinimizeBox = false;
            PictureBox logo = new PictureBox { Image = Properties.Resources.branded_64px_ofbi, Bounds = new Rectangle(12, 12, 64, 64) };
            Controls.Add(logo);
            string[] lines =
            {
                Properties.Resources.ResourceManager.GetString("applicationName", Common.GetCulture()),
                "Version " + Assembly.GetExecutingAssembly().GetName().Version,
                Properties.Resources.ResourceManager.GetString("applicationOrganization", Common.GetCulture()),
                Properties.Resources.ResourceManager.GetString("applicationWebsite", Common.GetCulture())
            };
            for (int i = 0; i < lines.Length; i++)
            {
                // Rows start at y = 12 and step by 28: 12, 40, 68, 96. Each row is 24 high, so the
                // last ends at 120, above the OK button at 152.
                Controls.Add(new Label { Name = "lblLine" + i, Text = lines[i], Bounds = new Rectangle(88, 12 + i * 28, 280, 24) });
            }
            Button ok = new Button { Name = "btnOk", Text = "OK", DialogResult = DialogResult.OK, Bounds = new Rectangle(288, 152, 80, 26) };
            Controls.Add(ok);
            // The one button serves as both accept and cancel, so Enter and Esc both close the box
            // with OK.
            AcceptButton = ok;
            CancelButton = ok;
        }
    }
}
