/*
 * Handles Android purchases for the dynamic store: getReceipt pulls the json entry out of a JSON
 * payload, and consumeItem sends that entry with the signature to the server for verification,
 * then consumes the product locally only when the server reports it valid.
 */
using System.Collections.Generic;
using Renromex.Framework.Utils;
using Renromex.Framework.Utils.MiniJSON;
using System;
using Renromex.LiNK.Errors;
using Renromex.Players;
using Renromex.LiNK.DataModels;

namespace Renromex.Framework.IAP
{
    public class AndroidStoreController : IDynamicStoreController
    {
        public AndroidStoreController()
        {
        }

        public string getReceipt(string payload)
        {
            string json = null;
            // Returns null when the payload has no json key.
            Dictionary<string, System.Object> dict = MiniJSON.Json.Deserialize(payload) as Dictionary<string, System.Object>;
            if (dict.ContainsKey("json"))
                json = dict["json"].ToString();
            return json;
        }

        public void consumeItem(System.Action<HttpError, bool> callback, string productID, string payload)
        {
            string obfuscatedAccountID = string.Empty;
            string signature = string.Empty;
            // Both values default to empty strings when their keys are absent and are sent as they
            // are.
            Dictionary<string, System.Object> userPayloadDict =
                MiniJSON.Json.Deserialize(payload) as Dictionary<string, System.Object>;
            if (userPayloadDict.ContainsKey("json"))
                obfuscatedAccountID = userPayloadDict["json"].ToString();
            if (userPayloadDict.ContainsKey("signature"))
                signature = userPayloadDict["signature"].ToString();

            var nkLiNK = NKDontDestroySingleton<TKProfileService>.getSingleton().LiNK;
            nkLiNK.Payment_VerifyAndroid.Call(obfuscatedAccountID, signature, productID, false,
                (HttpError error, bool valid) =>
                {
                    // The callback runs before the local consume, for both valid and invalid
                    // results.
                    callback(error, valid);
                    if (valid)
                    {
                        SA_Singleton<AndroidInAppPurchaseManager>.Instance.Consume(productID);
                    }
                });
        }

    }
}
