namespace com.torlario.tms.common.exceptions
{
    /// <summary>
    /// Errors a request can end with; TMSException gives each its message key.
    /// </summary>
    public enum ErrorType
    {
        FILE_UPLOAD_FAILED,
        USER_UNAUTHORIZED,
        METHOD_DOESNOT_EXIST,
        TMS00000000
    }
}
