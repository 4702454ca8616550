// Stand-in for Outlook's explorer window: the mails of the current folder, the add-in's ribbon
// button and its menu, a read window for an opened mail, and the command bars the add-in adds
// before Outlook 2010. Outlook itself is a host program that cannot run here.
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Microsoft.Office.Core;

namespace OutlookStandIn
{
    public class MainWindow : Form
    {
        private readonly Outlook outlook;
        private readonly ListView mails = new ListView();
        private readonly ToolStripPanel toolbars = new ToolStripPanel();

        public MainWindow(Outlook outlook, bool outlook2007)
        {
            this.outlook = outlook;
            Text = "Inbox - Outlook " + (outlook2007 ? "2007 " : "") + "(stand-in)";
            ClientSize = new Size(760, 460);
            mails.Dock = DockStyle.Fill;
            mails.View = View.Details;
            mails.FullRowSelect = true;
            mails.HideSelection = false;
            mails.Columns.Add("Subject", 700);
            foreach (StandInMailItem mail in outlook.Mails)
            {
                mails.Items.Add(new ListViewItem(mail.Subject) { Tag = mail });
            }
            mails.SelectedIndexChanged += (s, e) => outlook.Explorer.Select(mails.SelectedItems.Cast<ListViewItem>().Select(i => i.Tag).ToArray());
            mails.DoubleClick += (s, e) => OpenMail();
            toolbars.Dock = DockStyle.Top;
            Controls.Add(mails);
            Controls.Add(toolbars);
            if (!outlook2007)
            {
                Controls.Add(Ribbon("Microsoft.Outlook.Explorer", outlook.Explorer));
            }
            StandInCommandBars bars = (StandInCommandBars)outlook.Explorer.CommandBars;
            bars.ToList().ForEach(ShowBar);
            bars.BarAdded += ShowBar;
            outlook.Explorer.SelectionChange += () => toolbars.Controls.OfType<ToolStrip>().ToList().ForEach(t => Fill(t, (StandInCommandBar)t.Tag));
            FormClosed += (s, e) => outlook.Close();
        }

        /// <summary>
        /// The ribbon group of a window: the add-in's dynamic menu button, with its label, image
        /// and enabled state from its callbacks; pressing it shows the menu GetContent returns.
        /// </summary>
        private Control Ribbon(string ribbonId, object context)
        {
            // Only the first dynamicMenu in the ribbon XML is shown; Office draws every tab, group
            // and control the XML declares.
            XElement menu = XDocument.Parse(outlook.CustomUI(ribbonId)).Descendants().First(e => e.Name.LocalName == "dynamicMenu");
            XElement group = menu.Parent;
            string id = (string)menu.Attribute("id");
            RibbonControl control = new RibbonControl(id, null, context);
            Button button = new Button { Name = id, TextImageRelation = TextImageRelation.ImageAboveText, Size = new Size(110, 72), Location = new Point(4, 4) };
            // The group label is fetched once, so an Invalidate does not update it, whereas Office
            // calls the group's getLabel again.
            Label label = new Label { Text = (string)outlook.Callback((string)group.Attribute("getLabel"), control), TextAlign = ContentAlignment.MiddleCenter, Dock = DockStyle.Bottom, Height = 16 };
            Panel ribbon = new Panel { Dock = DockStyle.Top, Height = 100, BackColor = Color.FromArgb(245, 246, 247) };
            ribbon.Controls.Add(button);
            ribbon.Controls.Add(label);
            Action refresh = () =>
            {
                button.Text = (string)outlook.Callback((string)menu.Attribute("getLabel"), control);
                button.Image = (Image)outlook.Callback((string)menu.Attribute("getImage"), control);
                button.Enabled = (bool)outlook.Callback((string)menu.Attribute("getEnabled"), control);
                new ToolTip().SetToolTip(button, (string)outlook.Callback((string)menu.Attribute("getScreentip"), control));
            };
            refresh();
            outlook.RibbonUI.Invalidated += () => { if (!button.IsDisposed) refresh(); };
            button.Click += (s, e) =>
            {
                ContextMenuStrip strip = Menu((string)outlook.Callback((string)menu.Attribute("getContent"), control), context);
                strip.Show(button, new Point(0, button.Height));
            };
            return ribbon;
        }

