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

    /// <summary>Out of the victory or defeat panel and back to the menus: the panel's intro ends (the engine's
    /// animation event) and its button is pressed until the menus are loaded.</summary>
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
    public void ACampaignStageStartedFromThePartyMenuIsFoughtUntilOneSideFalls_AndTheWinnersRewardsReachTheProfile()
    {
        GameStart.ToMainMenu();
        GameStart.PastTutorial();
        PlayerProfile profile = PlayerProfile.Instance;
        int gold = profile.gold, food = profile.kitchen.food;

        Menus.Instance.partyMenu.Open(GameMode.Adventure, 1, Difficulty.Normal);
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
    }
}
