/*
 * Builds a read-only record from a dictionary of parsed JSON values, reading three optional keys.
 * A missing key, or a value of the wrong type, leaves that property at its default.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GARRILIA.NativeStore.Android
{
    /// <summary>
    /// The validation server's answer for one purchase token; with no answer (null json) only the
    /// token is set.
    /// </summary>
    internal class PurchaseValidatorArgs
    {
        public string PurchaseToken { get; private set; }
        public string BaseCost { get; private set; }
        public bool Sandboxed { get; private set; }
        public SubscriptionInfo Subscription { get; private set; }

        public PurchaseValidatorArgs(string purchaseToken, Dictionary<string, object> json)
        {
            PurchaseToken = purchaseToken;
            if (json == null) return;
            object value;
            if (json.TryGetValue("baseCost", out value))
                BaseCost = Convert.ToString(value, CultureInfo.InvariantCulture);
            // Only a real bool true counts; the string "true" or a missing key gives false.
            Sandboxed = json.TryGetValue("sandboxed", out value) && value is bool && (bool)value;
            // A subscription value that is not an object is ignored, leaving Subscription null.
            if (json.TryGetValue("subscription", out value) && value is Dictionary<string, object>)
                Subscription = new SubscriptionInfo((Dictionary<string, object>)value);
        }
    }
}
