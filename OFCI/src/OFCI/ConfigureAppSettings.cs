/*
 * Copies setting values from an XML file into this assembly's own appSettings during installation.
 * Because the class is marked RunInstaller(true), an installer creates it and calls Install, then
 * Commit, then OnCommitted. Install and Commit each call the base method first and then run
 * doConfigurationMerge, while OnCommitted only reports and logs. The merge reads the SourceDir and
 * ConfigFile install parameters, loads that file and overwrites matching keys in the assembly's
 * .config file. Failures are logged and shown in a message box rather than thrown.
 */
using log4net;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Configuration.Install;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;

namespace OFCI
{
    /// <summary>
    /// Microsoft Office does not allow install parameters to be supplied, 
    /// at the time of installation, and so this custom installer allows 
    /// the user to configure the DLL prior to registration.
    /// </summary>
    [RunInstaller(true)]
    public class ConfigureAppSettings : Installer
    {
        /// <summary>
        /// One logger shared by every instance; it writes only after the constructor has configured
        /// log4net.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(ConfigureAppSettings));

        private IContainer components;

        public ConfigureAppSettings()
        {
            // Configures log4net from the XML configuration before any install callback logs, so
            // the later log calls in this instance use that setup.
            log4net.Config.XmlConfigurator.Configure();
            InitializeComponent();
        }

        protected override void OnCommitted(IDictionary savedState)
        {
            base.OnCommitted(savedState);

            MessageBox.Show("onCommitted");

            if (log.IsInfoEnabled)
            {
                log.Info("OnCommitted");
            }
        }


        public override void Commit(IDictionary stateSaver)
        {
            base.Commit(stateSaver);

            MessageBox.Show("Commit");

            if (log.IsInfoEnabled)
            {
                log.Info("Commit");
            }

            // Runs after base.Commit; the same merge also ran during Install, so matching keys are
            // written again with the source file's current values.
            doConfigurationMerge();
        }

        public override void Install(System.Collections.IDictionary stateSaver)
        {
            MessageBox.Show("Install");
            base.Install(stateSaver);

            if (log.IsInfoEnabled)
            {
                log.Info("Install");
            }

            doConfigurationMerge();
        }

        private void doConfigurationMerge()
        {
            if (log.IsInfoEnabled)
            {
                log.Info("Commit: opening configuration file....");
            }

            try
            {
                string buf = "";
                // Builds one "key=value" line per install parameter so the user can check what the
                // installer supplied.
                foreach (string key in Context.Parameters.Keys)
                {
                    buf += key + "=" + Context.Parameters[key] + "\n";
                }
                MessageBox.Show(buf);

                // path including trailing \
                string sourceDir = Context.Parameters["SourceDir"];
                // A missing or empty parameter ends the merge without an exception, leaving the
                // configuration unchanged.
                if (string.IsNullOrEmpty(sourceDir))
                {
                    if (log.IsErrorEnabled)
                    {
                        log.Error("The install parameter [SourceDir] is not set.");
                    }

                    MessageBox.Show("The install parameter [SourceDir] is not set.");
                    return;
                }

                string configFile = Context.Parameters["ConfigFile"];
                if (string.IsNullOrEmpty(configFile))
                {
                    if (log.IsErrorEnabled)
                    {
                        log.Error("The install parameter [ConfigFile] is not set.");
                    }

                    MessageBox.Show("The install parameter [ConfigFile] is not set.");
                    return;
                }

                // make sure the sourceDir path ends with a slash (\)
                if (sourceDir.Length > 0 && sourceDir.Substring(sourceDir.Length - 1, 1) != "\\")
                {
                    sourceDir = sourceDir + "\\";
                }

                // Load the configuration keys ... each [add] element attribute 
                // key/value that will be added to our application settings during the installation
                XDocument doc = XDocument.Load(sourceDir + configFile);
                // The query is lazy and runs in the loop below; an add element without a key or
                // value attribute throws there, and the catch block handles it.
                var query = from add in doc.Descendants("add") select new { key = add.Attribute("key").Value, value = add.Attribute("value").Value };

                // Merge the query results into our application settings
                Configuration configuration = ConfigurationManager.OpenExeConfiguration(Assembly.GetExecutingAssembly().Location);
                foreach (var setting in query)
                {
                    // Only keys already in appSettings are updated and source keys with no match
                    // are ignored. If the source repeats a key, the last value wins.
                    foreach (string key in configuration.AppSettings.Settings.AllKeys)
                    {
                        if (key == setting.key)
                        {
                            configuration.AppSettings.Settings[key].Value = setting.value;
                        }
                    }
                }
                // Writes the file once, after all values have been updated.
                configuration.Save();
            }
            catch (Exception ex)
            {
                // Exceptions are not rethrown, so the install step returns normally even when the
                // merge fails.
                if (log.IsErrorEnabled)
                {
                    log.Error("exception occured: ", ex);
                }

                MessageBox.Show("Exception occured: " + ex.Message);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
