/*
 * Holds daily reward lists keyed by string; each reward lazily builds a loot set from its reward
 * map and prefixes its icon with the game's configured image URL.
 */
using System.Collections.Generic;
using Renromex.Framework.Utils;
using Renromex.Framework.LiNK.SKU;

public class SKUDailyRewards {
    public Dictionary<string, List<SKUDailyReward>> rewards;
}

public class SKUDailyReward {
    public string icon;
    public Dictionary<string, string> rewards;
	
	private LootSet lootSet;


    public LootSet GetLootSet() {
		
		// Parsed once on the first call and cached, so later calls reuse the same set.
		if(lootSet == null)
		{
			lootSet = new LootSet(true, AnalyticsManager.LootSources.Event);
			if(rewards != null)
			{	
				LootImporterUtil.ParseLootSKU(rewards, lootSet);
			}
		}
		
		return lootSet.Clone();
    }

	public string Icon
	{
		get
		{
			if(icon == null)
				return null;
			
			return (NKDontDestroySingleton<SKUSettingsManager>.getSingleton()).GameConfig.imageUrlPrefix + this.icon;
		}
	}

    
}
