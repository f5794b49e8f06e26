/*
 * Builds named analytics events, each a report of key/value properties, and sends them to an
 * analytics reporter, to the AppsFlyer SDK, or to both. Each public event method creates an
 * AnalyticsReport, adds its own properties and hands it to AddHeadersAndSend. That method stamps
 * every report with the session timestamp, the user id from addUID and a creation time, then
 * routes it by two flags. The session timestamp must be set before any event is sent; Awake sets
 * it by creating the reporter and then calling StartSession. StartCombat and StartHeroBattle set
 * the shared combatID that later combat-related events copy into their reports.
 */
using System;
using System.Linq;
using UnityEngine;
using Secure;
using System.Collections.Generic;
using Renromex.Framework.Utils;

/// <summary>
/// A single scene-wide analytics hub, reached through the Singleton base, that holds the reporter,
/// the session start time and the id of the most recent combat.
/// </summary>
public class AnalyticsManager : Singleton<AnalyticsManager>
{
    /// <summary>
    /// Chosen once in Awake and used by every send; any event sent before Awake runs would hit a
    /// null reporter.
    /// </summary>
    private IAnalyticsReporter reporter;
    /// <summary>
    /// Custom date pattern with a 24-hour hour field and seconds precision.
    /// </summary>
    public const string timeFormat = "yyyy-MM-dd HH:mm:ss";
    /// <summary>
    /// Null until StartSession runs; sessionIDAsIntTimestamp reads .Value, so it throws if any
    /// report is built before the session starts.
    /// </summary>
    private DateTime? sessionID;
    /// <summary>
    /// Copied from profile.combatCount each time a combat or hero battle starts, so every later
    /// combat event reports the id of the most recent combat, not of any particular one.
    /// </summary>
    public long combatID;

    public void Dummy()
    {
    }

    #region Properties

    /// <summary>
    /// The session start expressed as whole seconds since 1970-01-01, rounded to the nearest
    /// second; for example, a start 86400.6 seconds after that epoch yields 86401. It is returned
    /// as a double, so reports carry a number with no fractional part.
    /// </summary>
    private double sessionIDAsIntTimestamp
    {
        get
        {
            // Subtracting DateTime values ignores DateTimeKind, so the UTC session time against
            // this epoch gives Unix seconds directly.
            return Math.Round((sessionID.Value - new DateTime(1970, 1, 1)).TotalSeconds);
        }
    }
    #endregion Properties

    #region Methods

    /// <summary>
    /// Calls the callback at once, on the caller's thread, with the device's current UTC clock. No
    /// request is made, so callers that chain on it finish before returning.
    /// </summary>
    protected void GetServerTime(Action<DateTime> action)
    {
        action(DateTime.UtcNow);
    }

    /// <summary>
    /// Adds a "userId" property to the report and passes the same report object on to the callback
    /// synchronously. The account ID from the player profile is preferred; the local GUID form from
    /// getPlayerUID is used whenever there is no profile, no linked account, or the linked
    /// account's ID is null.
    /// </summary>
    protected void addUID(AnalyticsReport report, Action<AnalyticsReport> callback)
    {
        string uid = null;
        // Priority is to use the logged in LiNK Account ID
        var profile = TKProfileService.getSingleton().Player;
        // The profile is re-fetched for the link below rather than reusing this variable, so both
        // reads go through the service.
        if (profile != null)
        {
            var link = TKProfileService.getSingleton().Player.LiNKAccount;
            if (link != null)
            {
                uid = link.ID;
            }
        }

        // Fall back to the local player GUID
        if (uid == null)
        {
            // Also taken when the linked account exists but its ID is null, since the check is on
            // uid rather than on link.
            uid = getPlayerUID();
        }
        report.addProperty("userId", uid);

        callback(report);
    }

    /// <summary>
    /// Builds an id such as "no-link-" followed by the local profile GUID. AccountMerged reuses it
    /// as the old id, so its format is what ties merged accounts back to their pre-link events.
    /// </summary>
    private string getPlayerUID()
    {
        return $"no-link-{PlayerProfile.Instance.GUID}";
    }


    #endregion Methods
    // Protected, internal methods declared here
    protected override void Awake()
    {
        // The base singleton setup runs first, before the reporter is created.
        base.Awake();
        // The editor gets a DebugReporter; player builds attach an NKAnalyticsReporter component
        // to this same GameObject, which ties its lifetime to this object.
        if (Application.isEditor)
        {
            reporter = new DebugReporter();
        }
        else
        {
            reporter = gameObject.AddComponent<NKAnalyticsReporter>();
        }
        // The reporter is started before StartSession because that call immediately sends the
        // startSession event through it.
        reporter.Start();

        // Sets sessionID; it has to run before any other event, because every header reads the
        // session timestamp.
        StartSession();
    }

    /// <summary>
    /// The name of Unity's RuntimePlatform enum value for the running build, sent with
    /// startSession.
    /// </summary>
    public string platform
    {
        get {
            string plat = Application.platform.ToString();
            return plat; // The platform used
        }
    }

    /// <summary>
    /// Sources reported as the loot_source string of getLoot events; values are sent by name, so
    /// renaming one changes the reported text.
    /// </summary>
    public enum LootSources {Combat, Gift, Exploring, Event, Quest, FeastHall, Shop, DailyChest, CombatBronze, CombatSilver, CombatGold, Ruby, BasicKeeperChest, GreaterKeeperChest, AwesomeKeeperChest, HeroicSmall, HeroicMedium, HeroicLarge, HeroicEpic, Unkown, GuildShop, BattleChestCommon, BattleChestRare, BattleChestEpic, Tower, BattleHistory, TutorialReward, WizardsChosen, StartingPotions}
    /// <summary>
    /// Maps a chest type to the loot source of the same name. It is a straight one-to-one check
    /// with the first match returning.
    /// </summary>
    public LootSources GetLootSourceFromChestType(TreasureChestType chestType)
    {
        if(chestType == TreasureChestType.CombatBronze) { return LootSources.CombatBronze; }
        if (chestType == TreasureChestType.CombatSilver) { return LootSources.CombatSilver; }
        if (chestType == TreasureChestType.CombatGold) { return LootSources.CombatGold; }
        if (chestType == TreasureChestType.Ruby) { return LootSources.Ruby; }
        if (chestType == TreasureChestType.BasicKeeperChest) { return LootSources.BasicKeeperChest; }
        if (chestType == TreasureChestType.GreaterKeeperChest) { return LootSources.GreaterKeeperChest; }
        if (chestType == TreasureChestType.AwesomeKeeperChest) { return LootSources.AwesomeKeeperChest; }
        if (chestType == TreasureChestType.HeroicSmall) { return LootSources.HeroicSmall; }
        if (chestType == TreasureChestType.HeroicMedium) { return LootSources.HeroicMedium; }
        if (chestType == TreasureChestType.HeroicLarge) { return LootSources.HeroicLarge; }
        if (chestType == TreasureChestType.HeroicEpic) { return LootSources.HeroicEpic; }
        if (chestType == TreasureChestType.BattleChestCommon) { return LootSources.BattleChestCommon; }
        if (chestType == TreasureChestType.BattleChestRare) { return LootSources.BattleChestRare; }
        if (chestType == TreasureChestType.BattleChestEpic) { return LootSources.BattleChestEpic; }
        // Any chest type not listed above, including values added later, falls through to Unkown.
        return LootSources.Unkown;
    }
    
