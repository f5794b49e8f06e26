/*
 * Offers a rewarded video for gold or gems. InitPane records the shop tab and sets the title, icon
 * and border. The button, wired once in Awake, shows the ad and credits the reward for that tab.
 * Reward amounts come from the ad settings, read at click time.
 */
using UnityEngine;
using Renromex.Framework.LiNK.SKU;
using Renromex.Framework.Utils;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;

public class ShopVideoPane : MonoBehaviour {
    public TextMeshProUGUI titleTxt;
    public Button viewBtn;
    public Image rewardImg;
    public List<Sprite> rewardSprites;
    ShopTab _currType;
    public Image borderImg;

    public TMPro.TextMeshProUGUI lblWatchVideoBtn;

    void Awake() {
        lblWatchVideoBtn.text = Localization.Instance.GetText("ShopItemDlg.ShopVideo.WatchVideoBtn", null);
        viewBtn.onClick.AddListener(ShowRewardVideoClicked);
    }

    /// <summary>
    /// Only Gold and Gems change the visuals, and rewardSprites must hold the gold icon at 0 and
    /// the gems icon at 1; other tabs keep the previous visuals but still store _currType.
    /// </summary>
    public void InitPane(ShopTab tab) {
        _currType = tab;

        switch (tab) {
            case ShopTab.Gold: {
                    titleTxt.text = Localization.Instance.GetText("ShopItemDlg.ShopVideo.WatchForGold", null);
                    rewardImg.sprite = rewardSprites[0];
                    borderImg.sprite = DataAsset.Instance.def.globalAssets.GetHeroRarityLargeBorderSprites(4);
                    break;
                }
            case ShopTab.Gems: {
                    titleTxt.text = Localization.Instance.GetText("ShopItemDlg.ShopVideo.WatchForGems", null);
                    rewardImg.sprite = rewardSprites[1];
                    borderImg.sprite = DataAsset.Instance.def.globalAssets.GetHeroRarityLargeBorderSprites(2);
                    break;
                }
            default:
                break;
        }
    }

    public void ShowRewardVideoClicked() {
        SKUAds adsSettings = NKDontDestroySingleton<SKUSettingsManager>.getSingleton().AdsSettings;
        // The callback credits a reward only on success; a Gems tab passes the gems amount here,
        // and every other tab passes the gold amount.
        NKDontDestroySingleton<AdsHelper>.getSingleton().ShowRewardedIfReady((result, errorMsg) => {
            if (result == true) {
                if (_currType == ShopTab.Gems) {
                    Secure.PlayerProfile.Instance.AddMetal((int)adsSettings.rewardedGemsAmount);
                } else if (_currType == ShopTab.Gold) {
                    Secure.PlayerProfile.Instance.AddGold((int)adsSettings.rewardedGoldAmount);
                } else {
                    // Reached when the ad succeeded but the tab is neither Gems nor Gold, so
                    // nothing is credited.
                    Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetText("ShopItemDlg.ShopVideo.NoReward", null), null);
                }
            } else {
                Menus.Instance.confirmDialog.ShowOk(errorMsg, null);
            }
        }, _currType.ToString(), _currType == ShopTab.Gems ? adsSettings.rewardedGemsAmount : adsSettings.rewardedGoldAmount);
    }


}
