/*
 * Tests JSON decoding into nested Hashtable and ArrayList values, the major version read from the
 * path registered under the current user's App Paths key, and the help-URL lookup from
 * appSettings. The registry and appSettings tests change state that the whole process shares and
 * restore it in finally blocks. The assembly-wide attribute above turns off parallel test runs, so
 * no other test sees that state half-changed.
 */
using System;
using System.Collections;
using System.Configuration;
using com.torlario.tms.common;
using com.torlario.tms.common.util.json;
using com.torlario.tms.security.plugin.oauth;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class CommonTests
    {
        /// <summary>
        /// Per-user App Paths entry that the version test expects GetComponentPath to read. The
        /// test deletes it first, so each run starts without it.
        /// </summary>
        private const string AppPath = @"Software\Microsoft\Windows\CurrentVersion\App Paths\OUTLOOK.EXE";

        [Fact]
        public void JsonDecodeGivesNestedTablesAndLists()
        {
            Hashtable result = JSON.JsonDecode("{\"content\":[{\"title\":\"A & B\",\"icon\":{\"url\":\"u\"},\"id\":7}]}") as Hashtable;

            Hashtable first = (Hashtable)((ArrayList)result["content"])[0];
            Assert.Equal("A & B", first["title"]);
            Assert.Equal("u", ((Hashtable)first["icon"])["url"]);
            // The decoded number is compared through ToString, so the test does not depend on
            // which numeric type the decoder returns.
            Assert.Equal("7", first["id"].ToString());
            // Malformed input must give null rather than throw.
            Assert.Null(JSON.JsonDecode("not json"));
        }

        [Fact]
        public void MajorVersionComesFromTheRegisteredOutlook()
        {
            Registry.CurrentUser.DeleteSubKeyTree(AppPath, false);
            try
            {
                // With nothing registered, the version is expected to be 0.
                Assert.Equal(0, Common.GetMajorVersion(Common.GetComponentPath()));

                // Registers the test assembly's own file as the key's default value. The version
                // read from that path is expected to be 16.
                Registry.CurrentUser.CreateSubKey(AppPath).SetValue("", typeof(CommonTests).Assembly.Location);
                Assert.Equal(16, Common.GetMajorVersion(Common.GetComponentPath()));
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(AppPath, false);
            }
        }

        [Fact]
        public void HelpUrlMustBeSetAndReachable()
        {
            // OAuthProxy makes the appSettings writable, as it does in the add-in.
            OAuthProxy.MergeAuthinticationDataToConfigurationManager();
            try
            {
                // An empty value counts as unset and must raise HelpUrlNotDefinedException.
                ConfigurationManager.AppSettings["helpURL"] = "";
                Assert.Throws<HelpUrlNotDefinedException>(() => Common.getHelpURL());

                // The test expects nothing to answer at this loopback address, so the lookup must
                // raise HelpConnectionException.
                ConfigurationManager.AppSettings["helpURL"] = "http://127.0.0.1:9/help";
                Assert.Throws<HelpConnectionException>(() => Common.getHelpURL());

                // A reachable address on the test server is returned unchanged.
                ConfigurationManager.AppSettings["helpURL"] = Support.Server.Url + "/api/oidc/autoconfiguration/outlook";
                Assert.Equal(ConfigurationManager.AppSettings["helpURL"], Common.getHelpURL());
            }
            finally
            {
                // Set back to null so later tests find no helpURL.
                ConfigurationManager.AppSettings["helpURL"] = null;
            }
        }
    }
}