    /// <summary>
    /// Its value name becomes both the event name suffix and the property key prefix in forgeItem.
    /// </summary>
    public enum ItemTypes {Weapon, Armor, Defense}
    public enum BuildingTypes {Barracks, FeastHall, Lord}
    /// <summary>
    /// Sent as text via ToString in end-of-combat and hero-battle events.
    /// </summary>
    public enum CombatStatus {Win, Loss, Quit, Empty, Replay, Draw}
    public enum CombatType {Campaign, WizardTower, Catacombs, TowerRaid}
    /// <summary>
    /// StartVideoWatch has an overload taking this enum; both overloads send the same event with
    /// reward_type as a string.
    /// </summary>
    public enum VideoRewardType {Interstitial, Gold, Gem, RecipeLearnTime, FeastHallRefreshFeast, WizardTowerRefreshTicket, ShopHeroRefresh, HeroicMission, FindLootRefresh, AttackTowerGetMoreAttacks, AttackTowerNewOpponent, PvPGetMoreAttacks}

    /// <summary>
    /// Adds the common headers and routes the report. The default sends only to the reporter;
    /// (true, false) sends to both the reporter and AppsFlyer; (true, true) sends only to
    /// AppsFlyer. Every call in this class that passes onlySendToAppsFlyer as true also passes
    /// alsoSendToAppsFlyer as true.
    /// </summary>
    protected void AddHeadersAndSend( AnalyticsReport report, bool alsoSendToAppsFlyer = false, bool onlySendToAppsFlyer = false ) {
        // Added before the callback chain, so it precedes userId and created_at in the property
        // list. SendToAppsFlyer keeps the first value for a repeated key, so any session_id the
        // caller added earlier wins there.
        report.addProperty("session_id", this.sessionIDAsIntTimestamp);        
        // Both callbacks run synchronously, so the report is fully sent before this method
        // returns.
        addUID( report, (AnalyticsReport r) => {
            GetServerTime( (DateTime submitTime) => {
                // created_at is the send time. StartCombat sets it to the combat start time
                // instead.
                r.addProperty( "created_at", submitTime );
                if (!onlySendToAppsFlyer) {
                    reporter.SendReport( r );
                }
                if (alsoSendToAppsFlyer) {
                    // The outer report is the same object addUID handed back as r, so AppsFlyer
                    // also receives the userId and created_at properties.
                    this.SendToAppsFlyer( report );
                }
            } );
        } );
    }

    // Initially only used for BI to create a funnel for acquisition spend.
    // If required facebook/cbt/any other services could be added here.

    // Create new methods, not modifying existing ones for this,
    // by calling into the event triggering code after this.
    protected void SendToAppsFlyer( AnalyticsReport report ){
        // AppsFlyer takes a flat string-to-string map, so the report's property pairs are
        // flattened into one.
        var rich = new Dictionary<string, string>();
        // With no property list, nothing at all is sent to AppsFlyer, not even the bare event
        // name.
        if (report.properties != null) {
            for (int ii = 0; ii < report.properties.Count; ii++) {
                var prop = report.properties [ii];
                // Entries that lack both a key and a value are skipped rather than indexed.
                if (prop.Length < 2) {
                    continue;
                }

                var key = prop [0];
                // The first value for a key is kept and later duplicates are only logged. For
                // example, pairs ("a","1") then ("a","2") produce {a:"1"} plus one log line.
                if (!rich.ContainsKey( key )) {
                    rich.Add( key, prop [1] );
                } else {
                    Debug.Log( "Apps Flyer event key already added: " + key );
                }
            }

            // Sent under the same event name the report was created with.
            AppsFlyer.trackRichEvent (report.eventName, rich);
        }
    }

    /// <summary>
    /// Marks the start of the analytics session and reports it once per instance.
    /// </summary>
    private void StartSession() 
    {
        // A repeat call leaves the original session time in place, so the session id stays stable
        // for the object's lifetime.
        if (!sessionID.HasValue)
        {
            // This must be assigned before AddHeadersAndSend below, which reads it to build
            // session_id.
            this.sessionID = DateTime.UtcNow;
            AnalyticsReport report = new AnalyticsReport("startSession");
            report.addProperty("client_version", BuildInfoSettings.Instance.buildNumber);
            report.addProperty("os_language", Application.systemLanguage.ToString());
            report.addProperty("platform", this.platform);

            // Reporter only, like the other default-routed events.
            AddHeadersAndSend( report );
        }
    }

    // BOSS STAGE
    public void AttackBossStart( int bossStage ) {
        // Boss-stage events carry only their stage and damage data, plus the common headers.
        AnalyticsReport report = new AnalyticsReport("attackBossStart");
        report.addProperty("boss_stage", bossStage);
        AddHeadersAndSend( report );
    }

    public void AttackBossEnd( int bossStage, int damageDealt ) {
        AnalyticsReport report = new AnalyticsReport("attackBossEnd");
        report.addProperty("boss_stage", bossStage);
        report.addProperty("damage_dealt", damageDealt);
        AddHeadersAndSend( report );
    }

    /// <summary>
    /// Reports the gem cost of extra boss attacks; reporter only.
    /// </summary>
    public void BuyBossAttacks( int gemsSpent ) {
        AnalyticsReport report = new AnalyticsReport("buyBossAttacks");
        report.addProperty("gems_spent", gemsSpent);
        AddHeadersAndSend( report );
    }// END BOSS STAGE

