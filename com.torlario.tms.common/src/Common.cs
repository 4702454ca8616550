using System;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using com.torlario.tms.common.listener;
using log4net;

namespace com.torlario.tms.common
{
    /// <summary>
    /// Helpers shared by every part: the UI culture, the installed Outlook, web requests and the
    /// answer to a failed request.
    /// </summary>
    public static class Common
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(Common));

        private const string outlookAppPath = @"Software\Microsoft\Windows\CurrentVersion\App Paths\OUTLOOK.EXE";

        /// <summary>
        /// Office's colour schemes; Black is the one that keeps the form's default colour.
        /// </summary>
        public enum OutlookThemes
        {
            Normal,
            Silver,
            Black,
            HighContrastBlack
        }

        /// <summary>
        /// Where the running add-in was loaded from.
        /// </summary>
        public static class OutlookPluginInfo
        {
            private static string fullPath;

            public static void SetFullPath(string path)
            {
                fullPath = path;
            }
        }

        public static CultureInfo GetCulture()
        {
            return Thread.CurrentThread.CurrentUICulture;
        }

        public static string GetLanguageISOCode()
        {
            return GetCulture().TwoLetterISOLanguageName;
        }

        public static bool IsRightToLeft()
        {
            return GetCulture().TextInfo.IsRightToLeft;
        }

        /// <summary>
        /// The Outlook executable registered under App Paths, for the current user first, then
        /// for the machine; null when neither names one.
        /// </summary>
        public static string GetComponentPath()
        {
            foreach (RegistryKey root in new[] { Registry.CurrentUser, Registry.LocalMachine })
            {
                using (RegistryKey key = root.OpenSubKey(outlookAppPath))
                {
                    string path = key?.GetValue("") as string;
                    if (!string.IsNullOrEmpty(path))
                    {
                        return path;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The major file version of the file at path; 0 when there is no such file.
        /// </summary>
        public static int GetMajorVersion(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return 0;
            }
            return FileVersionInfo.GetVersionInfo(path).FileMajorPart;
        }

        /// <summary>
        /// The colour scheme chosen in Office's settings (Common\Theme: 1 blue, 2 silver, 3 black),
        /// or the high contrast one when Windows uses it.
        /// </summary>
        public static OutlookThemes GetOutlookTheme()
        {
            if (SystemInformation.HighContrast)
            {
                return OutlookThemes.HighContrastBlack;
            }
            int version = Math.Max(12, GetMajorVersion(GetComponentPath()));
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Office\" + version + @".0\Common"))
            {
                switch (Convert.ToInt32(key?.GetValue("Theme", 1)))
                {
                    case 2:
                        return OutlookThemes.Silver;
                    case 3:
                        return OutlookThemes.Black;
                }
            }
            return OutlookThemes.Normal;
        }

        public static HttpWebRequest CreateWebRequest(string url)
        {
            return (HttpWebRequest)WebRequest.Create(url);
        }

        public static Image Base64ToImage(string base64)
        {
            return Image.FromStream(new MemoryStream(Convert.FromBase64String(base64)));
        }

        public static string UrlEncode(string text)
        {
            return Uri.EscapeDataString(text);
        }

        /// <summary>
        /// The helpURL setting, once the server behind it has answered.
        /// </summary>
        public static string getHelpURL()
        {
            string url = ConfigurationManager.AppSettings["helpURL"];
            if (string.IsNullOrEmpty(url))
            {
                throw new HelpUrlNotDefinedException();
            }
            try
            {
                HttpWebRequest request = CreateWebRequest(url);
                request.Method = "HEAD";
                request.Timeout = 15000;
                request.GetResponse().Close();
            }
            catch (Exception e)
            {
                throw new HelpConnectionException(url, e);
            }
            return url;
        }

        /// <summary>
        /// Tells the user that a request to the server failed.
        /// </summary>
        public static void HandleFailureResponseFromRequest(object sender, ResultEventArgs e)
        {
            if (log.IsErrorEnabled)
            {
                log.Error("Request failed [" + e.request + "][code=" + e.code + "]: " + e.response);
            }
            MessageBox.Show(string.IsNullOrEmpty(e.response) ? "The request to the server failed." : e.response,
                "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
