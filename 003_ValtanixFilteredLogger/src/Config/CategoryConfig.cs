/*
 * Declares CategoryConfig as a public class that has no members.
 */
namespace Valtanix.FilteredLogger.Config
{
    public class CategoryConfig
    {
    }
}