    /// <summary>
    /// Starts a new combat id, records the party and the player's balances, and sends the report
    /// with the given start time. It then sends a heroLoadOut report for each party slot and, for
    /// campaign fights, credits an attempt.
    /// </summary>
    public void StartCombat(CombatType type, PlayerProfile profile, int combatValue, int campaign, int adventure, Party party, DateTime startTime){
        AnalyticsReport report = new AnalyticsReport("startCombat");
        // Reads the counter, then increments it, so ids run 0, 1, 2 and so on per profile. Every
        // event reported until the next combat start carries this value.
        combatID = profile.combatCount;
        profile.combatCount++;
        report.addProperty("adventure", adventure);
        report.addProperty("campaign", campaign);
        report.addProperty("formation", party.formation.ToString());

        // Slot numbers follow list positions, so an empty slot leaves a gap. For example, dudes
        // {5,0,7} yields hero1 and hero3 but no hero2.
        for (int ii = 0; ii < party.dudes.Count; ii++)
        {
            // Zero marks an empty slot and adds no hero keys.
            if (party.dudes[ii] == 0) continue;
            Unit t = profile.GetUnit(party.dudes[ii]);
            if (t != null)
            {
                report.addProperty("hero" + (ii + 1), t.unitAsset.unitCode.ToString());
                report.addProperty("unit" + (ii + 1) + "_lvl", (int)t.level);
            }
        }
        // Balances are cast to int before sending, so any fractional part is truncated.
        report.addProperty("lord_level", (int)profile.lordLevel);
        report.addProperty("gold_balance", (int)profile.gold);
        report.addProperty("training_points_balance", (int)profile.trainingPoints);
        report.addProperty("food_balance", (int)profile.kitchen.food);
        report.addProperty("skill_points_balance", (int)profile.skillPoints);
        report.addProperty("platinum_balance", (int)profile.metal);
        report.addProperty("combat_type", type.ToString());
        report.addProperty("combat_value", combatValue);
        report.addProperty("combat_id", this.combatID);
        // Headers are set here by hand instead of through AddHeadersAndSend, so created_at is the
        // supplied start time rather than the send time, and this event never goes to AppsFlyer.
        report.addProperty("session_id", sessionIDAsIntTimestamp);
        report.addProperty("created_at", startTime);
        // addUID calls back synchronously, so the startCombat report is sent before any
        // heroLoadOut report.
        addUID(report, (AnalyticsReport r) => {
            reporter.SendReport(r);

            // Runs over every slot, empty ones included; HeroLoadOut returns without sending when
            // GetHero gives back null.
            for (int ii = 0; ii < party.dudes.Count; ii++)
            {
                HeroLoadOut(profile.GetHero((UnitCode)party.dudes[ii]));
            }
        });

        // Only campaign fights credit an attempt. When onKong is set, the profile's
        // campaignAttempts is also submitted as a statistic.
        if (type == CombatType.Campaign)
        {
            PlayerProfileService srv = PlayerProfileService.getSingleton() as PlayerProfileService;
            srv.CreditCampaignAttempts();
            if (TKProfileService.onKong) KongregateAPIBehaviour.instance.SubmitStatistic("campaignAttempt", (int)profile.campaignAttempts);
        }
    }

    /// <summary>
    /// Unlike most events this one is sent to the reporter and AppsFlyer.
    /// </summary>
    public void FindLootCompleted(UnitCode unit) {
        AnalyticsReport report = new AnalyticsReport("findLootCompleted");
        report.addProperty("unit", unit.ToString());
        report.addProperty("combat_id", this.combatID);
        // The (true, false) pair means reporter plus AppsFlyer.
        AddHeadersAndSend( report, true, false );
    }

    /// <summary>
    /// Uses the combatID from the most recent combat start; this method does not create a new one.
    /// </summary>
    public void StartWizardsChosenStage(int wizardTeamId, int roundID, bool directClick) {
        AnalyticsReport report = new AnalyticsReport("startWizardsChosen");
        report.addProperty("combat_id", this.combatID);
        report.addProperty("wizard_team_id", wizardTeamId);
        report.addProperty("round_id", roundID);
        report.addProperty("direct_click", directClick);
        AddHeadersAndSend( report, true, false );
    }

    /// <summary>
    /// Sent to the reporter and AppsFlyer, with the result as the CombatStatus name.
    /// </summary>
    public void EndWizardsChosen(CombatStatus status)
    {
        AnalyticsReport report = new AnalyticsReport("endWizardsChosen");
        report.addProperty("combat_id", this.combatID);
        report.addProperty("result", status.ToString());
        AddHeadersAndSend( report, true, false );
    }

    /// <summary>
    /// Sends the result under the key win_loss_quit, tied to the current combatID, to both
    /// destinations.
    /// </summary>
    public void EndCombat(CombatStatus status, GameMode gameMode)
    {
        AnalyticsReport report = new AnalyticsReport("endCombat");
        report.addProperty("win_loss_quit", status.ToString());
        report.addProperty("combat_id", this.combatID);
        AddHeadersAndSend( report, true, false );
    }

    /// <summary>
    /// Plain level-up events are sent to the reporter only.
    /// </summary>
    public void levelUpHero(string heroName, int newLevel){
        AnalyticsReport report = new AnalyticsReport("levelUpHero");
        report.addProperty("hero_name", heroName);
        report.addProperty("new_level", newLevel);
        AddHeadersAndSend( report );
    }

    public void levelUpArtisan(string artisanName, int newLevel){
        AnalyticsReport report = new AnalyticsReport("levelUpArtisan");
        report.addProperty("artisan_name", artisanName);
        report.addProperty("new_level", newLevel);
        AddHeadersAndSend( report );
    }

    /// <summary>
    /// The combat id is stored under the key combatID here, spelled differently from the combat_id
    /// key other events use, so queries on this event need that name.
    /// </summary>
    public void getLoot(string lootName, int lootAmount, int lootLevel, LootSources source, string lootType)
    {
        AnalyticsReport report = new AnalyticsReport("getLoot");
        report.addProperty("loot_source", source.ToString());
        report.addProperty("combatID", this.combatID);
        report.addProperty("loot_name", lootName);
        report.addProperty("loot_level", lootLevel);
        report.addProperty("loot_amount", lootAmount);
        report.addProperty("loot_type", lootType);
        AddHeadersAndSend( report );
    }

    /// <summary>
    /// The item type feeds both the event name and the key prefixes. For example, ItemTypes.Armor
    /// gives event "forgeArmor" with keys "Armor_name" and "Armor_level".
    /// </summary>
    public void forgeItem(string itemName, int itemLevel, ItemTypes type, int goldUsed)
    {
        AnalyticsReport report = new AnalyticsReport("forge" + type);
        report.addProperty(type + "_name", itemName);
        report.addProperty(type + "_level", itemLevel);
        report.addProperty("gold_used", goldUsed);
        AddHeadersAndSend( report );
    }

    /// <summary>
    /// The feast hall level-up is sent to both the reporter and AppsFlyer.
    /// </summary>
    public void levelUpFeastHall(int gold_cost, int new_level)
    {
        AnalyticsReport report = new AnalyticsReport("levelUpFeastHall");
        report.addProperty("gold_cost", gold_cost);
        report.addProperty("new_level", new_level);
        AddHeadersAndSend( report, true, false );
    }