        /// <summary>
        /// The dynamic menu's XML as a menu; each item calls its onAction with its id and tag.
        /// </summary>
        private ContextMenuStrip Menu(string xml, object context)
        {
            ContextMenuStrip strip = new ContextMenuStrip();
            foreach (XElement item in XDocument.Parse(xml).Root.Elements())
            {
                if (item.Name.LocalName == "menuSeparator")
                {
                    strip.Items.Add(new ToolStripSeparator());
                    continue;
                }
                RibbonControl control = new RibbonControl((string)item.Attribute("id"), (string)item.Attribute("tag"), context);
                // Menu items use their static label and enabled attributes only; Office also calls
                // getLabel and getEnabled on the items of a dynamic menu.
                ToolStripMenuItem menuItem = new ToolStripMenuItem((string)item.Attribute("label")) { Enabled = (string)item.Attribute("enabled") != "false" };
                if (item.Attribute("getImage") != null)
                {
                    menuItem.Image = (Image)outlook.Callback((string)item.Attribute("getImage"), control);
                }
                menuItem.Click += (s, e) => outlook.Callback((string)item.Attribute("onAction"), control);
                strip.Items.Add(menuItem);
            }
            return strip;
        }

        /// <summary>
        /// Opens the selected mail in a read window, with the Read ribbon.
        /// </summary>
        private void OpenMail()
        {
            if (mails.SelectedItems.Count != 1)
            {
                return;
            }
            StandInMailItem mail = (StandInMailItem)mails.SelectedItems[0].Tag;
            Form read = new Form { Text = mail.Subject + " - Message", ClientSize = new Size(600, 400) };
            RichTextBox body = new RichTextBox { Dock = DockStyle.Fill, ReadOnly = true, Rtf = mail.Rtf };
            read.Controls.Add(body);
            read.Controls.Add(Ribbon("Microsoft.Outlook.Mail.Read", new StandInInspector(mail)));
            read.Show(this);
        }

        /// <summary>
        /// A command bar the add-in added: a toolbar, or a popup shown where the add-in asks.
        /// </summary>
        private void ShowBar(StandInCommandBar bar)
        {
            if (bar.Position == MsoBarPosition.msoBarPopup)
            {
                bar.PopupShown += (shown, x, y) =>
                {
                    ContextMenuStrip strip = new ContextMenuStrip();
                    foreach (StandInButton button in shown.Buttons)
                    {
                        if (button.BeginGroup && strip.Items.Count > 0)
                        {
                            strip.Items.Add(new ToolStripSeparator());
                        }
                        ToolStripMenuItem item = new ToolStripMenuItem(button.Caption) { Enabled = button.Enabled, ToolTipText = button.TooltipText };
                        item.Click += (s, e) => button.Execute();
                        strip.Items.Add(item);
                    }
                    // The point is taken relative to the toolbar panel, while Office's ShowPopup
                    // takes screen coordinates.
                    strip.Show(toolbars, new Point(x, y));
                };
                return;
            }
            ToolStrip toolbar = new ToolStrip { Tag = bar, Text = bar.Name, Visible = bar.Visible };
            Fill(toolbar, bar);
            // Only the buttons follow later changes: setting bar.Visible or deleting the bar
            // leaves the toolbar as it was, while Office shows, hides or removes it.
            bar.Changed += b => Fill(toolbar, b);
            toolbars.Join(toolbar, bar.Left, bar.Top);
            toolbar.LocationChanged += (s, e) =>
            {
                bar.Left = toolbar.Left;
                bar.Top = toolbar.Top;
                bar.RowIndex = Array.FindIndex(toolbars.Rows, r => r.Controls.Contains(toolbar));
            };
        }

        private static void Fill(ToolStrip toolbar, StandInCommandBar bar)
        {
            toolbar.Items.Clear();
            foreach (StandInButton button in bar.Buttons)
            {
                // Buttons show their caption only; FaceId and Style are not drawn as Office would
                // draw them.
                ToolStripButton item = new ToolStripButton(button.Caption) { Enabled = button.Enabled, ToolTipText = button.TooltipText };
                item.Click += (s, e) => button.Execute();
                toolbar.Items.Add(item);
            }
        }
    }
}
