using System.Collections.Generic;
using System.Linq;
using Renromex.Framework.LiNK.SKU;
using Secure;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CraftingTests
{
    static PlayerProfile Profile { get { return PlayerProfile.Instance; } }
    static Crafting Crafting { get { return PlayerProfile.Instance.crafting; } }

    static RecipePaneNew OpenWeaponRecipes(string recipeName)
    {
        Menus.Instance.mainMenu.artisansBtn.btn.onClick.Invoke();
        Menus.Instance.craftingMenu.craftWeaponsBtn.regularBtn.onClick.Invoke();
        GameStart.Run(60); // the recipe panes are added a frame apart
        return Menus.Instance.craftListMenuNew.GetComponentsInChildren<RecipePaneNew>(true).First(pane => pane.GetRecipe().Name == recipeName);
    }

    static int Components(ComponentType type) { return Crafting.GetCraftingComponent(type).qty; }

    [Fact]
    public void ARecipeIsLearntWithTheArtisans_AndAnItemCraftedFromComponentsWhichAreSpent()
    {
        GameStart.ToMainMenu();
        GameStart.PastTutorial();
        int exceptions = EngineLoop.exceptionCount;
        Battle.KeeperLevel(FeatureUnlockType.Crafting);

        // the blacksmith trains to level 2 with artisan points, as the falchion asks
        Menus.Instance.mainMenu.artisansBtn.btn.onClick.Invoke();
        ArtisanPanelNew blacksmith = Menus.Instance.craftingMenu.GetComponentsInChildren<ArtisanPanelNew>().Single(panel => panel.artisanType == ArtisanType.blacksmith);
        Profile.AddArtisanPoints(150);
        blacksmith.normalTrainBtn.onClick.Invoke();
        GameStart.RunUntil(() => Crafting.blacksmith.level == 2, 300, "blacksmith level 2");
        Assert.Equal(50, (int)Profile.artisanPoints);
        Menus.Instance.craftingMenu.BackClicked();

        // learn the falchion for gold; it takes its time, finished now for gems
        RecipePaneNew pane = OpenWeaponRecipes("Falchion");
        Recipe falchion = pane.GetRecipe();
        Assert.Equal(RecipeStatus.CanLearn, Crafting.GetRecipeStatus(falchion));
        Crafting.learningRecipeVideosWatchedToday = SKUSettingsManager.getSingleton().AdsSettings.rewardedLimitPerDay;
        pane.GetComponent<Button>().onClick.Invoke();
        int gold = Profile.gold, gems = Profile.metal;
        Menus.Instance.recipeDialog.learnRecipeDisplay.learnBtn.onClick.Invoke();
        Menus.Instance.buyConfirmDialog.buyBtn.onClick.Invoke();
        Assert.Equal(RecipeStatus.LearningInProgress, Crafting.GetRecipeStatus(falchion));
        Assert.Equal(gold - falchion.GetLearnCost(), (int)Profile.gold);
        Assert.False(Menus.Instance.recipeDialog.learningRecipeDisplay.watchVideoBtn.interactable); // the day's videos are watched
        int finishCost = Crafting.GetGemCostToFinishLearningRecipe(falchion);
        Menus.Instance.recipeDialog.learningRecipeDisplay.finishNowBtn.onClick.Invoke();
        Menus.Instance.buyConfirmDialog.buyBtn.onClick.Invoke();
        Assert.Equal(RecipeStatus.Learnt, Crafting.GetRecipeStatus(falchion));
        Assert.Equal(gems - finishCost, (int)Profile.metal);

        // craft it: the components and the gold are spent, the artisans work, the weapon is kept
        List<CraftingComponentInventory> cost = falchion.GetCraftingCost();
        foreach (CraftingComponentInventory component in cost) Crafting.IncCraftingComponentQty(component.componentType, component.qty + 1);
        gold = Profile.gold;
        Menus.Instance.recipeDialog.craftRecipeDisplay.craftBtn.onClick.Invoke();
        Assert.True(Menus.Instance.IsMenuOnTop("CraftingPanel"));
        foreach (CraftingComponentInventory component in cost) Assert.Equal(1, Components(component.componentType));
        Assert.Equal(gold - falchion.GetCraftingGoldCost(), (int)Profile.gold);
        GameStart.RunUntil(() => Menus.Instance.IsMenuOnTop("CraftedItemMenu"), 300, "the crafted item");
        Menus.Instance.craftedItemMenu.keepBtn.onClick.Invoke();
        Weapon crafted = Profile.weapons.Single();
        Assert.Equal(WeaponCode.Falchion, crafted.weaponCode);
        Assert.InRange((int)crafted.level, Crafting.GetMinCraftLevel(falchion, falchion.baseLevel), Crafting.GetMaxCraftLevel(falchion, falchion.baseLevel));
        Assert.True(Menus.Instance.IsMenuOnTop("CraftListMenuNew"));
        Assert.Equal(exceptions, EngineLoop.exceptionCount);
    }

    [Fact]
    public void TwoWeaponsCombine_TheOtherIsSpentIntoTheFirstsExperienceForGold()
    {
        GameStart.ToMainMenu();
        GameStart.PastTutorial();
        Weapon kept = Profile.AddWeapon(WeaponCode.Falchion, 3);
        Weapon spent = Profile.AddWeapon(WeaponCode.Scimitar, 1);
        int experience = kept.experience;

        // from the weapon's info dialog, as the hero screen's weapon list opens it
        Menus.Instance.equipmentInfoDialog.Open();
        Menus.Instance.equipmentInfoDialog.SetHeroItem(UnitCode.Fighter, kept, Profile.GetEquippableWeapons(UnitCode.Fighter));
        Menus.Instance.equipmentInfoDialog.combineBtn.onClick.Invoke();
        GameStart.Run(10);
        Menus.Instance.combineMenu.GetComponentsInChildren<CombineInventoryPane>().Single(pane => pane.item == spent).myBtn.onClick.Invoke();
        int gold = Profile.gold;
        Menus.Instance.combineMenu.combineBtn.onClick.Invoke();

        Assert.Same(kept, Profile.weapons.Single());
        Assert.True(kept.experience > experience || kept.level > 3);
        Assert.True(Profile.gold < gold);
    }

    static CraftedItemMenu CraftScimitar()
    {
        Recipe scimitar = Crafting.allRecipes.First(recipe => recipe.Name == "Scimitar"); // learnt from the start
        foreach (CraftingComponentInventory component in scimitar.GetCraftingCost()) Crafting.IncCraftingComponentQty(component.componentType, component.qty);
        Menus.Instance.recipeDialog.ShowForRecipe(scimitar);
        Menus.Instance.recipeDialog.craftRecipeDisplay.craftBtn.onClick.Invoke();
        GameStart.RunUntil(() => Menus.Instance.IsMenuOnTop("CraftedItemMenu"), 300, "the crafted item");
        return Menus.Instance.craftedItemMenu;
    }

    [Fact]
    public void ACraftedItemIsSoldOrEquippedFromItsMenu_AndABoosterCombinesIntoAWeaponForNoGold()
    {
        GameStart.ToMainMenu();
        GameStart.PastTutorial();
        int exceptions = EngineLoop.exceptionCount;

        // sold: its sell value is paid and it is gone
        CraftScimitar().sellBtn.onClick.Invoke();
        int gold = Profile.gold, sellValue = Profile.weapons.Single().SellValue;
        Menus.Instance.confirmDialog.yesBtn.onClick.Invoke();
        Assert.Empty(Profile.weapons);
        Assert.Equal(gold + sellValue, (int)Profile.gold);

        // equipped: on the hero picked among those who can wield it
        CraftScimitar().equipBtn.onClick.Invoke();
        Weapon scimitar = Profile.weapons.Single();
        Menus.Instance.chooseUnitDialog.GetSpecificHeroPane(UnitCode.Fighter).GetComponent<Button>().onClick.Invoke();
        Assert.Same(scimitar, Profile.GetHero(UnitCode.Fighter).equipedWeapon);
        Assert.False(Menus.Instance.IsMenuInStack("CraftedItemMenu"));

        // a weapon booster from loot is listed with the weapons to combine; it adds experience, costs no gold, and is spent
        LootSet loot = new LootSet(false, AnalyticsManager.LootSources.Shop);
        loot.AddItemBooster(CombineMenuType.Weapons, Rarity.Rare, 1, 1);
        loot.Apply();
        int experience = scimitar.experience;
        Menus.Instance.equipmentInfoDialog.Open();
        Menus.Instance.equipmentInfoDialog.SetHeroItem(UnitCode.Fighter, scimitar, Profile.GetEquippableWeapons(UnitCode.Fighter));
        Menus.Instance.equipmentInfoDialog.combineBtn.onClick.Invoke();
        GameStart.Run(10);
        Menus.Instance.combineMenu.GetComponentsInChildren<CombineInventoryPane>().Single(pane => pane.item is ItemBooster).myBtn.onClick.Invoke();
        gold = Profile.gold;
        Menus.Instance.combineMenu.combineBtn.onClick.Invoke();
        Assert.True(scimitar.experience > experience);
        Assert.Equal(gold, (int)Profile.gold);
        Assert.Empty(Profile.itemBoosters);
        Assert.Equal(exceptions, EngineLoop.exceptionCount);
    }

    [Fact]
    public void CraftingWithoutTheComponents_OrLearningAboveTheArtisans_IsRefused_AndOnlyOneRecipeOfAKindLearnsAtATime()
    {
        GameStart.ToMainMenu();
        GameStart.PastTutorial();
        Battle.KeeperLevel(FeatureUnlockType.Crafting);

        // the falchion needs a level 2 blacksmith: learning is refused, nothing is paid
        RecipePaneNew falchionPane = OpenWeaponRecipes("Falchion");
        falchionPane.GetComponent<Button>().onClick.Invoke();
        int gold = Profile.gold;
        Menus.Instance.recipeDialog.learnRecipeDisplay.learnBtn.onClick.Invoke();
        Assert.True(Menus.Instance.IsMenuOnTop("ConfirmDialog"));
        Assert.Equal(RecipeStatus.CanLearn, Crafting.GetRecipeStatus(falchionPane.GetRecipe()));
        Assert.Equal(gold, (int)Profile.gold);
        Menus.Instance.confirmDialog.BackClicked();
        Menus.Instance.recipeDialog.BackClicked();

        // a learnt recipe without its components: nothing is crafted or spent, the player is offered to buy them
        Recipe scimitar = Crafting.allRecipes.First(recipe => recipe.Name == "Scimitar");
        Menus.Instance.recipeDialog.ShowForRecipe(scimitar);
        Menus.Instance.recipeDialog.craftRecipeDisplay.craftBtn.onClick.Invoke();
        Assert.True(Menus.Instance.IsMenuOnTop("ConfirmDialog"));
        Assert.Empty(Profile.weapons);
        Assert.Equal(gold, (int)Profile.gold);

        // while one weapon recipe learns, another weapon recipe waits
        Crafting.LearnRecipe(falchionPane.GetRecipe());
        Recipe mace = Crafting.allRecipes.First(recipe => recipe.Name == "Mace");
        Assert.Equal(RecipeStatus.OtherLearningInProgress, Crafting.GetRecipeStatus(mace));
        Crafting.LearnRecipe(mace);
        Assert.Equal(RecipeStatus.OtherLearningInProgress, Crafting.GetRecipeStatus(mace));
    }
}
