using System;

namespace com.torlario.tms.common
{
    /// <summary>
    /// The helpURL setting is missing or empty.
    /// </summary>
    public class HelpUrlNotDefinedException : Exception
    {
        public HelpUrlNotDefinedException() : base("helpURL is not defined")
        {
        }
    }

    /// <summary>
    /// The help server did not answer.
    /// </summary>
    public class HelpConnectionException : Exception
    {
        public HelpConnectionException(string url, Exception inner) : base("Cannot reach " + url, inner)
        {
        }
    }
}
