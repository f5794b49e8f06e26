/*
 * A campaign defined at runtime. It stores the SKU, icon names and party limits, takes its name
 * from deCampaign, and turns icon names into full image URLs.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Renromex.Framework.LiNK.SKU;
using Renromex.Framework.Utils;

public class DynamicCampaignAsset : CampaignAsset
{
	public string skuID;
	public string icon;
	public string lockedIcon;

    public int minKeeperLevel;
    public int maxPartySize;

    public int maxHeroes;
	public int maxMonsters;
	public int maxMachines;
    /// <summary>
    /// Stays null unless assigned.
    /// </summary>
    public List<UnitCode> requiredHeroes = null;

	public DECampaign deCampaign;

	public override string CampaignName
	{
		get
		{
			return this.deCampaign.GetCampaignName();
		}
	}

	public string Icon
	{
		get
		{
            if (icon == null)
            {
                return null;
            }

			// The URL is the configured imageUrlPrefix plus the stored name. A null name returns
			// null rather than a bare prefix.
			return Renromex.Framework.Utils.NKDontDestroySingleton<SKUSettingsManager>.getSingleton().GameConfig.imageUrlPrefix + this.icon;
		}
	}

	public string LockedIcon
	{
		get
		{
            if (lockedIcon == null)
            {
                return null;
            }
			return Renromex.Framework.Utils.NKDontDestroySingleton<SKUSettingsManager>.getSingleton().GameConfig.imageUrlPrefix + this.lockedIcon;
		}
	}

}
