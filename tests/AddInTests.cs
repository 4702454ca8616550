using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using com.torlario.tms.feedback.view;
using com.torlario.tms.security.plugin.oauth;
using Microsoft.Win32;
using OFCI;
using OutlookStandIn;
using Tests.Support;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The add-in loaded by the Outlook stand-in, each test in an application domain of its own.
    /// </summary>
    public class AddInTests
    {
        private const string Body = @"{\rtf1\ansi{\fonttbl\f0 Arial;}\f0 The release went out on time.\par}";

        private static void Run(Action<string[]> body)
        {
            _ = Server.Url + Server.LegacyUrl + Server.FeedbackFile;
            AddInDomain.Run(body);
        }

        private static StandInMailItem Mail()
        {
            return new StandInMailItem("Release 4.2", Body);
        }

        /// <summary>
        /// The items of a dynamic menu, as Office reads its XML.
        /// </summary>
        private static List<XElement> Menu(Outlook outlook, string menuId, object context)
        {
            string xml = (string)outlook.Callback("GetContent", new RibbonControl(menuId, null, context));
            return XDocument.Parse(xml).Root.Elements().Where(e => e.Name.LocalName == "button").ToList();
        }

        private static void Choose(Outlook outlook, XElement item, object context)
        {
            outlook.Callback("OnAction", new RibbonControl((string)item.Attribute("id"), (string)item.Attribute("tag"), context));
        }

        [Fact]
        public void CustomUIForEachWindow()
        {
            Run(_ =>
            {
                Outlook outlook = new Outlook(false);
                Assert.Contains("id=\"mnuSendFeedbackHome\"", outlook.CustomUI("Microsoft.Outlook.Explorer"));
                Assert.Contains("id=\"mnuSendFeedbackReadMsg\"", outlook.CustomUI("Microsoft.Outlook.Mail.Read"));
                Assert.Contains("id=\"mnuSendFeedback\"", outlook.CustomUI("Microsoft.Outlook.Mail.Compose"));
                Assert.Equal("", outlook.Ribbon.GetCustomUI("Microsoft.Outlook.Contact"));
                Assert.Equal("Send Feedback", outlook.Callback("GetButtonLabel", new RibbonControl("mnuSendFeedbackHome", null, outlook.Explorer)));
                Assert.NotNull(outlook.Callback("GetImage", new RibbonControl("mnuSendFeedbackHome", null, outlook.Explorer)));
                bool invalidated = false;
                outlook.RibbonUI.Invalidated += () => invalidated = true;
                outlook.Explorer.Select(Mail(), Mail());
                Assert.True(invalidated);
                Assert.False((bool)outlook.Callback("GetEnabled", new RibbonControl("mnuSendFeedbackHome", null, outlook.Explorer)));
                outlook.Close();
            });
        }

        [Fact]
        public void HomeMenuListsTheServersTypesThenResetHelpAbout()
        {
            Run(_ =>
            {
                SignInTests.SignOut();
                Outlook outlook = new Outlook(false, Mail());
                outlook.CustomUI("Microsoft.Outlook.Explorer");
                outlook.Explorer.Select(outlook.Mails[0]);

                Ui.When<KeyCloakAuth>(dialog => dialog.CancelButton.PerformClick());
                Ui.Answer("OK");
                List<XElement> none = Menu(outlook, "mnuSendFeedbackHome", outlook.Explorer);
                Assert.Equal(3, none.Count);
                Assert.Equal("false", (string)none[0].Attribute("enabled"));
                Assert.Equal(new[] { "btnHelp", "btnAbout" }, none.Skip(1).Select(e => (string)e.Attribute("id")));

                SignInTests.SignInWhenAsked();
                List<XElement> menu = Menu(outlook, "mnuSendFeedbackHome", outlook.Explorer);
                Assert.Equal(new[] { "Self Reflection", "Recognition", "Coaching", "&Reset", "&Help", "&About" }, menu.Select(e => (string)e.Attribute("label")));
                Assert.Equal(3, Menu(outlook, "mnuSendFeedbackReadMsg", new StandInInspector(outlook.Mails[0])).Count);
                Bitmap icon = (Bitmap)outlook.Callback("GetImage", new RibbonControl((string)menu[1].Attribute("id"), "Recognition", outlook.Explorer));
                Assert.Equal(32, icon.Width);

                string title = null, body = null;
                Ui.When<FrmAddFeedback>(form =>
                {
                    title = Ui.Find<TextBox>(form, "txtTitle").Text;
                    body = Ui.Find<RichTextBoxExtended.RichTextBoxExtended>(form, "rcEditor").RichTextBox.Text;
                    form.Close();
                });
                Choose(outlook, menu[1], outlook.Explorer);
                Assert.Equal("Release 4.2", title);
                Assert.Contains("The release went out on time.", body);

                Ui.When<AboutBox>(about =>
                {
                    title = string.Join("|", Ui.All(about).Select(c => c.Text));
                    about.AcceptButton.PerformClick();
                });
                Choose(outlook, menu[5], outlook.Explorer);
                Assert.Contains("Version 17.1", title);

                // Each opening asks the server again; the connections it used are given back.
                DateTime again = DateTime.Now;
                Assert.Equal(6, Menu(outlook, "mnuSendFeedbackHome", outlook.Explorer).Count);
                Assert.True(DateTime.Now - again < TimeSpan.FromSeconds(20));

                outlook.Close();
            });
        }

        [Fact]
        public void ResetAfterYesForgetsTheSignIn()
        {
            Run(_ =>
            {
                Session.SignIn();
                Outlook outlook = new Outlook(false, Mail());
                List<XElement> menu = Menu(outlook, "mnuSendFeedbackHome", outlook.Explorer);
                string asked = null;
                Ui.Answer("No");
                Choose(outlook, menu.Single(e => (string)e.Attribute("id") == "btnReset"), outlook.Explorer);
                Assert.NotNull(Registry.CurrentUser.OpenSubKey(@"Software\Examplesoft\Outlook Plugin 17.1"));

                Ui.Answer("Yes", text => asked = text);
                Choose(outlook, menu.Single(e => (string)e.Attribute("id") == "btnReset"), outlook.Explorer);

                Assert.StartsWith("Connection to Feedback Central was lost", asked);
                Assert.Null(Registry.CurrentUser.OpenSubKey(@"Software\Examplesoft\Outlook Plugin 17.1"));
                Assert.Equal("", ConfigurationManager.AppSettings["siteUrl"]);
                OAuthProxy.MergeAuthinticationDataToConfigurationManager();
                Assert.Equal("", ConfigurationManager.AppSettings["accessToken"]);
                outlook.Close();
            });
        }

        [Fact]
        public void HelpWithoutHelpUrlTellsTheUser()
        {
            Run(_ =>
            {
                Outlook outlook = new Outlook(false);
                string told = null;
                Ui.Answer("OK", text => told = text);
                outlook.Callback("OnAction", new RibbonControl("btnHelp", null, outlook.Explorer));
                Assert.Equal("The online help for this application is unavailable", told);
                outlook.Close();
            });
        }

        [Fact]
        public void Outlook2007ToolbarListsTheTypesAndOpensTheForm()
        {
            Run(_ =>
            {
                SignInTests.SignOut();
                Outlook outlook = new Outlook(true, Mail());
                StandInCommandBar toolbar = outlook.Toolbar("Feedback Central");
                outlook.Explorer.Select(outlook.Mails[0]);
                StandInCommandBar popup = null;
                ((StandInCommandBars)outlook.Explorer.CommandBars).BarAdded += bar => bar.PopupShown += (shown, x, y) => popup = shown;

                SignInTests.SignInWhenAsked(Server.LegacyUrl);
                toolbar.Buttons[0].Execute();
                Ui.Pump(() => popup != null);

                Assert.Equal(new[] { "Self Reflection", "Recognition", "Coaching", "&Help", "&About" }, popup.Buttons.Select(b => b.Caption));
                string title = null;
                Ui.When<FrmAddFeedback>(form =>
                {
                    title = Ui.Find<TextBox>(form, "txtTitle").Text;
                    form.Close();
                });
                popup.Buttons[2].Execute();
                Ui.Pump(() => title != null);
                Assert.Equal("Release 4.2", title);
                Assert.True(popup.Deleted);

                // A popup left through About gives its name up when the menu opens again.
                popup = null;
                toolbar.Buttons[0].Execute();
                Ui.Pump(() => popup != null);
                Ui.When<AboutBox>(about => about.AcceptButton.PerformClick());
                popup.Buttons[4].Execute();
                popup = null;
                toolbar.Buttons[0].Execute();
                Ui.Pump(() => popup != null);
                Assert.Single((StandInCommandBars)outlook.Explorer.CommandBars, bar => bar.Name == "feedBackTypesContextMenu");
                outlook.Close();
            });
        }

        [Fact]
        public void Outlook2007ToolbarPositionIsKeptAndTheLogWritten()
        {
            string logFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ofci.log");
            File.Delete(logFile);
            Run(_ =>
            {
                Outlook outlook = new Outlook(true);
                StandInCommandBar toolbar = outlook.Toolbar("Feedback Central");
                Assert.Equal("Feedback Central", toolbar.Buttons[0].Caption);
                toolbar.Top = 47;
                toolbar.Left = 310;
                toolbar.RowIndex = 2;
                outlook.Close();
            });
            Run(_ =>
            {
                StandInCommandBar toolbar = new Outlook(true).Toolbar("Feedback Central");
                Assert.Equal(new[] { 47, 310, 2 }, new[] { toolbar.Top, toolbar.Left, toolbar.RowIndex });
            });
            string log = File.ReadAllText(logFile);
            Assert.Contains("Starting Outlook...", log);
            Assert.Contains("Terminating Outlook...", log);
        }

        [Fact]
        public void InstallerMergesOnlyExistingKeys()
        {
            string dir = Path.Combine(Path.GetTempPath(), "OFCI-Install-" + Guid.NewGuid());
            Directory.CreateDirectory(dir);
            foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory).Where(f => f.EndsWith(".dll") || f.EndsWith(".exe") || f.EndsWith(".dll.config")))
            {
                File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
            }
            File.WriteAllText(Path.Combine(dir, "site.config"),
                "<appSettings><add key=\"helpURL\" value=\"http://127.0.0.1:8080/help\" /><add key=\"newKey\" value=\"x\" /></appSettings>");
            AppDomain domain = AppDomain.CreateDomain("installer", null, new AppDomainSetup { ApplicationBase = dir });
            try
            {
                domain.DoCallBack(() =>
                {
                    Ui.Answer("OK", every: true);
                    string here = AppDomain.CurrentDomain.BaseDirectory;
                    InstallUtil.Program.Install(Path.Combine(here, "OFCI.dll"), new[] { "/SourceDir=" + here, "/ConfigFile=site.config" });
                });
            }
            finally
            {
                AppDomain.Unload(domain);
            }

            Dictionary<string, string> settings = XDocument.Load(Path.Combine(dir, "OFCI.dll.config")).Root.Element("appSettings").Elements("add")
                .ToDictionary(a => (string)a.Attribute("key"), a => (string)a.Attribute("value"));
            Assert.Equal("http://127.0.0.1:8080/help", settings["helpURL"]);
            Assert.Equal("en-US", settings["defaultCulture"]);
            Assert.False(settings.ContainsKey("newKey"));
        }
    }
}
