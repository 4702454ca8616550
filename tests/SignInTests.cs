/*
 * Tests sign-in through the dialog and the handling of the tokens it yields. SignOut clears the
 * per-user registry key and the token settings. SignInWhenAsked schedules the dialog to be filled
 * once a request opens it, and a Service with OAuthSecurityPlugin makes that request. Tokens end
 * up both in appSettings and under the registry key, and
 * MergeAuthinticationDataToConfigurationManager copies the stored ones back into appSettings.
 * Session.SignIn reuses both helpers.
 */
using System;
using System.Configuration;
using System.Globalization;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using com.torlario.tms.common;
using com.torlario.tms.common.listener;
using com.torlario.tms.communication.service;
using com.torlario.tms.security.plugin.oauth;
using Microsoft.Win32;
using Tests.Support;
using Xunit;

namespace Tests
{
    public class SignInTests
    {
        /// <summary>
        /// Per-user registry key where tokens are kept. The tests compare its accessToken value
        /// with appSettings.
        /// </summary>
        private const string TokenKey = @"Software\Examplesoft\Outlook Plugin 17.1";

        /// <summary>
        /// Signs in through the dialog as a user would, when the next request shows it.
        /// </summary>
        internal static void SignInWhenAsked(string url = null)
        {
            url = url ?? Server.Url;
            Ui.When<KeyCloakAuth>(dialog =>
            {
                Ui.Find<TextBox>(dialog, "txtUrl").Text = url;
                Ui.Find<Button>(dialog, "btnFind").PerformClick();
                // Reads the code from the server's sign-in page for the same address given to
                // btnFind.
                Ui.Find<TextBox>(dialog, "txtCode").Text = Server.SignInCode(url);
                Ui.Find<Button>(dialog, "btnOk").PerformClick();
            });
        }

        internal static void SignOut()
        {
            // Passing false means an absent key is not an error, so signing out twice is harmless.
            Registry.CurrentUser.DeleteSubKeyTree(TokenKey, false);
            // Called before the writes below, which need writable appSettings.
            OAuthProxy.MergeAuthinticationDataToConfigurationManager();
            foreach (string key in new[] { "siteUrl", "accessToken", "refreshToken", "accessTokenExpirationUtc", "tokenServiceUrl", "clientId" })
            {
                // Set to empty rather than null, because Session.SignIn checks for a token that is
                // not "".
                ConfigurationManager.AppSettings[key] = "";
            }
        }

        [Fact]
        public void SignInStoresTokensAndTheRequestReturnsTheBody()
        {
            SignOut();
            // Scheduled before the request, so the dialog is filled as soon as the request opens
            // it.
            SignInWhenAsked();
            Service service = new Service();
            service.SetSecurityPlugin(new OAuthSecurityPlugin());
            ResultEventArgs result = null;

            // result is read right after this call, so success must already have been reported
            // when StartRequest returns.
            service.StartRequest(HttpMethod.GET, "/ui-api/employees/me", "", "me",
                (s, e) => result = e, (s, e) => Assert.Fail("request failed"));

            Assert.Contains("\"firstName\":\"Alex\"", result.response);
            Assert.Equal("me", result.request);
            Assert.Equal(Server.Url, ConfigurationManager.AppSettings["siteUrl"]);
            // Sign-in also sets the language setting.
            Assert.Equal("en-US", ConfigurationManager.AppSettings["lang"]);
            string token = ConfigurationManager.AppSettings["accessToken"];
            Assert.Equal(token, Registry.CurrentUser.OpenSubKey(TokenKey).GetValue("accessToken"));
            // Clearing the setting and merging again must bring the token back from the registry.
            ConfigurationManager.AppSettings["accessToken"] = "";
            OAuthProxy.MergeAuthinticationDataToConfigurationManager();
            Assert.Equal(token, ConfigurationManager.AppSettings["accessToken"]);
        }

