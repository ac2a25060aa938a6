namespace GARRILIA.NativeStore.Android
{
    /// <summary>
    /// The scene object that receives the Java side's messages for a NativeStoreService.
    /// </summary>
    internal interface INativeStoreComponent
    {
    }
}