    /// <summary>
    /// Sent to both destinations. When onKong is set, the new level is also submitted as the
    /// keeperLevelUp statistic.
    /// </summary>
    public void LevelUpLord(int new_level){
        AnalyticsReport report = new AnalyticsReport("levelUpLord");
        report.addProperty("new_level", new_level);
        AddHeadersAndSend( report, true, false );
        
        if(TKProfileService.onKong) { KongregateAPIBehaviour.instance.SubmitStatistic ("keeperLevelUp", new_level); }
    }

    /// <summary>
    /// The event name is buyShopHero even though the method is named buyTavernHero. gold_cost is
    /// sent as a float and was_soulstone as an int.
    /// </summary>
    public void buyTavernHero(string heroName, float gold_cost, int was_soulstone){
        AnalyticsReport report = new AnalyticsReport("buyShopHero");
        report.addProperty("gold_cost", gold_cost);
        report.addProperty("was_soulstone", was_soulstone);
        report.addProperty("hero_name", heroName);
        AddHeadersAndSend( report );
    }

    /// <summary>
    /// amount_spent is a float, and gems_spent and gold_amount are ints.
    /// </summary>
    public void BuyGold(int goldAmount, int gemSpent, float amountSpent){
        AnalyticsReport report = new AnalyticsReport("buyGold");
        report.addProperty("gold_amount", goldAmount);
        report.addProperty("gems_spent", gemSpent);
        report.addProperty("amount_spent", amountSpent);
        AddHeadersAndSend( report );
    }

    public void BuyGem(int gemAmount, float amountSpent){
        AnalyticsReport report = new AnalyticsReport("buyGem");
        report.addProperty("gem_amount", gemAmount);
        report.addProperty("amount_spent", amountSpent);
        AddHeadersAndSend( report );
    }

    public void BuyChest(string chest_type, int gems_spent)
    {
        AnalyticsReport report = new AnalyticsReport("buyChest");
        report.addProperty("chest_type", chest_type);
        report.addProperty("gems_spent", gems_spent);
        AddHeadersAndSend( report );
    }

    /// <summary>
    /// Reads the localized item name, so the reported name depends on the player's language.
    /// </summary>
    public void BuyItem(ShopItemDef itemDef){
        AnalyticsReport report = new AnalyticsReport("buyItem");
        report.addProperty("item_name", itemDef.ItemNameLoc);
        report.addProperty("amount_spent", itemDef.cost);
        report.addProperty("currency", itemDef.costCurrency.ToString());
        AddHeadersAndSend( report );
    }

    /// <summary>
    /// The gem cost is taken from the shop definition, not from the potion count.
    /// </summary>
    public void BuyPotionsWithGems( ShopItemDef shopItemDef, int numPotions ) {
        AnalyticsReport report = new AnalyticsReport("buyPotionsWithGems");
        report.addProperty("gems_spent", shopItemDef.cost);
        report.addProperty("potions_acquired", numPotions);
        AddHeadersAndSend( report );
    }

    /// <summary>
    /// Same properties as BuyItem under a different event name.
    /// </summary>
    public void TappedOnBetaItem(ShopItemDef itemDef)
    {
        AnalyticsReport report = new AnalyticsReport("tappedOnBetaItem");
        report.addProperty("item_name", itemDef.ItemNameLoc);
        report.addProperty("amount_spent", itemDef.cost);
        report.addProperty("currency", itemDef.costCurrency.ToString());
        AddHeadersAndSend( report );
    }

    /// <summary>
    /// Records a scroll use with the skill's level before the scroll applies, under the
    /// curr_skill_level key.
    /// </summary>
    public void useSkillScroll(string scrollType, int curr_skill_level, int gold_cost, string skillName, string heroName){
        AnalyticsReport report = new AnalyticsReport("useSkillScroll");
        report.addProperty("scroll_type", scrollType);
        report.addProperty("curr_skill_level", curr_skill_level);
        report.addProperty("gold_cost", gold_cost);
        report.addProperty("skill_name", skillName);
        report.addProperty("hero", heroName);
        AddHeadersAndSend( report );
    }

    public void levelUpSkill(string skillName, string heroName, int new_level){
        AnalyticsReport report = new AnalyticsReport("levelUpSkill");
        report.addProperty("skill_name", skillName);
        report.addProperty("hero", heroName);
        report.addProperty("new_level", new_level);
        AddHeadersAndSend( report );
    }

    /// <summary>
    /// Sent as startHeroicMission. hero_name is the unit code's name, and the level is truncated to
    /// int.
    /// </summary>
    public void StartExploring(string missionName, Hero hero, string mission_type, int exploreID ) {
        AnalyticsReport report = new AnalyticsReport("startHeroicMission");
        report.addProperty("mission_name", missionName);
        report.addProperty("hero_name", hero.unitAsset.unitCode.ToString());
        report.addProperty("hero_level", (int)hero.level);
        report.addProperty("mission_type", mission_type);
        report.addProperty("explore_id", exploreID);
        AddHeadersAndSend( report );
    }

    /// <summary>
    /// The loot type is sent as its numeric enum value in text form, so renaming the enum leaves
    /// reports unchanged but reordering it does not.
    /// </summary>
    public void EndExploring(int exploreID, HeroicLootType lootType)
    {
        AnalyticsReport report = new AnalyticsReport("endHeroicMission");
        report.addProperty("lootType", ((int)lootType).ToString());
        report.addProperty("explore_id", exploreID);
        AddHeadersAndSend( report );
    }

    /// <summary>
    /// Records how much matchmaking time was left and the match state's name.
    /// </summary>
    public void CancelHeroBattle(int findMatchTimeRemaining, FindMatchState matchState){
        AnalyticsReport report = new AnalyticsReport("cancelHeroBattle");
        report.addProperty("time_remaining", findMatchTimeRemaining);
        report.addProperty("match_state", matchState.ToString());
        AddHeadersAndSend( report );
    }

    public void OpenMegaChest(){
        AnalyticsReport report = new AnalyticsReport("openMegaChest");
        AddHeadersAndSend( report );
    }

    /// <summary>
    /// Daily quests are labelled "Daily" and all others "NonDaily".
    /// </summary>
    public void QuestCompleted(QuestDef def){
        AnalyticsReport report = new AnalyticsReport("completeQuest");
        report.addProperty("quest_type", (def.dailyQuest) ? "Daily" : "NonDaily");
        report.addProperty("quest_name", def.QuestName);
        AddHeadersAndSend( report );
    }

    /// <summary>
    /// Tied to the current combatID, with stage and cause passed in by the caller.
    /// </summary>
    public void HeroDied(string heroName, int stage, string deathCause){
        AnalyticsReport report = new AnalyticsReport("heroDied");
        report.addProperty("hero_name", heroName);
        report.addProperty("combat_id", this.combatID);
        report.addProperty("stage_id", stage);
        report.addProperty("killed_by", deathCause);
        AddHeadersAndSend( report );
    }

