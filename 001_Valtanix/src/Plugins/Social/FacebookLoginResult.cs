/*
 * Declares FacebookLoginResult as a public class that has no members.
 */
namespace Valtanix.Plugins.Social
{
    public class FacebookLoginResult
    {
    }
}
