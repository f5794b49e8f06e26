/*
 * Popup that sets a chest's name as its title and passes the chest's loot set to a rewards panel;
 * Show and Hide only toggle its GameObject.
 */
using UnityEngine;
using System;
using TMPro;

public class ChestContentsPopup : MonoBehaviour {
    public TextMeshProUGUI titleTxt;
    public BRewardItemsPanel itemRewardsPanel;

    public void Show() {
        gameObject.SetActive(true);
    }

    public void Hide() {
        gameObject.SetActive(false);
    }

    public void SetContents(String chestName, LootSet lootSet) {
        titleTxt.text = chestName;

        itemRewardsPanel.DisplayRewards(lootSet);
    }
}