    /// <summary>
    /// Same shape as HeroDied, minus the cause.
    /// </summary>
    public void MonsterDied(string monsterName, int stage){
        AnalyticsReport report = new AnalyticsReport("monsterDied");
        report.addProperty("monster_name", monsterName);
        report.addProperty("combat_id", this.combatID);
        report.addProperty("stage_id", stage);
        AddHeadersAndSend( report );
    }

    /// <summary>
    /// The skill is reported by its skill code name.
    /// </summary>
    public void SoulSkillUsed(BSoulSkillModel skill)
    {
        AnalyticsReport report = new AnalyticsReport("soulSkillUsed");
        report.addProperty("skill_name", skill.skillAsset.skillCode.ToString());
        report.addProperty("combat_id", this.combatID);
        AddHeadersAndSend( report );
    }

    /// <summary>
    /// Reports an item sale and the gold it returned.
    /// </summary>
    public void ItemSold(string itemName, int item_level, int goldGained)
    {
        AnalyticsReport report = new AnalyticsReport("sellItem");
        report.addProperty("item_name", itemName);
        report.addProperty("item_level", item_level);
        report.addProperty("gold_gained", goldGained);
        AddHeadersAndSend( report );
    }
    /// <summary>
    /// Same shape as ItemSold, under the sellMonster event name.
    /// </summary>
    public void MonsterSold(string monster_name, int monster_level, int goldGained){
        AnalyticsReport report = new AnalyticsReport("sellMonster");
        report.addProperty("monster_name", monster_name);
        report.addProperty("monster_level", monster_level);
        report.addProperty("gold_gained", goldGained);
        AddHeadersAndSend( report );
    }

    /// <summary>
    /// Sent as sellDefense; the method name spells it DefenceSold.
    /// </summary>
    public void DefenceSold(string defense_name, int defense_level, int goldGained)
    {
        AnalyticsReport report = new AnalyticsReport("sellDefense");
        report.addProperty("defense_name", defense_name);
        report.addProperty("defense_level", defense_level);
        report.addProperty("gold_gained", goldGained);
        AddHeadersAndSend( report );
    }

    /// <summary>
    /// Sends one report of a hero's assigned skills and gear; a null hero sends nothing.
    /// </summary>
    void HeroLoadOut(Hero hero)
    {
        if (hero == null) return;

        AnalyticsReport report = new AnalyticsReport("heroLoadOut");
        report.addProperty("hero_name", hero.unitAsset.unitCode.ToString());
        // Each slot's skill is sent through ToString, so the keys are always present whatever
        // GetAssignedSkill returns for an empty slot, as long as it isn't null.
        report.addProperty("active_skill_1", hero.GetAssignedSkill(AssignedSlot.active1).ToString());
        report.addProperty("active_skill_2", hero.GetAssignedSkill(AssignedSlot.active2).ToString());
        report.addProperty("active_skill_3", hero.GetAssignedSkill(AssignedSlot.active3).ToString());
        report.addProperty("passive_skill_1", hero.GetAssignedSkill(AssignedSlot.passive1).ToString());
        report.addProperty("passive_skill_2", hero.GetAssignedSkill(AssignedSlot.passive2).ToString());
        // A missing weapon or armor still sends its keys, with an empty name and level 0, so every
        // loadout report has the same columns.
        if (hero.equipedWeapon != null)
        {
            report.addProperty("weapon_name", hero.equipedWeapon.weaponCode.ToString());
            report.addProperty("weapon_level", hero.equipedWeapon.Level);           
        }
        else //Default values
        {
            report.addProperty("weapon_name", string.Empty);
            report.addProperty("weapon_level", 0);
        }
        if (hero.equipedArmor != null)
        {
            report.addProperty("armor_name", hero.equipedArmor.armorSetCode.ToString());
            report.addProperty("armor_level", hero.equipedArmor.Level);
        }
        else //Default values
        {
            report.addProperty("armor_name", string.Empty);
            report.addProperty("armor_level", 0); 
        }
        // Carries the combat id set just before by StartCombat, which calls this method.
        report.addProperty("combat_id", this.combatID);
        AddHeadersAndSend( report );
    }

    /// <summary>
    /// Reports the reason text and a float value for a detected cheat.
    /// </summary>
    public void HackerDetected(string reason, float hack_value){
        AnalyticsReport report = new AnalyticsReport("hackerDetected");
        report.addProperty("reason", reason);
        report.addProperty("hack_value", hack_value);
        AddHeadersAndSend( report );
    }

    /// <summary>
    /// Records a consumed feast by its type.
    /// </summary>
    public void FeastConsumed(string feast_type)
    {
        AnalyticsReport report = new AnalyticsReport("feastConsumed");
        report.addProperty("feast_type", feast_type);
        AddHeadersAndSend( report );
    }

    /// <summary>
    /// Records finishing a feast early for gems, with the time that was left.
    /// </summary>
    public void FeastInstaReady(string feast_type, int time_left, int gems_spent)
    {
        AnalyticsReport report = new AnalyticsReport("feastInstaReady");
        report.addProperty("feast_type", feast_type);
        report.addProperty("time_left", time_left);
        report.addProperty("gems_spent", gems_spent);
        AddHeadersAndSend( report );
    }

    public void FoodBought(int amount_bought, int gems_spent)
    {
        AnalyticsReport report = new AnalyticsReport("foodBought");
        report.addProperty("amount_bought", amount_bought);
        report.addProperty("gems_spent", gems_spent);
        AddHeadersAndSend( report );
    }

    /// <summary>
    /// Insta events record the gem cost with the resulting level.
    /// </summary>
    public void InstaLevelHero(int gems_spent, string hero_name, int new_level)
    {
        AnalyticsReport report = new AnalyticsReport("instaLevelHero");
        report.addProperty("gems_spent", gems_spent);
        report.addProperty("hero_name", hero_name);
        report.addProperty("new_level", new_level);
        AddHeadersAndSend( report );
    }

    public void InstaLevelSkill(int gems_spent, string hero_name, string skill_name, int new_skill_level)
    {
        AnalyticsReport report = new AnalyticsReport("instaLevelSkill");
        report.addProperty("gems_spent", gems_spent);        
        report.addProperty("hero_name", hero_name);
        report.addProperty("skill_name", skill_name);
        report.addProperty("new_skill_level", new_skill_level);
        AddHeadersAndSend( report );
    }

