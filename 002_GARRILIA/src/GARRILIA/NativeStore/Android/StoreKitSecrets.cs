using System.Collections.Generic;

namespace GARRILIA.NativeStore.Android
{
    /// <summary>
    /// The public keys (base64 X.509) that sign the validation server's answers, by PM_IAP_VER_ID.
    /// None ships with the game, so no answer passes validation.
    /// </summary>
    internal static class StoreKitSecrets
    {
        internal static readonly Dictionary<string, string> PubKeys = new Dictionary<string, string>();
    }
}
