/*
 * Builds an eight-entry dictionary of application details from appSettings, the user settings
 * store and localized string resources. The culture-dependent entries use the culture returned by
 * Common.GetCulture.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Text;
using log4net.Config;
using com.torlario.tms.common;

namespace OFCI
{
    class OfciConfig
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(OfciConfig));

        public static Dictionary<string, string> Config()
        {
            Dictionary<string, string> configuration = new Dictionary<string, string>();
            configuration.Add("defaultCulture", Convert.ToString(ConfigurationManager.AppSettings["defaultCulture"]));
            configuration.Add("currentCulture", Common.GetCulture().ToString());
            configuration.Add("authenticationType", Convert.ToString(ConfigurationManager.AppSettings["authenticationType"]));
            // The setting is read as an object, so Convert.ToString gives an empty string when it
            // is null.
            configuration.Add("applicationId", Convert.ToString(Properties.Settings.Default["applicationId"]));
            configuration.Add("name", Properties.Resources.ResourceManager.GetString("applicationName", Common.GetCulture()));
            // The description entry reads the same applicationName resource as name, so both hold
            // the same text.
            configuration.Add("description", Properties.Resources.ResourceManager.GetString("applicationName", Common.GetCulture()));
            configuration.Add("organization", Properties.Resources.ResourceManager.GetString("applicationOrganization", Common.GetCulture()));
            configuration.Add("website", Properties.Resources.ResourceManager.GetString("applicationWebsite", Common.GetCulture()));
            return configuration;
        }
    }
}
