using UnityEngine;

namespace GARRILIA.NativeStore.Android
{
    /// <summary>
    /// The Android store: its Java peer is the billing plugin, which answers on the object it names.
    /// </summary>
    public class AndroidNativeStoreService : NativeStoreService
    {
        private const string JAVA_CLASS_NAME = "com.garrilia.nativestore.NativeStore";

        public override void Initialize()
        {
            base.Initialize();
            CreateJavaObject(JAVA_CLASS_NAME);
            var receiver = new GameObject(gameObjectName);
            Object.DontDestroyOnLoad(receiver);
            var store = receiver.AddComponent<NativeStoreComponent<AndroidNativeStoreValidator, PurchaseInfo>>();
            store.Service = this;
            component = store;
        }
    }
}
