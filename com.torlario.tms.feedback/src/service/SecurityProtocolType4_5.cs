/*
 * Named protocol values that the service constructor casts to SecurityProtocolType for
 * ServicePointManager.
 */
namespace com.torlario.tms.feedback.service
{
    public enum SecurityProtocolType4_5
    {
        Ssl3 = 48,
        Tls = 192,
        Tls11 = 768,
        Tls12 = 3072
    }
}
