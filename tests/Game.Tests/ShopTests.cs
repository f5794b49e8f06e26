using System.Linq;
using Secure;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests
{
    static PlayerProfile Profile { get { return PlayerProfile.Instance; } }

    static T[] OpenShopTab<T>(Button tab) where T : Component
    {
        Menus.Instance.topBar.shopBtn.onClick.Invoke();
        tab.onClick.Invoke();
        GameStart.Run(3);
        return Menus.Instance.shopItemMenu.itemParent.GetComponentsInChildren<T>();
    }

    static void ClickThroughRewards()
    {
        for (int i = 0; i < 10 && Menus.Instance.IsMenuOnTop("RewardItemsDialog"); i++)
        {
            Menus.Instance.rewardItemsDialog.DialogClicked();
            GameStart.Run(3);
        }
    }

    [Fact]
    public void AGoldPurchaseTakesTheGold_AndGrantsThePack()
    {
        GameStart.ToMainMenu();
        GameStart.PastTutorial();
        int exceptions = EngineLoop.exceptionCount;
        ShopBasicPane pack = OpenShopTab<ShopBasicPane>(Menus.Instance.shopMenu.trainingPackBtn).Single(pane => pane.GetType() == typeof(ShopBasicPane));
        int gold = Profile.gold, tp = Profile.trainingPoints;

        pack.purchaseBtn.onClick.Invoke();
        Menus.Instance.buyConfirmDialog.buyBtn.onClick.Invoke();
        Assert.Equal(gold - 2000, (int)Profile.gold);
        Assert.True(Menus.Instance.IsMenuOnTop("RewardItemsDialog"));
        ClickThroughRewards();

        Assert.Equal(tp + 200, (int)Profile.trainingPoints);
        Assert.True(Menus.Instance.IsMenuOnTop("ShopItemMenu"));
        Assert.Equal(exceptions, EngineLoop.exceptionCount);
    }

    [Fact]
    public void ARealMoneyPurchaseGoesToTheStore_WhichAnswersUnpaid_AndNothingIsGranted()
    {
        GameStart.ToMainMenu();
        GameStart.PastTutorial();
        ShopGemGoldPane gemPack = OpenShopTab<ShopGemGoldPane>(Menus.Instance.shopMenu.gemsBtn).First();
        int gems = Profile.metal, gold = Profile.gold;

        gemPack.purchaseDollarsBtn.onClick.Invoke();
        GameStart.Run(10);

        Assert.Equal(gems, (int)Profile.metal);
        Assert.Equal(gold, (int)Profile.gold);
        Assert.False(Menus.Instance.IsMenuInStack("RewardItemsDialog"));
        Assert.Empty(Profile.rewardItems.unclaimedLoot);
        Assert.True(Menus.Instance.shopItemMenu.IsInteractable() && gemPack.purchaseDollarsBtn.interactable);
    }

    [Fact]
    public void NotEnoughGemsIsRefused_AndOffersTheGemShop()
    {
        GameStart.ToMainMenu();
        GameStart.PastTutorial();
        ShopGemGoldPane largeGold = OpenShopTab<ShopGemGoldPane>(Menus.Instance.shopMenu.goldBtn)[1];
        int gems = Profile.metal, gold = Profile.gold;
        Assert.True(gems < 90);

        largeGold.purchaseBtn.onClick.Invoke();
        Menus.Instance.buyConfirmDialog.buyBtn.onClick.Invoke();
        Assert.Equal(gems, (int)Profile.metal);
        Assert.Equal(gold, (int)Profile.gold);
        Assert.True(Menus.Instance.IsMenuOnTop("ConfirmDialog"));

        Menus.Instance.confirmDialog.yesBtn.onClick.Invoke();
        Assert.True(Menus.Instance.IsMenuOnTop("ShopItemMenu"));
        Assert.NotEmpty(Menus.Instance.shopItemMenu.itemParent.GetComponentsInChildren<ShopDailyGemsPane>());
    }

    [Fact]
    public void APotionBoughtWithGemsTakesTheGems_AndJoinsThePotions()
    {
        GameStart.ToMainMenu();
        GameStart.PastTutorial();
        Battle.KeeperLevel(5); // potions unlock
        int exceptions = EngineLoop.exceptionCount;
        Menus.Instance.partyMenu.Open(GameMode.Adventure, 1, Difficulty.Normal);
        Menus.Instance.partyMenu.equippedPotionsPanel.potionSlotButtons[0].btn.onClick.Invoke();
        Menus.Instance.selectPotionMenu.shopBtn.onClick.Invoke();
        ShopPotionPane heal = Menus.Instance.potionShopMenu.shopContainer.GetComponentsInChildren<ShopPotionPane>()[0];
        int gems = Profile.metal;

        heal.buyGemsBtn.onClick.Invoke();
        Menus.Instance.buyConfirmDialog.buyBtn.onClick.Invoke();
        ClickThroughRewards();

        Assert.Equal(gems - 10, (int)Profile.metal);
        Assert.Equal(1, Profile.potionInventory.GetPotionQty(PotionType.Heal, Rarity.Common));
        Assert.True(Menus.Instance.IsMenuOnTop("PotionShopMenu"));
        Assert.Equal(exceptions, EngineLoop.exceptionCount);
    }
}
