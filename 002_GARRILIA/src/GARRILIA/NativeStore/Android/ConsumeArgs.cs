using UnityEngine;

namespace GARRILIA.NativeStore.Android
{
    /// <summary>
    /// The Java side's consume result: the product and the purchase token it consumed.
    /// </summary>
    internal class ConsumeArgs
    {
        public string ProductId { get; private set; }
        public string PurchaseToken { get; private set; }

        public ConsumeArgs(AndroidJavaObject javaObject)
        {
            ProductId = javaObject.Get<string>("productId");
            PurchaseToken = javaObject.Get<string>("purchaseToken");
        }
    }
}
