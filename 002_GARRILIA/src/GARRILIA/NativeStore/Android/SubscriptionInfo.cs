/*
 * Holds one subscription's expiry, active flag, trial state and previous purchase token, built
 * from the validation server's JSON object, from a string saved earlier by GetDataString, or as a
 * copy of another instance. Update copies another instance's fields in and, when offline, turns
 * Active off once the expiry has passed. GetDataString and the string constructor round-trip the
 * expiry as UTC ticks, and Active is not saved in that string: it is worked out again from the
 * clock.
 */
using System;
using System.Collections.Generic;
using Valtanix.Native;

namespace GARRILIA.NativeStore.Android
{
    /// <summary>
    /// A subscription's state as the validation server last told it; without a server answer it
    /// stays active only until its expiry date.
    /// </summary>
    internal class SubscriptionInfo : ISubscriptionInfo
    {
        public DateTime ExpiryDate { get; private set; }
        public bool Active { get; private set; }
        public SubscriptionTrialState TrialState { get; private set; }
        public string PreviousPurchaseToken { get; private set; }

        /// <summary>
        /// The server's "subscription" object: expiryTime (ms since 1970, UTC), active, trialState
        /// (0 unknown, 1 active, 2 used) and previousPurchaseToken.
        /// </summary>
        internal SubscriptionInfo(Dictionary<string, object> json)
        {
            object value;
            // Only a double is taken; a missing or differently typed expiryTime leaves ExpiryDate
            // at DateTime.MinValue. For example, 86400000 gives one day after 1970-01-01 UTC.
            if (json.TryGetValue("expiryTime", out value) && value is double)
                ExpiryDate = DateTime.UnixEpoch.AddMilliseconds((double)value);
            Active = json.TryGetValue("active", out value) && value is bool && (bool)value;
            if (json.TryGetValue("trialState", out value) && value is double)
                TrialState = (SubscriptionTrialState)(int)(double)value;
            if (json.TryGetValue("previousPurchaseToken", out value))
                PreviousPurchaseToken = value as string;
        }

        /// <summary>
        /// Reads what GetDataString wrote: "expiryTicks,trialState,previousToken".
        /// </summary>
        internal SubscriptionInfo(string data)
        {
            // The limit of three parts keeps commas inside the token, so "123,1,abc,def" gives the
            // token "abc,def".
            var parts = data.Split(new[] { ',' }, 3);
            ExpiryDate = new DateTime(long.Parse(parts[0]), DateTimeKind.Utc);
            TrialState = (SubscriptionTrialState)int.Parse(parts[1]);
            PreviousPurchaseToken = parts.Length > 2 ? parts[2] : "";
            // The saved string holds no active flag, so it follows the clock alone.
            Active = ExpiryDate > DateTime.UtcNow;
        }

        internal SubscriptionInfo(SubscriptionInfo info, bool online)
        {
            Update(info, online);
        }

        internal void Update(SubscriptionInfo info, bool online)
        {
            if (info != null)
            {
                ExpiryDate = info.ExpiryDate;
                Active = info.Active;
                TrialState = info.TrialState;
                PreviousPurchaseToken = info.PreviousPurchaseToken;
            }
            // Offline, Active can only turn off; a copied true becomes false once ExpiryDate is
            // past.
            if (!online)
                Active = Active && ExpiryDate > DateTime.UtcNow;
        }

        internal string GetDataString()
        {
            return string.Join(",", ExpiryDate.Ticks, (int)TrialState, PreviousPurchaseToken);
        }
    }
}
