/*
 * Holds one store product's ids and localised price; -1 and empty strings mean not yet filled.
 */
namespace Renromex.Framework.IAP
{
    public class StoreItem
    {
        public int id = -1;
        public float localisedCost = -1f;
        public string costDisplay = string.Empty;
        public string platformID = string.Empty;
        public string currency = string.Empty;
    }
}
