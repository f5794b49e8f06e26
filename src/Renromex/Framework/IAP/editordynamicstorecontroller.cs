/*
 * Completes every consume at once with no error and a valid result, and returns no receipt for any
 * payload.
 */
using System;
using Renromex.LiNK.Errors;

namespace Renromex.Framework.IAP
{
    public class EditorDynamicStoreController : IDynamicStoreController
    {
        public EditorDynamicStoreController()
        {
        }

        public void consumeItem(Action<HttpError, bool> callback, string productID, string payload)
        {
            callback(null, true);
        }

        public string getReceipt(string payload)
        {
            return null;
        }
    }
}
