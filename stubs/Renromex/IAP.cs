// Stand-in for the maker's store framework interface (Renromex.Framework.IAP.IDynamicStoreController) that the
// platform store controllers in src/Renromex/Framework/IAP implement: the check of a bought product with the
// account service before it is consumed.
using System;
using Renromex.LiNK.Errors;

namespace Renromex.Framework.IAP
{
    public interface IDynamicStoreController
    {
        /// <summary>Checks the purchase of productID (its store payload) and consumes it; the callback gets the error
        /// or whether it was valid.</summary>
        void consumeItem(Action<HttpError, bool> callback, string productID, string payload);
    }
}