    /// <summary>
    /// Opening heroic loot early for gems, with the time that remained.
    /// </summary>
    public void InstaOpenHeroicLoot( string loot_type, int time_remaining, int gems_spent )
    {
        AnalyticsReport report = new AnalyticsReport("instaOpenHeroicLoot");
        report.addProperty("loot_type", loot_type);
        report.addProperty("time_remaining", time_remaining);
        report.addProperty("gems_spent", gems_spent);
        AddHeadersAndSend( report );
    }

    /// <summary>
    /// Joining is sent to both destinations, while applying, accepting and rejecting go to the
    /// reporter only.
    /// </summary>
    public void JoinGuild(string guild_id, int player_level)
    {
        AnalyticsReport report = new AnalyticsReport("joinGuild");
        report.addProperty("guild_id", guild_id);
        report.addProperty("player_level", player_level);
        AddHeadersAndSend( report, true, false );
    }

    public void ApplyToJoinGuild(string guild_id, int player_level)
    {
        AnalyticsReport report = new AnalyticsReport("applyToJoinGuild");
        report.addProperty("guild_id", guild_id);
        report.addProperty("player_level", player_level);
        AddHeadersAndSend( report );
    }

    public void RejectApplicant(string applicant_id, int applicant_level, string guild_id)
    {
        AnalyticsReport report = new AnalyticsReport("rejectApplicant");
        report.addProperty("applicant_id", applicant_id);
        report.addProperty("applicant_level", applicant_level);
        report.addProperty("guild_id", guild_id);
        AddHeadersAndSend( report );
    }

    public void AcceptApplicant(string applicant_id, int applicant_level, string guild_id)
    {
        AnalyticsReport report = new AnalyticsReport("acceptApplicant");
        report.addProperty("applicant_id", applicant_id);
        report.addProperty("applicant_level", applicant_level);
        report.addProperty("guild_id", guild_id);
        AddHeadersAndSend( report );
    }

    /// <summary>
    /// Carries the guild's id, name and recruit type with both currency costs.
    /// </summary>
    public void CreateGuild(string guild_id, string guild_name, string guild_recruit_type, int gold_spent, int gems_spent)
    {
        AnalyticsReport report = new AnalyticsReport("createGuild");
        report.addProperty("guild_id", guild_id);
        report.addProperty("guild_name", guild_name);
        report.addProperty("guild_recruit_type", guild_recruit_type);
        report.addProperty("gold_spent", gold_spent);
        report.addProperty("gems_spent", gems_spent);
        AddHeadersAndSend( report );
    }

    /// <summary>
    /// Records the item's level and its new enchant level together.
    /// </summary>
    public void EnchantItem(string item_name, string item_type, int item_level, int new_enchant_level, int gold_spent)
    {
        AnalyticsReport report = new AnalyticsReport("enchantItem");
        report.addProperty("item_name", item_name);
        report.addProperty("item_type", item_type);
        report.addProperty("item_level", item_level);
        report.addProperty("new_enchant_level", new_enchant_level);
        report.addProperty("gold_spent", gold_spent);
        AddHeadersAndSend( report );
    }

    /// <summary>
    /// Records which tower floor got which defender and at what level.
    /// </summary>
    public void PlaceDefender(int tower_floor, string defender_type, string defender_name, int defender_level)
    {
        AnalyticsReport report = new AnalyticsReport("placeDefender");
        report.addProperty("tower_floor", tower_floor);
        report.addProperty("defender_type", defender_type);
        report.addProperty("defender_name", defender_name);
        report.addProperty("defender_level", defender_level);
        AddHeadersAndSend( report );
    }

    public void LeaveGuild(string guild_id)
    {
        AnalyticsReport report = new AnalyticsReport("leaveGuild");
        report.addProperty("guild_id", guild_id);
        AddHeadersAndSend( report );
    }

    /// <summary>
    /// old_userid is always the local GUID form from getPlayerUID, while the userId header may
    /// already be the linked account ID. Sent to both destinations.
    /// </summary>
    public void AccountMerged(string newID)
    {
        AnalyticsReport report = new AnalyticsReport("accountMerged");
        report.addProperty("new_userid", newID);
        report.addProperty("old_userid", getPlayerUID());
        AddHeadersAndSend( report, true, false );
    }

    /// <summary>
    /// Besides the report, records a Crashlytics key named "PvpSync" plus info, so each distinct
    /// info string gets its own key and a repeat overwrites the earlier value.
    /// </summary>
    public void HeroBattleDesync(string matchID, string replay, string info) {
        AnalyticsReport report = new AnalyticsReport("heroBattleDesync");
        report.addProperty("match_id", matchID);
        report.addProperty("replay", replay);
        report.addProperty("info", info);
        AddHeadersAndSend( report );

        Fabric.Crashlytics.Crashlytics.SetKeyValue("PvpSync" + info, "Match:" + matchID + ", Replay:" + replay);
    }

    public void CollectTowerIncome(int gold_collected, string soulstone_collected)
    {
        AnalyticsReport report = new AnalyticsReport("collectTowerIncome");
        report.addProperty("gold_collected", gold_collected);
        report.addProperty("soulstone_collected", soulstone_collected);
        AddHeadersAndSend( report );
    }

    /// <summary>
    /// Sends two events: a generic one to the reporter and a per-step one only to AppsFlyer. For
    /// example, step 3 sends "tutorialStepComplete" and "tutorialStepComplete3".
    /// </summary>
    public void TutorialStepComplete(int tutorial_step){
        AnalyticsReport report = new AnalyticsReport("tutorialStepComplete");
        report.addProperty("tutorial_step", tutorial_step);
        AddHeadersAndSend( report );

        AnalyticsReport report2 = new AnalyticsReport("tutorialStepComplete" + tutorial_step.ToString());
        report2.addProperty("tutorial_step", tutorial_step);
        AddHeadersAndSend(report2, true, true);
    }

    public void CombineItem(int gold_spent, CombineItem targetItem, int oldLevel, int newLevel, List<CombineItem> scrapedItems) {
        // Stays empty when the target is none of the three checked types, and item_type is then
        // sent as an empty string.
        string itemType = string.Empty;
        if(targetItem is Weapon) { itemType = "Weapon"; }
        else if (targetItem is Armor) { itemType = "Armor"; }
        else if (targetItem is Unit) { itemType = "Unit"; }
        AnalyticsReport report = new AnalyticsReport("combineItem");
        report.addProperty("gold_spent", gold_spent);
        report.addProperty("item_type", itemType);
        report.addProperty("item_name", targetItem.Name);
        report.addProperty("item_level", oldLevel);
        report.addProperty("new_combine_level", newLevel);
        // Always writes six numbered slots. With two scraped items, slots 1 and 2 hold their data
        // and slots 3 to 6 get level 0 and an empty name; items past the sixth are not reported.
        for (int i = 0; i < 6; i++)
        {
            if(i < scrapedItems.Count)
            {
                report.addProperty("item_level" + (i + 1), scrapedItems[i].Level);
                report.addProperty("item_name" + (i + 1), scrapedItems[i].Name);
            }
            else
            {
                report.addProperty("item_level" + (i + 1), 0);
                report.addProperty("item_name" + (i + 1), string.Empty);
            }
        }
        AddHeadersAndSend( report );
    }

