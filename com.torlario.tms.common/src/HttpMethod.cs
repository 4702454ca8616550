namespace com.torlario.tms.common
{
    /// <summary>
    /// The REST verbs a request can use.
    /// </summary>
    public enum HttpMethod
    {
        GET,
        POST,
        PUT,
        DELETE
    }
}
