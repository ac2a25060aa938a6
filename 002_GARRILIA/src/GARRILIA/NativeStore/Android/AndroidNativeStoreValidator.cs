using System;
using System.Collections.Generic;
using System.Text.Json;
using Valtanix.Native;

namespace GARRILIA.NativeStore.Android
{
    /// <summary>
    /// Sends the store's receipt to the validation server named by the PM_PUVER_URL parameter.
    /// </summary>
    internal class AndroidNativeStoreValidator : PurchaseValidator
    {
        protected override string GetServerUrl()
        {
            return PluginManager.GetParameter("PM_PUVER_URL");
        }

        /// <summary>
        /// JSON with the product, the token, the store's receipt and signature, and a fresh salt the
        /// answer must echo.
        /// </summary>
        protected override byte[] GetPayload(IPurchaseArgs args, out string salt)
        {
            salt = Guid.NewGuid().ToString("N");
            var receipt = args as IAndroidPurchaseArgs;
            return JsonSerializer.SerializeToUtf8Bytes(new Dictionary<string, string>
            {
                { "productId", args.ProductInfo.ProductId },
                { "purchaseToken", args.PurchaseToken },
                { "originalJson", receipt != null ? receipt.OriginalJson : null },
                { "signature", receipt != null ? receipt.Signature : null },
                { "salt", salt },
            });
        }
    }
}
