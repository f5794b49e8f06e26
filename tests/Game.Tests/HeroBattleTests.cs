using System.Collections.Generic;
using Renromex.LiNK;
using Renromex.LiNK.DataModels;
using Secure;
using Servers;
using UnityEngine;
using Xunit;

/// <summary>The other client of a hero battle, on another account: matched through the account service's
/// matchmaking, it talks over the relay with the game's own multiplayer controller and fights with the game's battle
/// model (the combat without a view, each turn applied at once), taking each turn as the battle screen does: both
/// players' turns in, its own next one made, the turn played, its own sent.</summary>
class RelayOpponent
{
    public readonly BMultiplayerController mp = new BMultiplayerController();
    public BBattleModel battle;
    public bool finished, gameOver, won, inSync = true;
    public int turns;
    readonly List<RoundState> rounds = new List<RoundState>();
    int stageIndex;

    public RelayOpponent(string id, int keeperLevel)
    {
        LoginResponseModel login = AccountService.SignIn("local", id, id);
        LiNKAccount account = new LiNKAccount(TKProfileService.getSingleton().LiNK, login.user.nkapiID, id, login.session.sessionID);
        StageDef party = new StageDef();
        party.Init();
        UnitCode[] heroes = { UnitCode.Fighter, UnitCode.Archer, UnitCode.Cleric, UnitCode.Mage };
        for (int i = 0; i < heroes.Length; i++)
        {
            UnitAsset hero = DataAsset.Instance.def.GetUnit(heroes[i]);
            SkillCode[] skills = { hero.skillDefs[0].skillAsset.skillCode, hero.soulSkillDef.skillAsset.skillCode }; // a new hero's
            party.units.Add(TeamMemberDef.CreateTestUnit(heroes[i], 1, skills, i / 2, i % 2));
        }
        List<StageDef> stages = new List<StageDef> { party };
        mp.OnGameReady += sender => Begin();
        mp.OnGameOver += (sender, w) => { gameOver = true; won = w; };
        account.Matchmaking_Play.Call(mp.GetBucketName(keeperLevel), keeperLevel, null, (error, match) =>
            mp.DebugFindMatch(id, login.user.nkapiID, keeperLevel, stages, false, match.matchID)); // the second to come: peer 1
    }

    void Begin()
    {
        if (battle != null) return;
        BReplay replay = new BReplay { recording = true };
        battle = new BBattleModel();
        battle.Setup(mp.gameData.p1Data.stages, mp.gameData.p2Data.stages, mp.gameData.isPlayer1, replay, true);
        battle.currentCombat.OnStartTurn += turn => turn.ApplyAll();
        battle.StartNextStage();
        mp.SendTurn(Turn());
    }

    BTurnData Turn()
    {
        BCombatModel combat = battle.currentCombat;
        return new BTurnData(combat.random.readIndex, combat.p1Team, combat.requestedP1SoulSkill, "", "", stageIndex, BTurnDataEvent.None);
    }

    public void Update()
    {
        mp.Update();
        if (battle == null || finished || !mp.TurnReady(stageIndex)) return;
        BCombatModel combat = battle.currentCombat;
        BTurnData p1 = mp.gameData.PeekP1Turn(), p2 = mp.gameData.PeekP2Turn();
        inSync &= p1.IsSyncEqual(p2);
        BTurnData next = Turn();
        mp.DequeueCurrentTurn();
        combat.p1Team.SelectedAllyUnit = p1.GetSelectedAllyUnit(combat.p1Team);
        combat.p1Team.SelectedEnemyUnit = p1.GetSelectedEnemyUnit(combat.p2Team);
        combat.p2Team.SelectedAllyUnit = p2.GetSelectedAllyUnit(combat.p2Team);
        combat.p2Team.SelectedEnemyUnit = p2.GetSelectedEnemyUnit(combat.p1Team);
        combat.requestedP1SoulSkill = p1.GetRequestedSoulSkill(combat.p1Team);
        combat.requestedP2SoulSkill = p2.GetRequestedSoulSkill(combat.p2Team);
        battle.StartNextTurn();
        turns++;
        mp.SendTurn(next);
        if (combat.p1Team.IsAlive() && combat.p2Team.IsAlive()) return;

        rounds.Add(combat.p1Team.IsAlive() == combat.p2Team.IsAlive() ? RoundState.Draw : combat.p1Team.IsAlive() ? RoundState.P1Won : RoundState.P2Won);
        stageIndex++;
        int mine = rounds.FindAll(r => r == RoundState.P1Won).Count, theirs = rounds.FindAll(r => r == RoundState.P2Won).Count;
        if (mine >= mp.gameData.mpBestOutOf || theirs >= mp.gameData.mpBestOutOf || rounds.Count >= mp.gameData.p1Data.stages.Count)
        {
            finished = true;
            mp.GameOver(mine > theirs);
            return;
        }
        battle.StartNextStage();
        mp.SendTurn(Turn());
    }
}