    /// <summary>
    /// Records a hero shop refresh with the keeper level and gem cost.
    /// </summary>
    public void RefreshHeroShop(int keeper_level, int gems_spent)
    {
        AnalyticsReport report = new AnalyticsReport("refreshHeroShop");
        report.addProperty("keeper_level", keeper_level);
        report.addProperty("gems_spent", gems_spent);
        AddHeadersAndSend( report );
    }

    public void PromoteHero(string hero_name, int new_star_level, int gold_spent)
    {
        AnalyticsReport report = new AnalyticsReport("promoteHero");
        report.addProperty("hero_name", hero_name);
        report.addProperty("new_star_level", new_star_level);
        report.addProperty("gold_spent", gold_spent);
        AddHeadersAndSend( report );
    }

    /// <summary>
    /// Records which tower floor was built and its gold cost.
    /// </summary>
    public void BuildTowerFloor(int floor_built, int gold_spent)
    {
        AnalyticsReport report = new AnalyticsReport("buildTowerFloor");
        report.addProperty("floor_built", floor_built);
        report.addProperty("gold_spent", gold_spent);
        AddHeadersAndSend( report );
    }

    public void NewPvpOpponent( int gold_spent )
    {
        AnalyticsReport report = new AnalyticsReport("newPvpOpponent");
        report.addProperty("gold_spent", gold_spent);
        AddHeadersAndSend( report );
    }

    public void RefreshFindLoot(string hero, int gems_spent)
    {
        AnalyticsReport report = new AnalyticsReport("refreshFindLoot");
        report.addProperty("hero", hero);
        report.addProperty("gems_spent", gems_spent);
        AddHeadersAndSend( report );
    }

    public void BuyTowerTickets(int gems_spent, int tickets_bought)
    {
        AnalyticsReport report = new AnalyticsReport("buyTowerTickets");
        report.addProperty("gems_spent", gems_spent);
        report.addProperty("tickets_bought", tickets_bought);
        AddHeadersAndSend( report );
    }

    public void BuyMorePvpAttacks(int gems_spent, int attacks_bought)
    {
        AnalyticsReport report = new AnalyticsReport("buyMorePvpAttacks");
        report.addProperty("gems_spent", gems_spent);
        report.addProperty("attacks_bought", attacks_bought);
        AddHeadersAndSend( report );
    }

    public void BuyTrainingPack(string pack_name, int gems_spent)
    {
        AnalyticsReport report = new AnalyticsReport("buyTrainingPack");
        report.addProperty("pack_name", pack_name);
        report.addProperty("gems_spent", gems_spent);
        AddHeadersAndSend( report );
    }

    /// <summary>
    /// gems_spent is a float here, unlike the int gem counts in other events.
    /// </summary>
    public void BuyCraftingPack(string pack_name, float gems_spent)
    {
        AnalyticsReport report = new AnalyticsReport("buyCraftingPack");
        report.addProperty("pack_name", pack_name);
        report.addProperty("gems_spent", gems_spent);
        AddHeadersAndSend( report );
    }

    /// <summary>
    /// Records guild marks spent on an item and the balance left.
    /// </summary>
    public void GuildMarksSpent(int guildMarksSpent, string itemName, int guildMarksRemaining)
    {
        AnalyticsReport report = new AnalyticsReport("guildMarksSpent");
        report.addProperty("guild_marks_spent", guildMarksSpent);
        report.addProperty("item_name", itemName);
        report.addProperty("guild_marks_remaining", guildMarksRemaining);
        AddHeadersAndSend( report );
    }

    /// <summary>
    /// Returns getValueFunction applied to list[index] when the list exists, index is below Count
    /// and the element isn't null; otherwise returns def. For example, a two-item list with index 2
    /// returns def.
    /// </summary>
    string GetValueOrDefault<T>(List<T> list, int index, string def, Func<T, string> getValueFunction)
    {
        if (list != null && list.Count > index && list[index] != null)
        {
            return getValueFunction(list[index]);
        }

        return def;
    }

    /// <summary>
    /// This overload takes the reward type as free text; the other takes the enum and sends its
    /// name under the same key.
    /// </summary>
    public void StartVideoWatch(string reward_type, int reward_amount, int video_id)
    {
        AnalyticsReport report = new AnalyticsReport("startVideoWatch");
        report.addProperty("reward_type", reward_type);
        report.addProperty("reward_amount", reward_amount);
        report.addProperty("video_id", video_id);
        AddHeadersAndSend( report );
    }

    public void StartVideoWatch(VideoRewardType reward_type, int reward_amount, int video_id)
    {
        AnalyticsReport report = new AnalyticsReport("startVideoWatch");
        report.addProperty("reward_type", reward_type.ToString());
        report.addProperty("reward_amount", reward_amount);
        report.addProperty("video_id", video_id);
        AddHeadersAndSend( report );
    }

    /// <summary>
    /// Pairs with StartVideoWatch through video_id.
    /// </summary>
    public void EndVideoWatch(int video_id)
    {
        AnalyticsReport report = new AnalyticsReport("endVideoWatch");
        report.addProperty("video_id", video_id);
        AddHeadersAndSend( report );
    }

    /// <summary>
    /// Records the gem cost of the unlock.
    /// </summary>
    public void UnlockBarbarian( int gems_spent )
    {
        AnalyticsReport report = new AnalyticsReport("unlockBarbarian");
        report.addProperty("gems_spent", gems_spent);
        AddHeadersAndSend( report );
    }

