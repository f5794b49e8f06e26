/*
 * Runs a chest-opening dialog. Open shows the visual for the chest type, builds and rolls the
 * loot, fills the reward panel and hides it, and records the chest in the profile as unclaimed.
 * Clicks then move through a small state machine. The first click reveals the panel and triggers
 * the open animation, and the animation's finished event starts the item reveal. Later clicks
 * finish or page through reward groups. After the last group, the loot is applied, the unclaimed
 * record is removed, the profile is saved and the dialog hides. When started through
 * OpenForUnclaimedChest, it then takes the next queued chest.
 */
using UnityEngine;
using deVoid.UIFramework;
using TMPro;
using System.Collections.Generic;
using System;

public class ChestOpenDialog : Menu
{
    public TextMeshProUGUI titleTxt;
    public BRewardItemsPanel rewardItemsPanel;
    public BChestOpen chestOpen;
    public List<BChestOpen> battleChestsOpen;
    /// <summary>
    /// Delay handed to rewardItemsPanel.StartAnimation between items; the same value is used for
    /// the first reveal and for every later group.
    /// </summary>
    public float timeBetweenItems = 0.5f;

    LootSet loot;
    TreasureChestType chestType;
    /// <summary>
    /// Click state, reset by Open: chestOpened is set by the first click, and animationFinished by
    /// the chest's open animation; later clicks do nothing until both are true.
    /// </summary>
    bool chestOpened;
    bool animationFinished;
    bool isBattleChest;
    int chestUniqueID;
    /// <summary>
    /// Open clears this flag, so it stays true only when OpenForUnclaimedChest called Open, and it
    /// decides whether closing pulls the next queued chest.
    /// </summary>
    bool openedForUnclaimedChest;

    void Awake()
    {
        // The non-battle chest visual is subscribed once for the dialog's lifetime; battle chest
        // visuals are subscribed per Open according to chest type.
        chestOpen.OpenAnimationFinishedEvent += OpenChestAnimationFinished;
    }

    public void DialogClicked()
    {
        rewardItemsPanel.gameObject.SetActive(true);
        if (!chestOpened)
        {
            chestOpened = true;
            rewardItemsPanel.PrepAnimation();
            if (!isBattleChest)
            {
                // Battle chest visuals are not triggered here; their finished event arrives on its
                // own and calls back into this method.
                chestOpen.TriggerOpenChest();
            }
        }
        else if(animationFinished)
        {
            // The first click after the reveal starts only skips to the end of the current group,
            // and the next click pages or closes.
            if(!rewardItemsPanel.IsAnimationFinished())
            {
                rewardItemsPanel.ForceAnimationFinish();
            }
            else if(rewardItemsPanel.IsThereMoreRewardsToDisplay())
            {
                rewardItemsPanel.LoadNextGroup();
                rewardItemsPanel.PrepAnimation();
                rewardItemsPanel.StartAnimation(timeBetweenItems);
            }
            else
            {
                foreach(BChestOpen open in battleChestsOpen)
                {
                    if (chestType == TreasureChestType.BattleChestCommon)
                    {
                        battleChestsOpen[0].OpenAnimationFinishedEvent -= OpenChestAnimationFinished;
                    }
                    else if (chestType == TreasureChestType.BattleChestRare)
                    {
                        battleChestsOpen[1].OpenAnimationFinishedEvent -= OpenChestAnimationFinished;
                    }
                    else if (chestType == TreasureChestType.BattleChestEpic)
                    {
                        battleChestsOpen[2].OpenAnimationFinishedEvent -= OpenChestAnimationFinished;
                    }
                }

                // Loot is applied only after the final group is dismissed, and the removal uses
                // the id recorded in Open, so until then the chest stays in the profile's
                // unclaimed list.
                loot.Apply();
                //Remove unclaimed reward from list since it's claimed
                Secure.PlayerProfile.Instance.rewardItems.RemoveUnclaimedTresureChest(chestUniqueID);
                Secure.PlayerProfile.Instance.Save(true);

                Hide();

                //Open another chest if needed
                if(openedForUnclaimedChest)
                {
                    // The chain stops once HasUnclaimedTreasureChests reports none left.
                    OpenForUnclaimedChest();
                }
            }
        }
    }