public class HeroBattleTests
{
    [Fact]
    public void TwoKeepersAreMatched_ExchangeTheirTurnsOverTheRelay_AndTheMatchEndsForBoth()
    {
        GameStart.ToMainMenu();
        GameStart.PastTutorial();
        Battle.KeeperLevel(6);
        PlayerProfile.Instance.AddHero(UnitCode.Pirate); // a fourth hero, hired before: a hero battle takes a full party
        TKProfileService.getSingleton().Player.LiNKAccountController.LogPlayerIn(AccountService.SignIn("local", "keeper", "Keeper"));
        string guildID = null;
        GuildController.guildSystem.CreateGuild("Arena Keepers", "", GuildStatus.Open, (guild, error) => guildID = guild.guildID);
        GameStart.RunUntil(() => guildID != null, 100, "the guild");
        PlayerProfile.Instance.guildData.acceptedGuildTermsAndConditions = true; // accepted on joining the guilds

        Menus.Instance.mainMenu.PvpClicked();
        Menus.Instance.pvpMenu.battleMainBtn.onClick.Invoke();
        GameStart.RunUntil(() => Menus.Instance.IsMenuOnTop("PvPTierUpDialog"), 100, "the hero battles");
        Menus.Instance.pvpTierUpDialog.DialogClicked(); // the first visit tells the keeper's tier
        Menus.Instance.pvpTierUpDialog.SendMessage("OnAnimFinished"); // its exit animation's event
        Menus.Instance.heroBattleMenu.partyPanels[0].button.onClick.Invoke();
        PartyPanel party = Menus.Instance.partyMenu.partyPanel;
        for (int i = 0; i < PlayerProfile.Instance.heroes.Count; i++) party.partyPanes[i].SetUnit(PlayerProfile.Instance.heroes[i]);
        party.SaveParty();
        Menus.Instance.partyMenu.playBtn.onClick.Invoke(); // confirms the party
        int games = PlayerProfile.Instance.heroBattleData.totalGames;

        Menus.Instance.heroBattleMenu.battleBtn.onClick.Invoke();
        RelayOpponent rival = new RelayOpponent("rival", (int)PlayerProfile.Instance.lordLevel);
        EngineLoop.beforeFrame += rival.Update;
        try
        {
            GameStart.RunUntil(() => Object.FindObjectOfType<BGameControllerView>() != null, 600, "the battle scene");
            BGameControllerView battle = Object.FindObjectOfType<BGameControllerView>();
            Assert.True(battle.isMultiplayer);
            Assert.False(battle.controlLeftSide); // the keeper waited first: the right side, player 2
            GameStart.RunUntil(() => rival.gameOver && battle.multiplayerController2.destroyed, 20000, "the match's end on both sides");
            Assert.True(rival.inSync);
            Assert.True(rival.turns > 2);
            Assert.True(battle.playerTeam.IsAlive() != battle.enemyTeam.IsAlive());
            Assert.Equal(battle.playerTeam.IsAlive(), rival.won);
            Battle.Fight();
            Assert.Equal(games + 1, (int)PlayerProfile.Instance.heroBattleData.totalGames);
            Assert.Equal(rival.won ? 0 : 1, (int)PlayerProfile.Instance.heroBattleData.totalWins);
        }
        finally { EngineLoop.beforeFrame -= rival.Update; }
    }
}
