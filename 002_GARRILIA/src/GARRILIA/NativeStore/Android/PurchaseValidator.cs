/*
 * Checks a purchase with a remote server in a Unity coroutine. It POSTs a payload from the
 * subclass, retries once on a transport or HTTP error, then checks the signed reply. The reply is
 * accepted only if its RSA-SHA256 signature verifies and its "salt" field equals the salt the
 * payload was built with. Each result is sent to one of six events, chosen by product type and by
 * whether a subscription is being revalidated. Failure events carry args with a null dictionary
 * and a flag for a server-side failure.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Valtanix.Native;
using UnityEngine.Networking;
using Logger;
using Valtanix.Serialization.Json;
using PM.Utils;

namespace GARRILIA.NativeStore.Android
{
    internal abstract class PurchaseValidator
    {
        /// <summary>
        /// The number of requests made in total, so 2 means one retry.
        /// </summary>
        private const int MAX_ATTEMPTS = 2;
        /// <summary>
        /// The reply ends in a signature of exactly this many bytes, and everything before it is
        /// the JSON body.
        /// </summary>
        private const int SIGNATURE_LENGTH = 256;

		public event Action<PurchaseValidatorArgs> ValidatePurchaseSucceeded;
		public event Action<PurchaseValidatorArgs> ValidateSubscriptionSucceeded;
		public event Action<PurchaseValidatorArgs> RevalidateSubscriptionSucceeded;

		public event Action<PurchaseValidatorArgs, bool> ValidatePurchaseFailed;
		public event Action<PurchaseValidatorArgs, bool> ValidateSubscriptionFailed;
		public event Action<PurchaseValidatorArgs, bool> RevalidateSubscriptionFailed;

		/// <summary>
		/// Returns at once. The result arrives later through the events, on the coroutine host's
		/// update loop.
		/// </summary>
		public void ValidatePurchase(IPurchaseArgs args, bool revalidating = false)
		{
			Core.MonoBehaviourHost.StartCoroutine(ProcessValidation(args, revalidating));
		}

        /// <summary>
        /// The base versions give an empty URL and an empty payload with an empty salt. Subclasses
        /// override both.
        /// </summary>
        protected virtual string GetServerUrl()
        {
            return "";
        }

        protected virtual byte[] GetPayload(IPurchaseArgs args, out string salt)
        {
            salt = "";
            return new byte[0];
        }

		private IEnumerator ProcessValidation(IPurchaseArgs args, bool revalidating, int attempt = 0)
		{
            Log.Info("AndroidNativeStoreValidator::ProcessValidation");
            using (var request = new UnityWebRequest(GetServerUrl(), UnityWebRequest.kHttpVerbPOST))
            {
                string salt;
                request.uploadHandler = new UploadHandlerRaw(GetPayload(args, out salt));
                request.downloadHandler = new DownloadHandlerBuffer();
                // Each try builds a new payload and salt, and the salt from that try is the one
                // the reply is checked against.
                yield return request.SendWebRequest();
                if (request.isNetworkError || request.isHttpError)
                {
                    Log.Info("AndroidNativeStoreValidator::ProcessValidation Attempt " + attempt + " returned error: " + request.error);
                    // Attempt 0 fails → `attempt` becomes 1, which is less than 2, so a new
                    // coroutine retries. If attempt 1 fails → `attempt` becomes 2, and the failure
                    // events fire. The retry runs as a separate coroutine, so this one ends and
                    // disposes its request.
                    if (++attempt < MAX_ATTEMPTS)
                    {
                        Core.MonoBehaviourHost.StartCoroutine(ProcessValidation(args, revalidating, attempt));
                    }
                    else
                    {
						// The flag is true only for an HTTP error whose status code is exactly
						// 581. Network errors and other status codes pass false.
						bool serverError = !request.isNetworkError && request.responseCode == 581;
						if (args.ProductInfo.Type == ProductType.Subscription)
						{
							if (revalidating) {
							    if(RevalidateSubscriptionFailed != null) RevalidateSubscriptionFailed(new PurchaseValidatorArgs(args.PurchaseToken, null), serverError);
							}
							else {
							    if(ValidateSubscriptionFailed != null) ValidateSubscriptionFailed(new PurchaseValidatorArgs(args.PurchaseToken, null), serverError);
							}
						}
						else {
						    if(ValidatePurchaseFailed != null) ValidatePurchaseFailed(new PurchaseValidatorArgs(args.PurchaseToken, null), serverError);
						}
                    }
                }
                else
                {
                    // A 2xx reply that fails the signature or salt check is not retried. It goes
                    // straight to a failure event with the server flag set to true.
                    ProcessResponse(request, args, salt, revalidating, attempt);
                }
            }
		}

		private void ProcessResponse(UnityWebRequest request, IPurchaseArgs args, string salt, bool revalidating, int attempt = 0)
		{
			Dictionary<string, object> jsonDict;
            if (ValidateResponse(request.downloadHandler.data, salt, out jsonDict))
			{
                Log.Info("AndroidNativeStoreValidator::ProcessResponse Attempt " + attempt + " succeeded");
				if (args.ProductInfo.Type == ProductType.Subscription) {
				    if (revalidating) {
				        if(RevalidateSubscriptionSucceeded != null) RevalidateSubscriptionSucceeded(new PurchaseValidatorArgs(args.PurchaseToken, jsonDict));
				    }
				    else {
				        if(ValidateSubscriptionSucceeded != null) ValidateSubscriptionSucceeded(new PurchaseValidatorArgs(args.PurchaseToken, jsonDict));
				    }
				}
				else {
				    if(ValidatePurchaseSucceeded != null) ValidatePurchaseSucceeded(new PurchaseValidatorArgs(args.PurchaseToken, jsonDict));
				}
			}
			else
			{
                Log.Info("AndroidNativeStoreValidator::ProcessResponse Attempt " + attempt + " failed at response validation");
				if (args.ProductInfo.Type == ProductType.Subscription) {
				    if (revalidating) {
				        if(RevalidateSubscriptionFailed != null) RevalidateSubscriptionFailed(new PurchaseValidatorArgs(args.PurchaseToken, null), true);
				    } else {
				        if(ValidateSubscriptionFailed != null) ValidateSubscriptionFailed(new PurchaseValidatorArgs(args.PurchaseToken, null), true);
				    }
				}
				else {
				    if(ValidatePurchaseFailed != null) ValidatePurchaseFailed(new PurchaseValidatorArgs(args.PurchaseToken, null), true);
				}
			}
		}

		private bool ValidateResponse(byte[] data, string salt, out Dictionary<string, object> jsonDict)
		{
			// Replies of 256 bytes or fewer cannot hold both JSON and a signature and are
			// rejected. For example, 300 bytes split into 44 bytes of JSON and 256 bytes of
			// signature.
			if (data.Length > SIGNATURE_LENGTH)
			{
				var key = "123";
				// The plugin parameter names which entry in `PubKeys` to use. If that entry is
				// missing, the built-in default string is passed to the verifier.
				var keyLocation = PluginManager.GetParameter("PM_IAP_VER_ID");
				if (StoreKitSecrets.PubKeys.ContainsKey(keyLocation))
					key = StoreKitSecrets.PubKeys[keyLocation];
				var jsonLength = data.Length - SIGNATURE_LENGTH;
				var json = data.Take(jsonLength).ToArray();
                var signature = data.Skip(jsonLength).ToArray();
                if (PMSecurityUtils.VerifyRSADataWithSHA256(json, signature, key))
				{
					jsonDict = Json.DeserializeFromString<Dictionary<string, object>>(Encoding.UTF8.GetString(json));
					object retSalt;
					// A "salt" field that is missing or not a string fails the match. `jsonDict`
					// is still set, even when this returns false.
					return jsonDict.TryGetValue("salt", out retSalt) && salt.Equals(retSalt as string);
				}
			}
			jsonDict = null;
			return false;
		}
    }
}