        [Fact]
        public void RefreshKeepsRenewsOrRefuses()
        {
            Session.SignIn();
            OAuthProxy proxy = new OAuthProxy(new CallContext());
            string token = ConfigurationManager.AppSettings["accessToken"];
            string error = null;

            string tokenService = ConfigurationManager.AppSettings["tokenServiceUrl"];
            // No token service answers at this address. Refresh still succeeds with the token
            // unchanged, so a token far from expiry is kept without calling the service.
            ConfigurationManager.AppSettings["tokenServiceUrl"] = "http://127.0.0.1:9/token";
            Assert.True(proxy.RefreshKeyCloakToken(ref error));
            Assert.Equal(token, ConfigurationManager.AppSettings["accessToken"]);

            // An expiry kept from a session in the US format still holds once the user's format
            // is German.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            // The expiry is written in the en-US format, month first. Under de-DE the refresh must
            // still read it correctly instead of taking 20 as the month.
            ConfigurationManager.AppSettings["accessTokenExpirationUtc"] = new DateTime(2099, 1, 20).ToString();
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.True(proxy.RefreshKeyCloakToken(ref error));
                Assert.Equal(token, ConfigurationManager.AppSettings["accessToken"]);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }

            ConfigurationManager.AppSettings["tokenServiceUrl"] = tokenService;
            // An expiry only seconds away must already cause a renewal with the real token
            // service. The new token is also stored in the registry.
            ConfigurationManager.AppSettings["accessTokenExpirationUtc"] = DateTime.UtcNow.AddSeconds(3).ToString(CultureInfo.InvariantCulture);
            Assert.True(proxy.RefreshKeyCloakToken(ref error));
            Assert.NotEqual(token, ConfigurationManager.AppSettings["accessToken"]);
            Assert.Equal(ConfigurationManager.AppSettings["accessToken"], Registry.CurrentUser.OpenSubKey(TokenKey).GetValue("accessToken"));

            ConfigurationManager.AppSettings["accessTokenExpirationUtc"] = DateTime.UtcNow.AddMinutes(-1).ToString(CultureInfo.InvariantCulture);
            // With the access token expired and a refresh token the server rejects, refresh fails.
            // The error is the localized cannot-authorize text, and the access token is cleared.
            ConfigurationManager.AppSettings["refreshToken"] = "REVOKED";
            Assert.False(proxy.RefreshKeyCloakToken(ref error));
            Assert.Equal(new ResourceManager("com.torlario.tms.security.plugin.oauth.Properties.Resources", typeof(OAuthProxy).Assembly)
                .GetString("translate_cannot_authorize"), error);
            Assert.Equal("", ConfigurationManager.AppSettings["accessToken"]);
        }
    
        [Fact]
        public void UnreachableServerKeepsTheDialogOpenAndCancelFailsTheRequest()
        {
            SignOut();
            string shown = null;
            Ui.When<KeyCloakAuth>(dialog =>
            {
                // The test expects nothing to answer at this address, so the dialog must stay open
                // and show an error.
                Ui.Find<TextBox>(dialog, "txtUrl").Text = "http://127.0.0.1:9";
                Ui.Find<Button>(dialog, "btnFind").PerformClick();
                // Gathers the text of every control, nested ones included, to find the error
                // message.
                shown = string.Join("|", System.Linq.Enumerable.Select(Ui.All(dialog), c => c.Text));
                dialog.CancelButton.PerformClick();
            });
            Service service = new Service();
            service.SetSecurityPlugin(new OAuthSecurityPlugin());
            bool failed = false;

            // Cancelling the dialog must end the request through its failure callback.
            service.StartRequest(HttpMethod.GET, "/ui-api/employees/me", "", "", (s, e) => Assert.Fail("no sign-in"), (s, e) => failed = true);

            Assert.True(failed);
            Assert.Contains("Unable to reach server", shown);
        }
    }
}
