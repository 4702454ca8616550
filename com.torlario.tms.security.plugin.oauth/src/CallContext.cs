using System.Collections.Generic;

namespace com.torlario.tms.security.plugin.oauth
{
    /// <summary>
    /// One call for OAuthProxy: the resource (a URL, or a path under siteUrl), the verb's name and
    /// its parameters ("postBody" is the body of a POST).
    /// </summary>
    public class CallContext
    {
        public string ResourceREST { get; set; }

        public string Method { get; set; }

        public Dictionary<string, string> Parameters { get; } = new Dictionary<string, string>();
    }
}
