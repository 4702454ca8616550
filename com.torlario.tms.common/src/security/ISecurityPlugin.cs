using System.Collections.Generic;
using com.torlario.tms.common;
using com.torlario.tms.common.listener;

namespace com.torlario.tms.security.plugin.common
{
    /// <summary>
    /// Sends the requests of the communication service to the server, signed in as the plugin
    /// decides.
    /// </summary>
    public interface ISecurityPlugin
    {
        void SetConfig(Dictionary<string, string> config);

        void StartTransaction(HttpMethod method, string restUri, string postBody, string request,
            ResultEventArgs.RequestSuccessfulEvent onRequestSuccess, ResultEventArgs.RequestFailureEvent onRequestFailure);
    }
}
