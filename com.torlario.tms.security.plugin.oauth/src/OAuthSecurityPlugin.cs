using System.Collections.Generic;
using com.torlario.tms.common;
using com.torlario.tms.common.listener;
using com.torlario.tms.security.plugin.common;

namespace com.torlario.tms.security.plugin.oauth
{
    /// <summary>
    /// Sends each request through OAuthProxy with the signed-in user's bearer token, and returns
    /// once the matching callback has run.
    /// </summary>
    public class OAuthSecurityPlugin : ISecurityPlugin
    {
        private Dictionary<string, string> config;

        public void SetConfig(Dictionary<string, string> config)
        {
            this.config = config;
        }

        /// <summary>
        /// A non-empty body goes to onRequestSuccess, an empty one (sign-in cancelled, or an error
        /// already shown by OAuthProxy) to onRequestFailure.
        /// </summary>
        public void StartTransaction(HttpMethod method, string restUri, string postBody, string request,
            ResultEventArgs.RequestSuccessfulEvent onRequestSuccess, ResultEventArgs.RequestFailureEvent onRequestFailure)
        {
            CallContext context = new CallContext();
            context.ResourceREST = restUri;
            context.Method = method.ToString();
            context.Parameters["postBody"] = postBody;

            ResultEventArgs e = new ResultEventArgs();
            e.request = request;
            e.response = new OAuthProxy(context).ExecuteRequest();
            if (e.response.Length > 0)
            {
                onRequestSuccess(this, e);
            }
            else
            {
                onRequestFailure(this, e);
            }
        }
    }
}
