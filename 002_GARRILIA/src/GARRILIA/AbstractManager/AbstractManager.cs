namespace GARRILIA.AbstractManager
{
    /// <summary>
    /// Base of the SDK's managers.
    /// </summary>
    public abstract class AbstractManager
    {
    }
}
