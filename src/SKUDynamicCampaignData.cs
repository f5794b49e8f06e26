/*
 * Turns serialized campaign strings keyed by SKU id into campaign assets, dropping any whose asset
 * id duplicates one already kept. Init must run after baseData is filled, and it rebuilds
 * dynamicCampaigns from scratch on each call.
 */
using System.Collections.Generic;

public class SKUDynamicCampaignData
{
    public Dictionary<string, SKUDynamicA> baseData;
    public Dictionary<string, DynamicCampaignAsset> dynamicCampaigns;

    public void Init()
    {
        dynamicCampaigns = new Dictionary<string, DynamicCampaignAsset>();
        dynamicCampaigns.Clear();
        foreach (string key in baseData.Keys) {
            string data = baseData[key].data;
            DECampaign deCampaign = DECampaign.Deserialize(data);

            DynamicCampaignAsset dynamicAsset = deCampaign.CreateCampaignAsset();			
            // Records the baseData key on the asset it was built from.
            dynamicAsset.skuID = key;

            bool isIdUsed = false;
            // Linear scan over the assets kept so far; the first asset with a given id wins in
            // dictionary enumeration order, and later ones are only logged.
            foreach (DynamicCampaignAsset fastAsset in dynamicCampaigns.Values)
            {
                if (fastAsset.id == dynamicAsset.id)
                {
                    UnityEngine.Debug.LogWarning("Id already used: " + fastAsset.CampaignName + " " + dynamicAsset.CampaignName + " " + fastAsset.id);
                    isIdUsed = true;
                    break;
                }
            }
            if (!isIdUsed)
            {
                dynamicCampaigns[key] = dynamicAsset;
            }
        }
    }
}

public class SKUDynamicA
{
	public string data;
}
