/*
 * Holds one shop tab's daily deal: RollNewDeal clears its flags and picks a random shop item of
 * that tab.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class DailyDeal {

	public ShopTab shopTab;
	public bool bought;
	public bool seen;
	public int shopItemID = -1;

	public DailyDeal(ShopTab shopTab) {
		this.shopTab = shopTab;
	}

	public void RollNewDeal() {
		bought = false;
		seen = false;
		List<ShopItemDef> availableShopItems = new List<ShopItemDef>();
		foreach(ShopItemDef item in DataAsset.Instance.def.shopItems) {
			if (item.shopTab == shopTab) {
				availableShopItems.Add(item);
			}
		}

		// Integer Range excludes the maximum, so the index is always valid for a non-empty list.
		this.shopItemID = availableShopItems[UnityEngine.Random.Range(0, availableShopItems.Count)].uid;
		
	}

	public void SetSeen() {
		if (seen) {
			return;
		}
		seen = true;
		Secure.PlayerProfile.Instance.CollectableChanged();
	}
}
