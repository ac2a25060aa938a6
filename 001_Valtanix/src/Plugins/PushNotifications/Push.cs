/*
 * Declares Push as a public class that has no members.
 */
namespace Valtanix.Plugins.PushNotifications
{
    public class Push
    {
    }
}
