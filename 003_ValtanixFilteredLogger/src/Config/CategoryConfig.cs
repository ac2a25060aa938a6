namespace Valtanix.FilteredLogger.Config
{
    public class CategoryConfig
    {
        public string Name;
        public Severity TypeFilter;
    }
}
