using System;
using System.Collections.Generic;
using System.Linq;
using Secure;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The debug and test tools, placed in a scene as their scenes place them.</summary>
public class ToolsTests
{
    static BTest Test(string name, UnitCode hero, SkillCode skill, UnitCode enemy, SkillCode enemySkill)
    {
        return new BTest
        {
            testName = name,
            playerTeam = new List<TeamMemberDef> { TeamMemberDef.CreateTestUnit(hero, 5, new[] { skill }) },
            enemyTeam = new List<TeamMemberDef> { TeamMemberDef.CreateTestUnit(enemy, 1, new[] { enemySkill }) },
        };
    }

    [Fact]
    public void TheCombatTestMenuStartsTheChosenTest()
    {
        GameStart.ToMainMenu();
        GameStart.PastTutorial();
        int exceptions = EngineLoop.exceptionCount;
        var tests = new BTestCombat { testGroups = new List<BTestGroup> { new BTestGroup { testName = "Duels", tests = new List<BTest> {
            Test("Mage", UnitCode.Mage, SkillCode.Mage_Zap, UnitCode.Cleric, SkillCode.Cleric_BludgeoningStrike),
            Test("Fighter", UnitCode.Fighter, SkillCode.Fighter_Strike, UnitCode.Archer, SkillCode.Archer_QuickShot) } } } };
        BTestCombatUI menu = Placeholders.Create<BTestCombatUI>("BTestCombatUI", null, ui => ui.testCombat = tests);
        menu.selectedTestIndex = 1;
        menu.StartTest();

        GameStart.RunUntil(() => UnityEngine.Object.FindObjectOfType<BGameControllerView>() != null, 600, "the test battle");
        var battle = UnityEngine.Object.FindObjectOfType<BGameControllerView>();
        GameStart.RunUntil(() => battle.state != BGameState.Startup, 300, "the battle's start");
        Assert.Equal("NewBattle", SceneManager.GetActiveScene().name);
        Assert.Equal(new[] { UnitCode.Fighter }, battle.playerTeam.units.Select(u => u.unitAsset.unitCode));
        Assert.Equal(new[] { UnitCode.Archer }, battle.enemyTeam.units.Select(u => u.unitAsset.unitCode));
        Assert.Equal("Duels:Fighter", battle.uiController.hud.lblAdventure.text);
        Assert.Equal(exceptions, EngineLoop.exceptionCount);
    }

    [Fact]
    public void TheMultiplayerTestLobbiesMeetOnTheRelay_AndTheBattleStartsWithBothSidesTeams()
    {
        GameStart.ToMainMenu();
        GameStart.PastTutorial();
        GameStart.Run(60);
        int exceptions = EngineLoop.exceptionCount;
        BMultiplayerTestLobby host = Placeholders.Create<BMultiplayerTestLobby>("HostLobby");
        BMultiplayerTestLobby client = Placeholders.Create<BMultiplayerTestLobby>("ClientLobby");
        host.StartHost();
        client.StartClient();
        Assert.False(host.btnJoin.gameObject.activeSelf);

        GameStart.RunUntil(() => UnityEngine.Object.FindObjectOfType<BGameControllerView>() != null
            && UnityEngine.Object.FindObjectOfType<BGameControllerView>().enemyTeam.units.Count > 0, 600, "the hero battle");
        var battle = UnityEngine.Object.FindObjectOfType<BGameControllerView>();
        Assert.Equal("Client", SessionData.Instance.multiplayerController.debugName);
        Assert.Equal(new[] { UnitCode.Cleric }, battle.playerTeam.units.Select(u => u.unitAsset.unitCode));
        Assert.Equal(new[] { UnitCode.Fighter, UnitCode.Pirate }, battle.enemyTeam.units.Select(u => u.unitAsset.unitCode));
        Assert.True(EngineLoop.exceptionCount - exceptions <= 1); // the one armature without art (as the campaign battle)
    }

    [Fact]
    public void TheTutorialTestToolStartsTheTutorialAgain_AndTheResetReachesTheSavedProfile()
    {
        string saves = GameStart.NewSaveFolder();
        GameStart.ToMainMenu(saves);
        GameStart.PastTutorial();
        string guid = PlayerProfile.Instance.GUID;

        Placeholders.Create<BTestTutorial>("BTestTutorial");
        Assert.Empty(PlayerProfile.Instance.completedTutorialStates);
        Assert.True(BNewTutorialManager.Instance.processingTutorial);
        Assert.True(BNewTutorialManager.Instance.animator.IsTriggerSet("StartTownAttackedTutorial"));
        GameStart.Run(100);

        GameStart.ToMainMenu(saves);
        Assert.Equal(guid, PlayerProfile.Instance.GUID);
        Assert.Empty(PlayerProfile.Instance.completedTutorialStates);
        Assert.True(BNewTutorialManager.Instance.animator.IsTriggerSet("StartTownAttackedTutorial"));
    }

    [Fact]
    public void TheLootTestPanelTalliesEveryOutcomeOfItsRolls_AnUnreadableCountStopsATest_AndItGoesBackToTheMenus()
    {
        GameStart.ToMainMenu();
        GameStart.Run(60);
        TestLootPanel panel = Placeholders.Create<TestLootPanel>("TestLootPanel");
        Assert.Equal("100", panel.txtTestRepeatCount.text);
        panel.txtTestRepeatCount.text = "40";
        panel.txtAdventureLevel.text = "5";
        panel.TestRolls();
        string[] tally = panel.txtOutput.text.Split('\n').Skip(1).Where(l => l.Length > 0).ToArray();
        Assert.Equal(Enum.GetValues(typeof(LootRollType)).Length, tally.Length);
        Assert.Equal(40, tally.Sum(l => int.Parse(l.Substring(l.IndexOf("qty:") + 4))));

        panel.txtTestRepeatCount.text = "";
        Assert.Throws<FormatException>(panel.TestGoldRolls);
        Assert.StartsWith("## Test rolls", panel.txtOutput.text);

        GameController menus = GameController.Instance;
        panel.BackToMenu();
        GameStart.RunUntil(() => !ReferenceEquals(GameController.Instance, menus) && GameController.Instance != null && GameController.Instance.startProcessed, 600, "the menus");
    }
}
