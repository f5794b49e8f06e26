/*
 * What the menus hand to the battle scene, kept for the whole run: the game mode, the party and
 * the stages to fight, where the battle was entered from (the scene to go back to), the food it
 * cost, and the extra state some modes need (tower match, multiplayer controller, replay, combat
 * test, tutorial party). Each Start or Attack call clears the previous battle's state, sets up its
 * mode and builds the enemy stages; the caller then loads the battle scene. The boss portal fight
 * values are static. sceneCameFrom decides where BGameControllerView takes its adventure from:
 * BattleScene means a campaign adventure given by adventureID.
 */
using System.Collections.Generic;
using UnityEngine;
using Secure;
using Renromex.Framework.Utils;

public class SessionData
{
    static SessionData instance;

    public static SessionData Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new SessionData();
            }
            return instance;
        }
    }

    public static UnitCode bossCode;
    public static int bossHP;
    public static int bossStage;
    public static int bossDamage;

    public GameMode gameMode = GameMode.Adventure;
    public SceneID sceneCameFrom = SceneID.MenuScene;
    public List<StageDef> stages = new List<StageDef>();
    public Difficulty difficulty = Difficulty.Normal;
    public int adventureID = -1;
    public int campaignID;
    public int foodUsed;
    public UnitCode cameFromHeroLoot = UnitCode.None;
    public bool isWizardTowerBossFight;

    public TowerSessionData towerSessionData;
    public BMultiplayerController multiplayerController;

    public string replayData;
    public BattleHistoryType replayHistoryType;
    public bool replayAttackerWon;

    public BTest test;
    public bool testWithoutBG;
    public bool tutorial;
    public List<TeamMemberDef> tutorialParty;
    public DEAdventure dynamicAdventure;
    public DynamicAdventureDef dynamicAdventureDef;

    Party party;

    void Reset(GameMode mode, SceneID cameFrom, Party party, int foodCost)
    {
        gameMode = mode;
        sceneCameFrom = cameFrom;
        this.party = party;
        foodUsed = foodCost;
        stages = new List<StageDef>();
        difficulty = Difficulty.Normal;
        adventureID = -1;
        towerSessionData = null;
        multiplayerController = null;
        replayData = null;
        test = null;
        dynamicAdventure = null;
        dynamicAdventureDef = null;
    }

    void StartCombat(AnalyticsManager.CombatType type)
    {
        Singleton<AnalyticsManager>.singleton.StartCombat(type, PlayerProfile.Instance, foodUsed, campaignID, adventureID, party, TimeUtils.ServerTimeUTC);
    }

    static StageDef CreateStage(List<TeamMemberDef> units, int stageAdvLevel)
    {
        StageDef stage = new StageDef();
        stage.Init();
        stage.units.AddRange(units);
        stage.stageAdvLevel = stageAdvLevel;
        return stage;
    }

    public void StartAdventure(int advID, Difficulty diff, Party party, int foodCost)
    {
        Reset(GameMode.Adventure, SceneID.BattleScene, party, foodCost);
        adventureID = advID;
        difficulty = diff;
        CampaignData campaign = PlayerProfile.Instance.GetCampaignDataForAdvID(advID);
        if (campaign != null)
        {
            campaignID = campaign.campaignID;
        }
        stages = PlayerProfile.Instance.GetAdventure(advID).adventureDef.CreateStages(diff);
        StartCombat(AnalyticsManager.CombatType.Campaign);
    }

    /// <summary>
    /// One stage of a random monster team from a catacomb combo, at the party's average level.
    /// </summary>
    public void AttackCatacombs(Party party, int foodCost)
    {
        Reset(GameMode.Catacombs, SceneID.Catacombs, party, foodCost);
        int totalLevel = 0;
        foreach (TeamMemberDef member in CreatePlayerTeam(party))
        {
            totalLevel += member.level;
        }
        int advLevel = Mathf.CeilToInt(totalLevel / 4.0f);
        List<TeamMemberDef> team = new List<TeamMemberDef>();
        DataAsset.Instance.def.RollCatacombCombo(advLevel).FillRandomTeam(team, advLevel);
        stages.Add(CreateStage(team, advLevel));
        StartCombat(AnalyticsManager.CombatType.Catacombs);
    }

    /// <summary>
    /// Fights the wizard tower floor's team; a new team (the boss team on a boss floor) is rolled
    /// when the floor has none left from an earlier attack.
    /// </summary>
    public void AttackWizardTowerFloor(Party party)
    {
        Reset(GameMode.WizardsTower, SceneID.WizardsTower, party, 0);
        RandomCombatDef randomCombat = DataAsset.Instance.def.formulas.randomCombat;
        WizardsTower wizardsTower = PlayerProfile.Instance.wizardsTower;
        int advLevel = randomCombat.GetWizardTowerAdventureLevel();
        if (wizardsTower.floorTeam.Count == 0)
        {
            if (isWizardTowerBossFight)
            {
                randomCombat.GenerateRandomWizardBossFightStage(wizardsTower.floorTeam, advLevel, (int)PlayerProfile.Instance.lordLevel);
            }
            else
            {
                randomCombat.GenerateRandomStage(wizardsTower.floorTeam, advLevel);
            }
        }
        stages.Add(CreateStage(TeamMemberDef.CloneTeam(wizardsTower.floorTeam), advLevel));
        StartCombat(AnalyticsManager.CombatType.WizardTower);
    }

    /// <summary>
    /// The boss portal boss alone, at its minimum level, with the hit points it has left; uses one
    /// of the player's boss attacks.
    /// </summary>
    public void AttackBoss(Party party)
    {
        Reset(GameMode.BossPortal, SceneID.BossPortal, party, 0);
        UnitAsset boss = DataAsset.Instance.def.GetUnit(bossCode);
        TeamMemberDef bossMember = TeamMemberDef.CreateTeamMember(bossCode, 1, 1, boss.minLevel);
        bossMember.hp = bossHP;
        stages.Add(CreateStage(new List<TeamMemberDef> { bossMember }, boss.minLevel));
        PlayerProfile.Instance.bossPortal.UseAttack();
    }

    /// <summary>
    /// Raids the tower of the match the profile has joined.
    /// </summary>
    public void AttackTower(Party party, int foodCost)
    {
        Reset(GameMode.AttackTower, SceneID.TowerScene, party, foodCost);
        towerSessionData = PlayerProfile.Instance.tower.towerMatch;
        foreach (StageDef stage in towerSessionData.stages)
        {
            stage.InitGear();
            stages.Add(stage);
        }
        StartCombat(AnalyticsManager.CombatType.TowerRaid);
        PlayerProfile.Instance.tower.UseAttack();
    }

    /// <summary>
    /// Fights the player's own tower.
    /// </summary>
    public void TestTower(Party party)
    {
        Reset(GameMode.TestTower, SceneID.TestTowerScene, party, 0);
        stages = PlayerProfile.Instance.tower.CreateTestTowerAdventure(DataAsset.Instance).CreateStages(Difficulty.Normal);
    }

    public void StartTestAdventure(BTest test)
    {
        Reset(GameMode.Adventure, SceneID.MenuScene, null, 0);
        this.test = test;
        stages.Add(CreateStage(TeamMemberDef.CloneTeam(test.enemyTeam), 0));
    }

    /// <summary>
    /// Plays a saved battle in the battle scene; attackerWon is from the replay's attacker side, so a defence history
    /// (won by the defender) is turned round.
    /// </summary>
    public void StartReplay(string replay, BattleHistoryType historyType, bool won)
    {
        Reset(gameMode, historyType == BattleHistoryType.HeroBattles ? SceneID.PvPBattle : SceneID.TowerScene, null, 0);
        replayData = replay;
        replayHistoryType = historyType;
        replayAttackerWon = historyType == BattleHistoryType.DefendTower ? !won : won;
        NKDontDestroySingleton<SceneLoadHelper>.getSingleton().LoadLevel("NewBattle", true, false);
    }

    /// <summary>
    /// An online hero battle; the controller holds both sides' stages.
    /// </summary>
    public void SetMultiplayerController(BMultiplayerController controller)
    {
        Reset(GameMode.HeroBattleParty1, SceneID.PvPBattle, null, 0);
        multiplayerController = controller;
    }

    public void EndCombat(AnalyticsManager.CombatStatus status)
    {
        Singleton<AnalyticsManager>.singleton.EndCombat(status, gameMode);
    }

    /// <summary>
    /// The battle's team: the party, and behind it one hidden potion user for each equipped
    /// potion held, carrying that potion's skill (not in hero battles or a tower test, where the
    /// party menu offers no potions).
    /// </summary>
    public List<TeamMemberDef> CreatePlayerTeam()
    {
        List<TeamMemberDef> team = CreatePlayerTeam(party ?? PlayerProfile.Instance.GetPartyForMode(gameMode));
        PotionInventory potions = PlayerProfile.Instance.potionInventory;
        if (!PlayerProfile.Instance.GetFeatureUnlock(FeatureUnlockType.Potions).unlocked || gameMode == GameMode.TestTower
            || gameMode == GameMode.HeroBattleParty1 || gameMode == GameMode.HeroBattleParty2 || gameMode == GameMode.HeroBattleParty3)
        {
            return team;
        }
        for (int slot = 0; slot < PotionInventory.equippedSlots; slot++)
        {
            EquippedPotion potion = potions.GetEquippedPotion(slot);
            if (potion.potionType != PotionType.None && potions.GetPotionQty(potion.potionType, potion.rarity) > 0)
            {
                TeamMemberDef user = TeamMemberDef.CreateTeamMember(UnitCode.PotionUser, 2, slot, 0);
                user.AddSkill(potion.GetSkillCode(), 1);
                team.Add(user);
            }
        }
        return team;
    }

    /// <summary>
    /// The party's units placed by its formation: slot i of the party goes to the cell the
    /// formation gives it (the same cells PartyPanel labels and WizardsChosenDef uses).
    /// </summary>
    public List<TeamMemberDef> CreatePlayerTeam(Party party)
    {
        Vector2[] cells = FormationCells(party.formation);
        List<TeamMemberDef> team = new List<TeamMemberDef>();
        for (int i = 0; i < party.dudes.Count && i < cells.Length; i++)
        {
            Unit unit = PlayerProfile.Instance.GetUnit(party.dudes[i]);
            if (unit == null)
            {
                continue;
            }
            TeamMemberDef member = unit.CreateTeamMember((int)cells[i].x, (int)cells[i].y);
            Hero hero = unit as Hero;
            if (hero != null)
            {
                member.skin = hero.equippedSkin;
            }
            team.Add(member);
        }
        return team;
    }

    /// <summary>
    /// Cell of each party slot: x is the row (0 front, 1 back), y the column.
    /// </summary>
    static Vector2[] FormationCells(Formation formation)
    {
        switch (formation)
        {
            case Formation.Back3Forward1:
                return new Vector2[] { new Vector2(1f, 2f), new Vector2(1f, 1f), new Vector2(0f, 1f), new Vector2(1f, 0f) };
            case Formation.Back1Forward3:
                return new Vector2[] { new Vector2(0f, 2f), new Vector2(1f, 1f), new Vector2(0f, 1f), new Vector2(0f, 0f) };
            default:
                return new Vector2[] { new Vector2(1f, 1f), new Vector2(1f, 0f), new Vector2(0f, 1f), new Vector2(0f, 0f) };
        }
    }
}
