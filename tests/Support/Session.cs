/*
 * Signs a user in from a clean state. It clears the tokens, schedules the dialog to be filled, and
 * makes one request that opens it. A non-empty access token afterwards confirms the sign-in
 * worked.
 */
using System.Configuration;
using com.torlario.tms.common;
using com.torlario.tms.communication.service;
using com.torlario.tms.security.plugin.oauth;
using Xunit;

namespace Tests.Support
{
    /// <summary>
    /// A user signed in at the server stand-in, through the sign-in dialog.
    /// </summary>
    public static class Session
    {
        public static void SignIn()
        {
            SignInTests.SignOut();
            SignInTests.SignInWhenAsked();
            Service service = new Service();
            service.SetSecurityPlugin(new OAuthSecurityPlugin());
            service.StartRequest(HttpMethod.GET, "/ui-api/employees/me", "", "", (s, e) => { }, (s, e) => Assert.Fail("sign-in failed"));
            Assert.NotEqual("", ConfigurationManager.AppSettings["accessToken"]);
        }
    }
}
