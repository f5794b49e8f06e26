using UnityEngine;
using UnityEngine.UI;

using TMPro;

using System;
using Secure;

public class RewardItemsDialog : Menu
{

    public float timeBetweenItems = 0.25f;
    public TextMeshProUGUI titleTxt;
    public Image rewardImg;
    public BRewardItemsPanel rewardItemsPanel;

    LootSet currentLoot = null;
    int lootUniqueID;

    override public void BackClicked()
    {
        DialogClicked();
    }

    public void DialogClicked()
    {

        if (!rewardItemsPanel.IsAnimationFinished())
            rewardItemsPanel.ForceAnimationFinish();
        else
        {
            if (rewardItemsPanel.IsThereMoreRewardsToDisplay())
            {
                rewardItemsPanel.LoadNextGroup();
                rewardItemsPanel.PrepAnimation();
                rewardItemsPanel.StartAnimation(timeBetweenItems);
            }
            else
            {
                //first remove this unclaimed loot reward
                Secure.PlayerProfile.Instance.rewardItems.RemoveUnclaimedLoot(lootUniqueID);

                //apply the last displayed reward group
                try
                {
                    currentLoot.Apply();
                }
                catch (Exception)
                {

                    Hide();
                    //reward ntot applied, have player contact support
                    Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetText("StoreDlg.ItemPurchaseFailed"));
                    return;
                }

                Secure.PlayerProfile.Instance.Save(true);

                if (Secure.PlayerProfile.Instance.rewardItems.HasUnclaimedLoot())
                {
                    UnclaimedLoot ul = Secure.PlayerProfile.Instance.rewardItems.unclaimedLoot[0];

                    Secure.PlayerProfile.Instance.rewardItems.unclaimedLoot.RemoveAt(0);

                    Reset(ul.lootSet, ul.name);
                }
                else
                    Hide();
            }
        }
    }

    //display unclaimed loot
    public void OpenForUnclaimedLoot()
    {
        UnclaimedLoot ul = Secure.PlayerProfile.Instance.rewardItems.unclaimedLoot[0];
        Secure.PlayerProfile.Instance.rewardItems.unclaimedLoot.RemoveAt(0);
        Open(ul.lootSet, ul.name);
    }

    //use if dialog is show for the first time in queue of rewards to show, else use Reset
    public void Open(LootSet loot, String titleStr)
    {
        Show();

        Reset(loot, titleStr);

    }

    //use if dialog is already display, to work on the next loot set in queue
    public void Reset(LootSet loot, string titleStr)
    {
        titleTxt.text = titleStr;

        try
        {
            currentLoot = loot.Convert(LootSetConvertConfig.CreateDefault());
        }
        catch (Exception)
        {
            Hide();
            //reward ntot applied, have player contact support
            Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetText("StoreDlg.ItemPurchaseFailed"));
            return;
        }

        rewardItemsPanel.DisplayRewards(currentLoot);

        rewardItemsPanel.PrepAnimation();
        rewardItemsPanel.StartAnimation(timeBetweenItems);
        lootUniqueID = Secure.PlayerProfile.Instance.rewardItems.AddUnclaimedLoot(titleStr, currentLoot);
    }
}
