/*
 * Verifies iOS purchases through the server: the payload itself serves as the receipt, and
 * consumeItem passes it with the product id to Payment_VerifyIos and forwards the result
 * unchanged.
 */
using System;
using Renromex.LiNK.Errors;
using Renromex.LiNK;
using Renromex.Framework.Utils;
using Renromex.Players;

namespace Renromex.Framework.IAP
{
    public class IOSStoreController2 : IDynamicStoreController
    {
        public IOSStoreController2()
        {

        }

        public string getReceipt (string payload)
		{
			return payload;
		}

		public void consumeItem (Action<HttpError, bool> callback, string productID, string payload)
		{
			var nkLiNK = NKDontDestroySingleton<TKProfileService>.getSingleton().LiNK;
			nkLiNK.Payment_VerifyIos.Call (payload, productID, false,
				(HttpError error, bool valid) => {
					callback (error, valid);
				});
		}
	}
}
