/*
 * Serializable pairing of a campaign SKU id with a party.
 */
using UnityEngine;
using System;

namespace Secure
{
    [Serializable]
    public class DynamicCampaignParty
    {
        public string skuID;
        public Party party;
    }
}
