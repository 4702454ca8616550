using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;

namespace Tests.Support
{
    /// <summary>
    /// The server stand-in on a free loopback port, shared by all tests.
    /// </summary>
    public static class Server
    {
        private static TmsServer.TmsServer server;

        public static string FeedbackFile { get; } = Path.Combine(Path.GetTempPath(), "feedback-tests-" + Guid.NewGuid() + ".jsonl");

        public static string Url
        {
            get
            {
                lock (FeedbackFile)
                {
                    if (server == null)
                    {
                        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                        probe.Start();
                        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                        probe.Stop();
                        server = new TmsServer.TmsServer(port, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "tms-data.json"), 300, false, FeedbackFile);
                        server.Start();
                    }
                    return server.Url;
                }
            }
        }

        /// <summary>
        /// The code the sign-in page shows, read as the user would read it.
        /// </summary>
        public static string SignInCode()
        {
            string page = new WebClient().DownloadString(Url + "/api/outlook/authentication?client_id=outlook");
            return Regex.Match(page, "Your Code:</p><h1[^>]*>([A-Z0-9]+)<").Groups[1].Value;
        }
    }
}