    public void OpenForUnclaimedChest()
    {
        if (Secure.PlayerProfile.Instance.rewardItems.HasUnclaimedTreasureChests())
        {
            // The oldest queued chest is taken out before Open, because Open adds it back under a
            // fresh unique id.
            UnclaimedTreasureChest chest = Secure.PlayerProfile.Instance.rewardItems.unclaimedTreasureChests[0];
            Secure.PlayerProfile.Instance.rewardItems.unclaimedTreasureChests.RemoveAt(0);
            Open(chest.type, chest.name, chest.lootSet);
            // Set after Open because Open resets it to false.
            openedForUnclaimedChest = true;
        }
    }

    public void Open(TreasureChestType chestType, string chestName, LootSet chestLoot)
    {
        openedForUnclaimedChest = false;
        Show();
        this.chestType = chestType;
        chestOpened = false;
        animationFinished = false;
        titleTxt.text = chestName;
        // Every chest visual is hidden before the one for this type is enabled; battleChestsOpen
        // indexes 0, 1 and 2 map to Common, Rare and Epic, so the list needs at least three
        // entries.
        chestOpen.gameObject.SetActive(false);
        foreach (BChestOpen open in battleChestsOpen)
        {
            open.gameObject.SetActive(false);
        }

        switch (chestType)
        {
            case TreasureChestType.BattleChestCommon:
                battleChestsOpen[0].OpenAnimationFinishedEvent += OpenChestAnimationFinished;
                battleChestsOpen[0].gameObject.SetActive(true);
                isBattleChest = true;
                break;
            case TreasureChestType.BattleChestRare:
                battleChestsOpen[1].OpenAnimationFinishedEvent += OpenChestAnimationFinished;
                battleChestsOpen[1].gameObject.SetActive(true);
                isBattleChest = true;
                break;
            case TreasureChestType.BattleChestEpic:
                battleChestsOpen[2].OpenAnimationFinishedEvent += OpenChestAnimationFinished;
                battleChestsOpen[2].gameObject.SetActive(true);
                isBattleChest = true;
                break;

            default:
                chestOpen.ShowTreasureChest(chestType);
                chestOpen.gameObject.SetActive(true);
                isBattleChest = false;
                break;
        }

        chestLoot.lootSource = Singleton<AnalyticsManager>.singleton.GetLootSourceFromChestType(chestType);
        // The loot is converted with the default config, recipe loot for this chest type is added,
        // and then it is sorted, so one object is displayed, applied and stored.
        loot = chestLoot.Convert(LootSetConvertConfig.CreateDefault());
        DataAsset.Instance.def.loot.RollRecipeLoot(chestType, loot);
        loot.SortLoot();

        rewardItemsPanel.DisplayRewards(loot);
        // The panel is filled and fast-forwarded while hidden; the first click shows it and
        // PrepAnimation resets it for playback.
        rewardItemsPanel.SkipAnimation();
        rewardItemsPanel.gameObject.SetActive(false);

        //Add this unclaimed reward to the list
        chestUniqueID = Secure.PlayerProfile.Instance.rewardItems.AddUnclaimedTreaureChest(chestType, chestName, loot);
    }

    public void OpenChestAnimationFinished()
    {
        animationFinished = true;
        rewardItemsPanel.StartAnimation(timeBetweenItems);
        if (isBattleChest)
        {
            // For battle chests this acts as a click: if the player has not clicked yet, it
            // reveals the panel and marks the chest opened; otherwise it finishes the reward
            // animation at once.
            DialogClicked();
        }
    }
}
