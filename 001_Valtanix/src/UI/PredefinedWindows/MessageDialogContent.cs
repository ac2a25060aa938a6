/*
 * Declares MessageDialogContent as a public class that has no members.
 */
namespace Valtanix.UI.PredefinedWindows
{
    public class MessageDialogContent
    {
    }
}
