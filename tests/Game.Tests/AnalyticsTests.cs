using System;
using System.Collections.Generic;
using System.Linq;
using Renromex.Framework.LiNK.SKU;
using Renromex.Framework.Utils;
using Secure;
using UnityEngine;
using Xunit;

/// <summary>Reports reach the analytics collector and AppsFlyer, both of which write them to the log.</summary>
public class AnalyticsTests
{
    /// <summary>The log lines written while it is open.</summary>
    sealed class Log : IDisposable
    {
        public readonly List<string> lines = new List<string>();
        public Log() { Application.logMessageReceived += Add; }
        void Add(string line, string stack, LogType type) { lines.Add(line); }
        public void Dispose() { Application.logMessageReceived -= Add; }
        public string[] Starting(string start) { return lines.Where(l => l.StartsWith(start)).ToArray(); }
    }

    [Fact]
    public void ATrackedGameEventReachesTheReporter()
    {
        GameStart.ToMainMenu();
        GameStart.PastTutorial();
        PlayerProfile profile = PlayerProfile.Instance;
        profile.kitchen.SubtractFood(20);
        int missing = profile.kitchen.GetMissingFood();
        int gems = profile.metal;
        using (var log = new Log())
        {
            Menus.Instance.topBar.addFoodBtn.onClick.Invoke();
            Menus.Instance.buyConfirmDialog.buyBtn.onClick.Invoke();
            GameStart.Run(5);

            Assert.Equal(0, profile.kitchen.GetMissingFood());
            string report = Assert.Single(log.Starting("Analytics: foodBought"));
            Assert.Contains("amount_bought=" + missing + ", gems_spent=" + (gems - profile.metal) + ",", report);
            Assert.Contains("userId=no-link-" + profile.GUID, report);
        }
    }

    [Fact]
    public void AGoldPackBoughtWithGemsIsReportedAsGoldBought()
    {
        GameStart.ToMainMenu();
        GameStart.PastTutorial();
        PlayerProfile profile = PlayerProfile.Instance;
        int gold = profile.gold, gems = profile.metal;
        using (var log = new Log())
        {
            Menus.Instance.topBar.addGoldBtn.onClick.Invoke();
            ShopGemGoldPane pack = Menus.Instance.shopItemMenu.itemParent.GetComponentsInChildren<ShopGemGoldPane>()[0];
            pack.purchaseBtn.onClick.Invoke();
            Menus.Instance.buyConfirmDialog.buyBtn.onClick.Invoke();
            for (int i = 0; i < 10 && Menus.Instance.IsMenuOnTop("RewardItemsDialog"); i++)
            {
                Menus.Instance.rewardItemsDialog.DialogClicked();
                GameStart.Run(3);
            }

            int bought = profile.gold - gold;
            Assert.True(bought > 0);
            string report = Assert.Single(log.Starting("Analytics: buyGold"));
            Assert.Contains("{gold_amount=" + bought + ", gems_spent=" + (gems - profile.metal) + ",", report);
            Assert.True(gems > profile.metal);
        }
    }

    [Fact]
    public void AReportGoesToTheReporter_AppsFlyer_OrBoth_AsItsEventIsTracked_AndTheSessionStartsOnce()
    {
        using (var log = new Log())
        {
            GameStart.ToMainMenu();
            PlayerProfile profile = PlayerProfile.Instance;
            profile.AddLordXP(profile.data.def.formulas.GetLordLevelDef(2).totalFoodConsumed);
            profile.CompleteTutorialState(TutorialState.AdventureTutorial);
            profile.CompleteTutorialState(TutorialState.AdventureTutorial);
            GameStart.Run(5);

            Assert.Single(log.Starting("Analytics: startSession"));
            Assert.Single(log.Starting("Analytics: levelUpLord {new_level=2,"));
            Assert.Single(log.Starting("AppsFlyer: trackRichEvent levelUpLord {new_level=2,"));
            Assert.Single(log.Starting("AppsFlyer: trackRichEvent af_tutorial_completion"));
            Assert.Empty(log.Starting("Analytics: af_tutorial_completion"));
        }
    }

    [Fact]
    public void ARewardedVideoPlaysOnTheAdStandIn_AndPaysItsRewardOnce()
    {
        GameStart.ToMainMenu();
        GameStart.PastTutorial();
        PlayerProfile profile = PlayerProfile.Instance;
        int reward = NKDontDestroySingleton<SKUSettingsManager>.getSingleton().AdsSettings.rewardedGoldAmount;
        int gold = profile.gold;
        int video = profile.VideoID;
        using (var log = new Log())
        {
            Menus.Instance.topBar.addGoldBtn.onClick.Invoke();
            ShopVideoPane pane = Menus.Instance.shopItemMenu.itemParent.GetComponentsInChildren<ShopVideoPane>().Single();
            pane.viewBtn.onClick.Invoke();
            GameStart.Run(5);

            Assert.Equal(gold + reward, (int)profile.gold);
            Assert.Equal(video + 1, profile.VideoID);
            Assert.Single(log.Starting("Analytics: startVideoWatch {reward_type=Gold, reward_amount=" + reward + ", video_id=" + video + ","));
            Assert.Single(log.Starting("Analytics: endVideoWatch {video_id=" + video + ","));
        }
    }
}
