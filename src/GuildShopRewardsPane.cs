/*
 * Extends the pane for items whose loot set is shown as rewards. A single reward takes its title
 * and text from the loot entry; a multi-reward pack uses the pack title, formatted rewards and one
 * entry of rewardItemsPanels. That entry is picked by loot count, so the list needs an index for
 * count minus one.
 */
using UnityEngine;
using System.Collections.Generic;
using SmartLocalization;

public class GuildShopRewardsPane : GuildShopPane {

	public List<BRewardItemsPanel> rewardItemsPanels;
	
	protected override void UpdateSpendModeClaimVis() {
		base.UpdateSpendModeClaimVis();
		LootSet lootSet = guildShopItem.skuItem.GetLootSet();
		BRewardItemsPanel rewardsPanel = rewardItemsPanels[lootSet.loot.Count - 1];
		rewardsPanel.gameObject.SetActive(!guildShopItem.IsSoldOut() && lootSet.loot.Count > 1);
	}
	
	public override void Init(GuildShopItem guildShopItem) {
		base.Init(guildShopItem);
		LootSet lootSet = guildShopItem.skuItem.GetLootSet();
		BRewardItemsPanel rewardsPanel = rewardItemsPanels[lootSet.loot.Count - 1];
		rewardsPanel.gameObject.SetActive(!this.guildShopItem.IsSoldOut() && lootSet.loot.Count > 1);
		if(lootSet.loot.Count == 1)
		{
			titleTxt.text = (lootSet.loot[0].GetItemTitle ());
			if(string.IsNullOrEmpty(titleTxt.text))
			{
				titleTxt.text = lootSet.loot[0].GetItemMessage();
			}
			if(lootSet.loot[0].GetQuantity() > 1)
			{
				// Quantities above one are prefixed in the form "<ToIntKM of quantity> x <title>".
				titleTxt.text = StrUtil.ToIntKM(lootSet.loot[0].GetQuantity()) + " x " + titleTxt.text;
			}
			// When the message stood in for an empty title, the description is cleared so the text
			// is not shown twice.
			if(string.IsNullOrEmpty(lootSet.loot[0].GetItemTitle())) {
				descTxt.text = string.Empty;
			} else {
				descTxt.text = lootSet.loot[0].GetItemMessage();
			}
		} else {
			rewardsPanel.DisplayRewards (lootSet);
			rewardsPanel.SkipAnimation();
			titleTxt.text = Localization.Instance.GetText("GuildShopItem.GuildPack.Title");
			descTxt.text = lootSet.FormatRewards();
		}
	}
}
