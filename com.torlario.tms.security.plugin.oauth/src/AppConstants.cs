/*
 * Makes the Outlook settings reachable under the AppConstants name through inheritance.
 */
namespace com.torlario.tms.security.plugin.oauth
{
    public class AppConstants : KeyCloakOutlook
    {
    }
}