    /// <summary>
    /// Starts a new combat id for a hero battle round and reports the round's formation, units, the
    /// player's balances, the match and the opponent.
    /// </summary>
    public void StartHeroBattle( BMultiplayerController mpController, PlayerProfile profile, int roundIndex )
    {
        var teamStages = mpController.gameData.setupData.stages;
        // Used when roundIndex has no matching stage, and in that case no hero keys are added.
        Formation formation = Formation.Back2Forward2;
        if (roundIndex < teamStages.Count) {
            formation = teamStages [roundIndex].formation;
        }
        var units = roundIndex < teamStages.Count ? teamStages [roundIndex].units : null;

        AnalyticsReport report = new AnalyticsReport("startHeroBattle");
        // Shares the profile's combat counter with StartCombat, so campaign fights and hero
        // battles draw from one id sequence.
        combatID = profile.combatCount;
        profile.combatCount++;
        report.addProperty("formation", formation.ToString());

        if (units != null) {
            for (int ii = 0; ii < units.Count; ii++) {
                // The hero key is written even for UnitCode.None, but the level key only for slots
                // holding a hero found in the profile.
                report.addProperty ("hero" + (ii + 1), units [ii].unitCode.ToString ());
                if (units [ii].unitCode == UnitCode.None) {
                    continue;
                }
                Hero t = profile.GetHero(units[ii].unitCode);
                if (t != null) {
                    report.addProperty ("hero" + (ii + 1) + "_lvl", (int)t.level);
                }
            }
        }

        report.addProperty("lord_level", (int)profile.lordLevel);
        report.addProperty("gold_balance", (int)profile.gold);
        report.addProperty("training_points_balance", (int)profile.trainingPoints);
        report.addProperty("food_balance", (int)profile.kitchen.food);
        report.addProperty("skill_points_balance", (int)profile.skillPoints);
        report.addProperty("platinum_balance", (int)profile.metal);
        report.addProperty("round_id", roundIndex);
        report.addProperty("combat_id", this.combatID);
        // A null match id is sent as "0", so the property is always present.
        report.addProperty("match_id", mpController.gameData.matchID == null ? "0" : mpController.gameData.matchID);
        report.addProperty("opponent_id", mpController.gameData.GetOpponentData().userID);
        AddHeadersAndSend( report );
    }

    /// <summary>
    /// The match id comes from the caller, while combat_id is the one set by StartHeroBattle.
    /// </summary>
    public void EndHeroBattle( CombatStatus status, int roundIndex, string mpCombatID )
    {
        AnalyticsReport report = new AnalyticsReport("endHeroBattle");
        report.addProperty("win_loss_quit", status.ToString());
        report.addProperty("round_id", roundIndex);
        report.addProperty("combat_id", this.combatID);
        report.addProperty("match_id", mpCombatID);
        AddHeadersAndSend( report );
    }

    /// <summary>
    /// Start, end and insta recipe events share the type and name keys, so they can be joined on
    /// them.
    /// </summary>
    public void StartLearningRecipe( string recipe_type, string recipe_name ) {
        AnalyticsReport report = new AnalyticsReport("startLearningRecipe");
        report.addProperty("recipe_type", recipe_type);
        report.addProperty("recipe_name", recipe_name);
        AddHeadersAndSend( report );
    }

    public void EndLearningRecipe( string recipe_type, string recipe_name ) {
        AnalyticsReport report = new AnalyticsReport("endLearningRecipe");
        report.addProperty("recipe_type", recipe_type);
        report.addProperty("recipe_name", recipe_name);
        AddHeadersAndSend( report );
    }

    public void InstaLearnRecipe( string recipe_type, string recipe_name, int gems_spent ) {
        AnalyticsReport report = new AnalyticsReport("instaLearnRecipe");
        report.addProperty("recipe_type", recipe_type);
        report.addProperty("recipe_name", recipe_name);
        report.addProperty("gems_spent", gems_spent);
        AddHeadersAndSend( report );
    }

    /// <summary>
    /// The keeper level is sent under the key lord_level.
    /// </summary>
    public void BannerClicked( string bannerName, int keeperLevel ) {
        AnalyticsReport report = new AnalyticsReport("bannerClicked");
        report.addProperty("banner_name", bannerName);
        report.addProperty("lord_level", keeperLevel);
        AddHeadersAndSend( report );
    }

    /// <summary>
    /// Looks up the shop definition by store item id and reports the attempt only to AppsFlyer. The
    /// lookup result is used without a check.
    /// </summary>
    public void TryPurchase( Renromex.Framework.IAP.StoreItem item ) {
        ShopItemDef itemDef = DataAsset.Instance.def.GetShopItem(item.id);
        AnalyticsReport report = new AnalyticsReport("tryPurchase");
        report.addProperty("item_name", itemDef.ItemName);
        report.addProperty("amount_spent", itemDef.cost);
        report.addProperty("currency", itemDef.costCurrency.ToString());
        AddHeadersAndSend( report, true, true );
    }

    /// <summary>
    /// Uses af_ key names and goes only to AppsFlyer.
    /// </summary>
    public void TutorialComplete() {
        AnalyticsReport report = new AnalyticsReport( "af_tutorial_completion" );
        report.addProperty( "af_success", true );
        report.addProperty( "af_content_id", string.Empty );
        AddHeadersAndSend( report, true, true );
    }

    /// <summary>
    /// Revenue is the store's localized cost turned to text, with the store's currency beside it.
    /// Quantity is fixed at 1 and the transaction id is the receipt id. Sent only to AppsFlyer.
    /// </summary>
    public void PurchaseComplete( Renromex.Framework.IAP.StoreItem item, string transactionID ) {
        ShopItemDef itemDef = DataAsset.Instance.def.GetShopItem(item.id);
        AnalyticsReport report = new AnalyticsReport("af_purchase");
        report.addProperty( "af_revenue", item.localisedCost.ToString() );
        report.addProperty( "af_content_type", "iap purchase" );
        report.addProperty( "af_content_id", itemDef.ItemName );
        report.addProperty( "af_currency", item.currency );
        report.addProperty( "af_quantity",  1);
        report.addProperty( "af_validated", true );
        report.addProperty( "af_receipt_id", transactionID );
        report.addProperty( "af_order_id", string.Empty );
        AddHeadersAndSend( report, true, true );
    }

    /// <summary>
    /// Records a bought daily deal with the gems spent and the gems left.
    /// </summary>
    public void BoughtDailyDeal(int shopItemID, string dealName, int gemsSpent, int gemLeft)
    {
        var report = new AnalyticsReport("buyDailyDeal");
        report.addProperty("deal_id", shopItemID);
        report.addProperty("deal_name", dealName);
        report.addProperty("gems_spent", gemsSpent);
        report.addProperty("gems_left", gemLeft);
        AddHeadersAndSend(report);
    }

    /// <summary>
    /// Records the maps left and the keeper level when a catacombs map is used.
    /// </summary>
    public void UseCatacombsMap( int mapsLeft, int keeperLevel ) {
        AnalyticsReport report = new AnalyticsReport("useCatacombsMap");
        report.addProperty("maps_left", mapsLeft);
        report.addProperty("keeper_level", keeperLevel);
        AddHeadersAndSend( report );
    }

    /// <summary>
    /// Tied to the current combatID, so a potion used outside combat still carries the id of the
    /// most recent fight.
    /// </summary>
    public void UsePotion( string potionType, string potionRarity ) {
        AnalyticsReport report = new AnalyticsReport("usePotion");
        report.addProperty("combat_id", this.combatID);
        report.addProperty("potion_type", potionType);
        report.addProperty("potion_rarity", potionRarity);
        AddHeadersAndSend( report );
    }

    
}
