using System;

namespace com.torlario.tms.common.exceptions
{
    /// <summary>
    /// An error of the TMS server; its Message is the resource key of the error's text.
    /// </summary>
    public class TMSException : Exception
    {
        public TMSException(Exception inner, ErrorType errorType) : base(MessageKey(errorType), inner)
        {
        }

        private static string MessageKey(ErrorType errorType)
        {
            switch (errorType)
            {
                case ErrorType.FILE_UPLOAD_FAILED:
                    return "FC10";
                case ErrorType.USER_UNAUTHORIZED:
                    return "FC11";
                case ErrorType.METHOD_DOESNOT_EXIST:
                    return "FC12";
                default:
                    return "TMS00000000";
            }
        }
    }
}
