using System;

namespace com.torlario.tms.common.listener
{
    /// <summary>
    /// The outcome of a request: the server's body, the text the request was made for and a code.
    /// </summary>
    public class ResultEventArgs : EventArgs
    {
        public delegate void RequestSuccessfulEvent(object sender, ResultEventArgs e);

        public delegate void RequestFailureEvent(object sender, ResultEventArgs e);

        public string response;
        public string request;
        public int code;

        public override string ToString()
        {
            return "[" + request + "][code=" + code + "] " + response;
        }
    }
}
