using System.Collections.Specialized;
using System.Configuration;
using System.Configuration.Internal;
using System.Reflection;

namespace com.torlario.tms.security.plugin.oauth
{
    /// <summary>
    /// The plug-in keeps the signed-in user's tokens in the appSettings and changes them in
    /// memory. Under Mono, ConfigurationManager.AppSettings hands out a new read-only copy on every
    /// read; this configuration system keeps one writable copy of the add-in's appSettings and
    /// hands every other section on.
    /// </summary>
    internal class WritableAppSettings : IInternalConfigSystem
    {
        private readonly IInternalConfigSystem configSystem;
        private NameValueCollection appSettings;

        private WritableAppSettings(IInternalConfigSystem configSystem)
        {
            this.configSystem = configSystem;
        }

        /// <summary>
        /// Puts this configuration system in front of the current one, once per application domain.
        /// </summary>
        internal static void Install()
        {
            FieldInfo field = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static)
                ?? typeof(ConfigurationManager).GetField("s_configSystem", BindingFlags.NonPublic | BindingFlags.Static);
            // Reading the settings once makes sure the configuration system is set up.
            _ = ConfigurationManager.AppSettings;
            if (field != null && !(field.GetValue(null) is WritableAppSettings))
            {
                field.SetValue(null, new WritableAppSettings((IInternalConfigSystem)field.GetValue(null)));
            }
        }

        public object GetSection(string configKey)
        {
            if (configKey != "appSettings")
            {
                return configSystem.GetSection(configKey);
            }
            if (appSettings == null)
            {
                NameValueCollection fromFile = configSystem.GetSection(configKey) as NameValueCollection;
                appSettings = fromFile == null ? new NameValueCollection() : new NameValueCollection(fromFile);
            }
            return appSettings;
        }

        public void RefreshConfig(string sectionName)
        {
            if (sectionName == "appSettings")
            {
                appSettings = null;
            }
            configSystem.RefreshConfig(sectionName);
        }

        public bool SupportsUserConfig
        {
            get { return configSystem.SupportsUserConfig; }
        }
    }
}
