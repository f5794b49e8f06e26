using System.Linq;
using Secure;
using UnityEngine;
using Xunit;

/// <summary>Runs a battle the menus started, in the NewBattle scene, until one side has fallen.</summary>
public static class Battle
{
    public static BGameControllerView Fight(int maxFrames = 30000)
    {
        GameStart.RunUntil(() => Object.FindObjectOfType<BGameControllerView>() != null, 600, "the battle scene");
        BGameControllerView battle = Object.FindObjectOfType<BGameControllerView>();
        GameStart.RunUntil(() => battle.state != BGameState.Startup, 300, "the battle's start");
        GameStart.Run(15);
        if (battle.state == BGameState.ProcessingCatacombsDialog)
            battle.uiController.catacombsDialog.SendMessage("EndAnimation"); // the rules dialog's animation ends (the engine's animation event)
        GameStart.RunUntil(() => battle.state == BGameState.BattleComplete || battle.state == BGameState.GameOver, maxFrames, "the battle's end");
        GameStart.Run(120);
        return battle;
    }

    /// <summary>Out of the victory or defeat panel and back to the menus: the panel's intro and a chest's opening end
    /// (the engine's animation events) and its button is pressed until the menus are loaded.</summary>
    public static void BackToMenus(BGameControllerView battle)
    {
        if (battle.state == BGameState.GameOver)
        {
            battle.uiController.gameOverPanelView.SendMessage("OnIntroAnimationComplete", SendMessageOptions.DontRequireReceiver);
            battle.DefeatQuit();
        }
        else
        {
            battle.uiController.completePanelView.SendMessage("OnIntroAnimationComplete");
            for (int i = 0; i < 20 && UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "NewBattle"; i++)
            {
                battle.uiController.completePanelView.ClaimRewards();
                BChestOpen chest = battle.uiController.completePanelView.chestOpen;
                if (chest.chestGroupAnimator.ConsumeTrigger("OpenAutoDestroyChest")) chest.SendMessage("OpenAnimationFinished"); // the chest's opening ends (the engine's animation event)
                GameStart.Run(5);
            }
        }
        GameStart.RunUntil(() => Menus.Instance != null && GameController.Instance != null && GameController.Instance.startProcessed, 600, "the menus");
    }

    /// <summary>The keeper gains the XP for the level and claims each level's rewards, as the level-up dialog does.</summary>
    public static void KeeperLevel(int level)
    {
        PlayerProfile profile = PlayerProfile.Instance;
        while (profile.lordLevel < level) profile.AddLordXP(profile.GetXPNeededForLordLevel());
        while (profile.HasLordRewards()) profile.ClaimNextLordReward();
    }

    /// <summary>The keeper level at which the data's lord levels unlock the feature, reached as above.</summary>
    public static void KeeperLevel(FeatureUnlockType feature)
    {
        KeeperLevel(DataAsset.Instance.def.formulas.GetFeatureUnlockLordLevel(feature));
    }

    /// <summary>Every unit's hit points at the end, the player's side first.</summary>
    public static int[] HitPoints(BGameControllerView battle)
    {
        return battle.playerTeam.units.Concat(battle.enemyTeam.units).Select(unit => unit.hp).ToArray();
    }

    public static int Gold(CombatLoot loot)
    {
        return loot.combatLS.GetRewardTypeQty(LootType.Gold) + loot.treasureChests.Sum(c => c.lootSet.GetRewardTypeQty(LootType.Gold));
    }
}

public class BattleTests
{
    [Fact]
    public void ACampaignStageReachedThroughTheMapIsFoughtUntilOneSideFalls_AndTheMenusComeBackWithItsRewardsAndKeeperXP()
    {
        GameStart.ToMainMenu();
        GameStart.PastTutorial();
        PlayerProfile profile = PlayerProfile.Instance;
        int gold = profile.gold, food = profile.kitchen.food, lordXP = profile.lordXP;

        // main menu -> battle -> campaign -> the first campaign's pane -> its map -> the first stage's icon -> normal
        Menus.Instance.mainMenu.battleBtn.btn.onClick.Invoke();
        Menus.Instance.mainMenu.campaignBtn.btn.onClick.Invoke();
        CampaignPane pane = Menus.Instance.campaignMenu.content.GetComponentsInChildren<CampaignPane>().Single(p => p.CampaignData.campaignID == 1);
        GameStart.RunUntil(() => pane.unlockedAnimator.GetInteger("State") == 1, 120, "the campaign's unlock animation");
        pane.SendMessage("UnlockAnimationFinished"); // its end (the engine's animation event)
        pane.GetComponent<UnityEngine.UI.Button>().OnPointerClick(null); // a tap: the pane takes it once unlocked
        Assert.True(Menus.Instance.IsMenuOnTop("MapPanel"));
        MapIcon icon = Menus.Instance.mapMenu.mapScrollRect.content.GetComponentsInChildren<MapIcon>().Single(i => i.advData.adventureID == 1);
        icon.GetComponent<UnityEngine.UI.Button>().OnPointerClick(null);
        Menus.Instance.playModeMenu.modePaneParent.GetComponentsInChildren<ModePane2>()[0].selectModeBtn.onClick.Invoke();
        Assert.True(Menus.Instance.IsMenuOnTop("PartyMenu"));
        Menus.Instance.partyMenu.playBtn.onClick.Invoke();
        Menus.Instance.confirmDialog.yesBtn.onClick.Invoke(); // three heroes: go without a full party
        int before = EngineLoop.exceptionCount;
        BGameControllerView battle = Battle.Fight();

        Assert.True(battle.turnIndex > 2);
        Assert.True(battle.playerTeam.IsAlive() != battle.enemyTeam.IsAlive());
        bool won = battle.playerTeam.IsAlive();
        Assert.Equal(won, profile.IsAdventureModeComplete(1, Difficulty.Normal));
        Assert.Equal(gold + Battle.Gold(battle.combatLoot), (int)profile.gold);
        Assert.True(food > profile.kitchen.food);
        // only the units' armatures fail: their art is not shipped
        Assert.All(EngineLoop.exceptions.GetRange(before, EngineLoop.exceptionCount - before), e => Assert.Contains("DragonBonesManager.GetTextureAtlas", e.StackTrace));

        Battle.BackToMenus(battle); // the menus start again, on the campaign's map, and add the keeper XP the battle paid
        int keeperXP = battle.combatLoot.combatLS.GetRewardTypeQty(LootType.KeeperXP) + battle.combatLoot.treasureChests.Sum(c => c.lootSet.GetRewardTypeQty(LootType.KeeperXP));
        Assert.True(keeperXP > 0);
        GameStart.RunUntil(() => profile.pendingLordXP == 0, 600, "the keeper XP added");
        Assert.True(Menus.Instance.IsMenuInStack("MapPanel"));
        Assert.Equal(lordXP + keeperXP, (int)profile.lordXP);
    }
}
