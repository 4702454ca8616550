// Stand-in for Outlook's part in loading an add-in, with the VSTO runtime (stubs/Vsto): the add-in
// runs in an application domain of its own whose configuration file is the add-in's
// (OFCI.dll.config); it is constructed with the runtime's factory and a service provider that
// hands out Outlook's Application, started, asked for its ribbon, and stopped on close. Ribbon
// callbacks are called by the names the ribbon XML gives, as Office does.
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Microsoft.Office.Tools.Outlook;
using Microsoft.Win32;

namespace OutlookStandIn
{
    public class RibbonControl : IRibbonControl
    {
        public RibbonControl(string id, string tag, object context)
        {
            Id = id;
            Tag = tag;
            Context = context;
        }

        public string Id { get; }

        public object Context { get; }

        public string Tag { get; }
    }

    public class RibbonUI : IRibbonUI
    {
        public event Action Invalidated;

        public void Invalidate()
        {
            Invalidated?.Invoke();
        }
    }

    /// <summary>
    /// Runs code in an application domain of the add-in's, as the VSTO runtime loads it.
    /// </summary>
    public class AddInDomain : MarshalByRefObject
    {
        public static void Run(Action<string[]> body, params string[] args)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            AppDomainSetup setup = new AppDomainSetup { ApplicationBase = dir, ConfigurationFile = Path.Combine(dir, "OFCI.dll.config") };
            AppDomain domain = AppDomain.CreateDomain("OFCI", null, setup);
            try
            {
                string error = ((AddInDomain)domain.CreateInstanceAndUnwrap(typeof(AddInDomain).Assembly.FullName, typeof(AddInDomain).FullName)).Execute(body, args);
                if (error != null)
                {
                    throw new Exception(error);
                }
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        public string Execute(Action<string[]> body, string[] args)
        {
            try
            {
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                body(args);
                return null;
            }
            catch (Exception e)
            {
                return e.ToString();
            }
        }
    }

    /// <summary>
    /// Outlook with the add-in loaded.
    /// </summary>
    public class Outlook : IServiceProvider
    {
        private const string AppPath = @"Software\Microsoft\Windows\CurrentVersion\App Paths\OUTLOOK.EXE";

        public Outlook(bool outlook2007, params StandInMailItem[] mails)
        {
            // An installed Outlook registers its executable (file version 16); Outlook 2007 is
            // told by its version, so it is left unregistered here.
            if (outlook2007)
            {
                Registry.CurrentUser.DeleteSubKeyTree(AppPath, false);
            }
            else
            {
                Registry.CurrentUser.CreateSubKey(AppPath).SetValue("", typeof(Outlook).Assembly.Location);
            }
            Environment.SetEnvironmentVariable("temp", Path.GetTempPath().TrimEnd(Path.DirectorySeparatorChar));
            Mails = mails;
            Application = new StandInApplication(new StandInExplorer());
            Type type = Assembly.Load("OFCI").GetType("com.torlario.windows.outlook.plugin.OutlookPluginHost");
            AddIn = (OutlookAddInBase)Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                new object[] { new OutlookFactory(), this }, null);
            AddIn.Start();
            Ribbon = AddIn.GetRibbon();
        }

        public StandInMailItem[] Mails { get; }

        public StandInApplication Application { get; }

        public StandInExplorer Explorer => Application.Explorer;

        public OutlookAddInBase AddIn { get; }

        public IRibbonExtensibility Ribbon { get; }

        public RibbonUI RibbonUI { get; } = new RibbonUI();

        public object GetService(Type serviceType)
        {
            return serviceType == typeof(Microsoft.Office.Interop.Outlook.Application) ? Application : null;
        }

        /// <summary>
        /// The ribbon XML for a window, after its onLoad callback has run.
        /// </summary>
        public string CustomUI(string ribbonId)
        {
            string xml = Ribbon.GetCustomUI(ribbonId);
            System.Xml.Linq.XAttribute onLoad = System.Xml.Linq.XDocument.Parse(xml).Root.Attribute("onLoad");
            if (onLoad != null)
            {
                Callback(onLoad.Value, RibbonUI);
            }
            return xml;
        }

        public object Callback(string name, params object[] args)
        {
            return Ribbon.GetType().GetMethod(name).Invoke(Ribbon, args);
        }

        /// <summary>
        /// The toolbar the add-in added, for Outlook 2007.
        /// </summary>
        public StandInCommandBar Toolbar(string name)
        {
            return ((StandInCommandBars)Explorer.CommandBars).Find(b => b.Name == name);
        }

        public void Close()
        {
            Explorer.RaiseClose();
            AddIn.Stop();
        }
    }
}
