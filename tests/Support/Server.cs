using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;

namespace Tests.Support
{
    /// <summary>
    /// The server stand-in on free loopback ports, shared by all tests: one serving the feedback
    /// types in the REST shape, one in the legacy shape. Add-in domains find them through the
    /// environment.
    /// </summary>
    public static class Server
    {
        private static readonly object started = new object();

        public static string Url => Start(false);

        public static string LegacyUrl => Start(true);

        public static string FeedbackFile
        {
            get
            {
                lock (started)
                {
                    if (Environment.GetEnvironmentVariable("TMS_FEEDBACK_FILE") == null)
                    {
                        Environment.SetEnvironmentVariable("TMS_FEEDBACK_FILE", Path.Combine(Path.GetTempPath(), "feedback-tests-" + Guid.NewGuid() + ".jsonl"));
                    }
                    return Environment.GetEnvironmentVariable("TMS_FEEDBACK_FILE");
                }
            }
        }

        private static string Start(bool legacyShape)
        {
            string name = legacyShape ? "TMS_LEGACY_URL" : "TMS_URL";
            lock (started)
            {
                if (Environment.GetEnvironmentVariable(name) == null)
                {
                    TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                    probe.Start();
                    int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                    probe.Stop();
                    TmsServer.TmsServer server = new TmsServer.TmsServer(port, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "tms-data.json"), 300, legacyShape, FeedbackFile);
                    server.Start();
                    Environment.SetEnvironmentVariable(name, server.Url);
                }
                return Environment.GetEnvironmentVariable(name);
            }
        }

        /// <summary>
        /// The code the sign-in page shows, read as the user would read it.
        /// </summary>
        public static string SignInCode(string url)
        {
            string page = new WebClient().DownloadString(url + "/api/outlook/authentication?client_id=outlook");
            return Regex.Match(page, "Your Code:</p><h1[^>]*>([A-Z0-9]+)<").Groups[1].Value;
        }
    }
}
