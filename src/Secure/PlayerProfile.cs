/*
 * Holds the whole saved game state as one serializable object with a single shared instance. Init
 * reads the stored JSON text from the TKProfileService player, or builds a default profile through
 * InitDefault when that text is empty or the literal "null". ValidateAndReadyData then repairs
 * every section against the loaded DataAsset definitions and creates any section that is missing,
 * so Init must run before Instance or any member that reads data or a section. The currency, hero,
 * item, campaign and lord-level methods change fields in place and raise matching events. Save
 * stamps build and helper state and passes the object back to the service, while tamper detections
 * are kept as bit masks in isHacker and isHackerB.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Xml.Serialization;
using Renromex.LiNK;
using Renromex.Framework.Utils;
using Newtonsoft.Json;
using Renromex.Framework;
using CodeStage.AntiCheat.ObscuredTypes;
using SmartLocalization;
using SmartLocalization.Adapter;
using Renromex.Framework.Notifications;

namespace Secure
{
    [Serializable]
    public class PlayerProfile
    {
        /// <summary>
        /// Definitions that every lookup in this class reads. All three serializers skip it, so it
        /// is never saved and must be attached again after each load, as Init does before
        /// validation runs.
        /// </summary>
        [NonSerialized, XmlIgnore, JsonIgnore]
        public DataAsset data;

        /// <summary>
        /// Build version written by Save and compared by LessThanVersion and GreaterThanVersion.
        /// InitDefault never sets these fields, so a new profile reads as 0.0.0 until its first
        /// save and counts as older than every version.
        /// </summary>
        public int majorVersion;
        public int minorVersion;
        public int patchVersion;

        /// <summary>
        /// Bit masks of detected tampering. HackingDetected ORs local detection bits into isHacker;
        /// the server check in ValidateAndReadyData ORs the stored hack value into isHacker and the
        /// leaderboard value into isHackerB. Either mask above zero makes HasHacked true.
        /// </summary>
        public int isHacker;
        public int isHackerB;

        public float soundVolume;
        public float musicVolume;

        /// <summary>
        /// Raised to 1 during validation, so a loaded value below 1 never survives.
        /// </summary>
        public float combatSpeed = 1.0F;

        /// <summary>
        /// Next uid to hand to a new monster or defense. AddUnit takes the current value and then
        /// increments it, so ids stay distinct only as long as this counter is saved together with
        /// the units.
        /// </summary>
        public int unitUIDCounter = 10000;
        /// <summary>
        /// Owned heroes, with at most one per UnitCode because AddHero refuses a code that is
        /// already owned. GetHero, HasHero and GetUnit all scan this list from the start.
        /// </summary>
        public List<Hero> heroes;
        public List<CampaignData> campaignData;
        public List<SkillScroll> skillScrolls;
        public List<Weapon> weapons;
        public List<Armor> armors;
        public List<SoulStone> soulStones;
        public Tower tower;
        public HeroBattleData heroBattleData;
        public Crafting crafting;
        public ShopData shopData;
        public Kitchen kitchen;
        public RewardItems rewardItems;
        public HeroicMissions heroicMissions;
        public Quests quests;
        public DailyChests dailyChests;
        public DailyRewards dailyRewards;
        public HeroLoots heroLoots;
        public Mailbox mailbox;
        public WizardsTower wizardsTower;
        public BossPortal bossPortal;
        public List<Unit> monsters;
        public List<Unit> towerDefenses;
        /// <summary>
        /// One Party per GameMode, indexed by the enum's integer value. Validation pads the list to
        /// eleven entries and stamps each entry with its mode, and GetPartyForMode indexes it
        /// directly.
        /// </summary>
        public List<Party> gameModeParty;
        /// <summary>
        /// Parties for dynamic campaigns, matched by SKU id string and created on first request by
        /// GetDynamicCampaignParty.
        /// </summary>
        public List<DynamicCampaignParty> dynamicCampaignParties;
        /// <summary>
        /// Unlock records keyed by feature type together with extraData. GetFeatureUnlock appends a
        /// locked record for any pair it has not seen, so merely asking about a feature also grows
        /// this saved list.
        /// </summary>
        public List<FeatureUnlock> featureUnlocks;
        public GuildData guildData;
        public PassiveEvents passiveEvents;
        public List<FirstTimeEvent> completedFirstTimeEvents;
        public DateTime installedUTCDate;
        public DateTime lastSawNewsEventPanelTime;
        public GameEventManager gameEventManager;
        public List<string> postedRewardMail;
        public int combatCount;
        public int campaignAttempts;
        public PlayerOptions options;
        /// <summary>
        /// Taken from the current language when the object is constructed; validation passes the
        /// stored value to LanguageManager, so a loaded profile brings back its own language.
        /// </summary>
        public string currentLanguage = LoadAllLanguages.GetLanguageCode();

        //These values are stored as obfuscated as we use them to calculate damage values
        public ObscuredInt lordLevel;
        /// <summary>
        /// Total lord XP accumulated across all levels, not progress within the current level.
        /// Level thresholds compare it against each level's totalFoodConsumed.
        /// </summary>
        public ObscuredInt lordXP;
        /// <summary>
        /// XP earned but not yet applied. AddPendingLordXP adds to it and clears it to zero once
        /// the lord is at max level.
        /// </summary>
        public ObscuredInt pendingLordXP;
        /// <summary>
        /// Highest lord level whose reward has been claimed. A value below lordLevel means rewards
        /// are waiting, and validation keeps it at 1 or above.
        /// </summary>
        public ObscuredInt rewardClaimedForLordLevel;
        public ObscuredInt gold;
        public ObscuredInt trainingPoints;
        public ObscuredInt artisanPoints;
        public ObscuredInt metal;
        public ObscuredInt skillPoints;
        public ObscuredInt catacombMaps;
        /// <summary>
        /// Kept as a plain int, unlike the ObscuredInt currencies next to it.
        /// </summary>
        public int dungeonKeys;
        public List<ObscuredString> giftsReceived;
        /// <summary>
        /// None means no ruleset has been rolled yet; GetCatacombRuleset rolls one on first use and
        /// stores it here.
        /// </summary>
        public CatacombRulesetType catacombRulesetType;
        public PotionInventory potionInventory;

        /// <summary>
        /// Filled with a new random Guid only when a default profile is built; a loaded profile
        /// keeps the value it was saved with.
        /// </summary>
        public string GUID;

        //Flags
        public bool showStarterPopup;
        public bool shownSPopupOnce;
        public bool showNoobPopupOnce;
        public bool shownSkillPointsTutorial;
        public bool showTrainingMode;
        public bool shownPrestigeInfo;
        public bool shownGuildMarksInfo;
        /// <summary>
        /// Set by SuggestLogIn the first time adventure 11 is complete on Normal, so that trigger
        /// returns true only once per profile.
        /// </summary>
        public bool _isBanditEncampmentCompleted;
        /// <summary>
        /// DateTime ticks of the last timed login suggestion; SuggestLogIn compares the current
        /// time against this value.
        /// </summary>
        public long _lastTimeSuggestLogin;
        /// <summary>
        /// Local time as a Windows file time number in string form, rewritten by every Save that is
        /// not blocked.
        /// </summary>
        public string timestamp;
        public double lastViewedChatMessagesTime; // see guild main panel. opening event panel or the invite request
        public GuildMemberSortType currGuildSortType;
        /// <summary>
        /// Incremented and saved by UpdateVideoID.
        /// </summary>
        public int VideoID;
        public List<TutorialState> completedTutorialStates;
        public int numberOfHardModeGamesPlayed;
        /// <summary>
        /// Serialized state of AdsHelper and ThingToSaveSpendingAndMissions. Save fills both
        /// strings and validation feeds them back to those singletons, so their state travels
        /// inside this profile.
        /// </summary>
        public string adsValues;
        public string nkFrameworkValues;
        public int heroSortType;
        public bool rated;
        /// <summary>
        /// Starts at the configured numChestsRecipeValue when a default profile is built.
        /// </summary>
        public int numChestsTillRecipeRoll;
        public List<ItemBooster> itemBoosters;
		/// <summary>
		/// Set the first time ValidateLogin finds a LiNKAccount, so the first-login quest and
		/// analytics calls happen once per profile. It is saved, so later loads skip that work.
		/// </summary>
		public bool _prevLoggedIn;
		/// <summary>
		/// The service's player record this profile was loaded from. It is excluded from JSON, and
		/// Release calls Deactivate on it.
		/// </summary>
		[JsonIgnore]
		private TKProfile liNKProfile;

        /// <summary>
        /// Leaves every field at its initializer. Init then fills a new profile through
        /// InitDefault, or a loaded one through deserialization.
        /// </summary>
        public PlayerProfile()
        {
        }

        /// <summary>
        /// Worked out from the two masks and excluded from JSON, so only the masks themselves are
        /// stored.
        /// </summary>
        [JsonIgnore]
        public bool HasHacked
        {
            get
            {
                return (isHacker > 0 || isHackerB > 0);
            }
        }

        /// <summary>
        /// Shared instance assigned by Init and read through Instance. Release detaches it from
        /// hooks and events but leaves it assigned.
        /// </summary>
        private static PlayerProfile _instance;

        /// <summary>
        /// The entries of campaignData whose campaignDef is set. It is rebuilt on every load,
        /// adjusted by ValidateDynamicCampaigns and never saved, and all campaign and adventure
        /// lookups search only this list.
        /// </summary>
        [NonSerialized, XmlIgnore, JsonIgnore]
        public List<CampaignData> validCampaignData;

        /// <summary>
        /// True after the first Init; Release leaves _instance assigned, so this stays true after a
        /// release.
        /// </summary>
        public static bool Instantiated
        {
            get
            { return (_instance != null);}
        }

        /// <summary>
        /// Null until Init has run.
        /// </summary>
        public static PlayerProfile Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// Loads the profile from the service player's Data string; empty text or the literal
        /// "null" produces a default profile instead. Every other member depends on the data
        /// reference and on the collections that validation creates, so this comes first. The new
        /// instance is then subscribed to HackerMonitor, which Release undoes.
        /// </summary>
        public static void Init()
        {
			//Load the data from the stored locations
			
			TKProfile playerProfile = NKDontDestroySingleton<TKProfileService>.getSingleton().Player;

			string data = playerProfile.Data;
			
			if (String.IsNullOrEmpty(data) || data == "null") {
				//Load a default one
				_instance = new PlayerProfile();
				_instance.data = DataAsset.Instance;
				_instance.InitDefault ();
			} else {
				// When the first deserialization throws, the particlePrefab key text is stripped
				// from the JSON and loading is tried once more. If that second attempt also
				// throws, the exception leaves Init and no instance is validated.
				try {
					_instance = TKProfileService.getSingleton().Load<PlayerProfile>(data);
				} catch {
					//We sometimes had issues we this (power users)
					data = data.Replace(",\"particlePrefab\":", string.Empty);
					data = data.Replace("\"particlePrefab\":", string.Empty);
					_instance = TKProfileService.getSingleton().Load<PlayerProfile>(data);
				}
				// data is excluded from JSON, so it is attached after deserialization and before
				// validation reads it.
				_instance.data = DataAsset.Instance;
			}
			
			//Validate the data
			
			_instance.liNKProfile = playerProfile;
			_instance.ValidateAndReadyData ();

            // Both detections go to OnHakcerMonitorReport, which turns the reason string into a
            // HackingType.
            HackerMonitor.SpeedHackDetected += _instance.OnHakcerMonitorReport;
            HackerMonitor.InjectionDetected += _instance.OnHakcerMonitorReport;
        }
        
        /// <summary>
        /// Does nothing when Init has never run. Otherwise it unsubscribes from HackerMonitor,
        /// deactivates the stored player record and sets every event to null, so subscribers from
        /// this session are dropped.
        /// </summary>
        public static void Release()
        {
            if (_instance != null)
            {
                HackerMonitor.SpeedHackDetected -= _instance.OnHakcerMonitorReport;
                HackerMonitor.InjectionDetected -= _instance.OnHakcerMonitorReport;

				// A field-like event can be assigned null from inside its declaring class, and
				// doing so below drops every subscriber at once.
				_instance.liNKProfile.Deactivate();
				
                //Clear out the events
                _instance.GoldChangedEvent = null;
                _instance.TPChangedEvent = null;
                _instance.ArtisanPointsChangedEvent = null;
                _instance.MetalChangedEvent = null;
                _instance.SkillPointsChangedEvent = null;
                _instance.DungeonKeysChangedEvent = null;
                _instance.CatacombMapsChangedEvent = null;
                _instance.SkillScrollQtyChangedEvent = null;
                _instance.WeaponRemovedEvent = null;
                _instance.ArmorRemovedEvent = null;
                _instance.ItemBoosterRemovedEvent = null;
                _instance.HeroAddedEvent = null;
                _instance.LordLevelChangedEvent = null;
                _instance.LordXPChangedEvent = null;
                _instance.FeatureUnlockedEvent = null;
                _instance.CollectableNewChangedEvent = null;
            }
        }

        /// <summary>
        /// Returns without doing anything while BNewTutorialManager reports that saving is not
        /// allowed, so changes made during that time stay in memory only. Otherwise it stamps the
        /// running build version, serializes the helper singletons into this profile, records a
        /// timestamp and hands the object to TKProfileService, passing importantSave through
        /// unchanged.
        /// </summary>
        public void Save(bool importantSave = false)
        {
            if (!BNewTutorialManager.Instance.CanSave()) { return; }

            // Stamping the running build is what lets a later load tell, through LessThanVersion,
            // which build wrote the data.
            majorVersion = Renromex.Framework.Utils.BuildInfoSettings.Instance.majorVersion;
            minorVersion = Renromex.Framework.Utils.BuildInfoSettings.Instance.minorVersion;
            patchVersion = Renromex.Framework.Utils.BuildInfoSettings.Instance.patchVersion;
            // Helper state is serialized into fields of this profile so it is saved with it;
            // validation reads the same fields back.
            adsValues = NKDontDestroySingleton<AdsHelper>.getSingleton().Serialise();
            nkFrameworkValues = NKDontDestroySingleton<ThingToSaveSpendingAndMissions>.getSingleton().Serialise();
            // DateTime.Now is local time, and ToFileTime turns it into a 64-bit count that is then
            // stored as text.
            timestamp = System.DateTime.Now.ToFileTime().ToString();

			TKProfileService.getSingleton().Save (this, importantSave);
        }

        /// <summary>
        /// Create a Profile with default values
        /// </summary>
        public void InitDefault()
        {
            // Needs data to be set, because starting values come from gameConstants. Every field
            // is reset, and sections left null here are created with their own defaults by
            // ValidateAndReadyData, which Init runs straight afterwards, so the profile is not
            // usable between the two calls.
            soundVolume = 0.6F;
            musicVolume = 0.5F;

            lordLevel = 1;
            rewardClaimedForLordLevel = 1;
            lordXP = 0;
            pendingLordXP = 0;

			isHacker = 0;
			isHackerB = 0;

            // metal is seeded from the startingGems constant, and SubtractMetal reports its
            // spending to passive events as Gems.
            gold = data.def.formulas.gameConstants.startingGold;
            metal = data.def.formulas.gameConstants.startingGems;
            trainingPoints = data.def.formulas.gameConstants.startingTrainingPoints;
            artisanPoints = 0;
            skillPoints = 0;
            combatCount = 0;
            dungeonKeys = 0;
            catacombMaps = 0;

            installedUTCDate = TimeUtils.ServerTimeUTC;
            lastSawNewsEventPanelTime = new DateTime();

            // Created before the starting heroes are added, because AddHero reads heroes and
            // unlocks a feature once five or more are owned.
            featureUnlocks = new List<FeatureUnlock>();
            heroes = new List<Hero>();

            // Starting heroes are added with initHero true so they are not flagged new. quests is
            // still null on a fresh profile, so AddHero skips its quest notice for them.
            foreach (UnitCode code in data.def.formulas.gameConstants.startingHeroes)
            {
                AddHero(code, true);
            }
            
            gameModeParty = new List<Party>();
            // Eleven parties, one for each GameMode index from 0 to 10, the same count that
            // validation pads the list to.
            for (int i = 0; i < 11; i++)
            {
                Party party = new Party();
                // Hint: The player in adventure mode will start a game with a full party, 
                // so their base characters have to be here.
                if (i == 0)
                {
                    party.dudes = new List<int> { 3, 2, 1, 0 };
                }
                else
                {
                    party.dudes = new List<int> { 0, 0, 0, 0 };
                }
                gameModeParty.Add(party);
            }
            
            completedTutorialStates = new List<TutorialState>();
            
            // Marks tutorial processing as active for a profile that has just been created.
            BNewTutorialManager.Instance.processingTutorial = true;
            GUID = Guid.NewGuid().ToString();
            
            // Nulling the sections makes the next validation build each one with its own defaults
            // instead of keeping stale objects.
            unitUIDCounter = 10000;
            weapons = null;
            armors = null;
            skillScrolls = null;
            campaignData = null;
            soulStones = null;

            guildData = null;
            passiveEvents = null;
            tower = null;
            heroBattleData = null;
            crafting = null;
            shopData = null;
            kitchen = null;
            rewardItems = null;
            heroicMissions = null;
            quests = null;
            dailyChests = null;
            dailyRewards = null;
            heroLoots = null;
            mailbox = null;
            wizardsTower = null;
            monsters = null;
            towerDefenses = null;
            completedFirstTimeEvents = null;
            gameEventManager = null;
            postedRewardMail = null;
            options = null;
            giftsReceived = null;
            catacombRulesetType = CatacombRulesetType.None;
            potionInventory = null;

            showStarterPopup = false;
            shownSPopupOnce = false;
            showNoobPopupOnce = false;
            shownSkillPointsTutorial = false;
            showTrainingMode = false;
            shownPrestigeInfo = false;
            shownGuildMarksInfo = false;
            _isBanditEncampmentCompleted = false;
            _lastTimeSuggestLogin = 0;
            timestamp = String.Empty;
            lastViewedChatMessagesTime = 0;
            currGuildSortType = GuildMemberSortType.Default;
            VideoID = 0;
            completedTutorialStates = new List<TutorialState>();
            numberOfHardModeGamesPlayed = 0;
            adsValues = null;
            nkFrameworkValues = null;
            heroSortType = 0;
            // Recipe roll count starts at the configured value; gold, metal and training points
            // above also come from the same constants block.
            numChestsTillRecipeRoll = data.def.formulas.gameConstants.numChestsRecipeValue;
            currentLanguage = LoadAllLanguages.GetLanguageCode();
            itemBoosters = null;
			_prevLoggedIn = false;
        }

        /// <summary>
        /// Brings a freshly loaded or defaulted profile into a usable state. It cancels scheduled
        /// notifications, applies the stored language, copies skill and hero limits from the
        /// definitions into static fields, and repairs lord progress. It then drops entries whose
        /// definitions are gone, relinks equipment to heroes and creates or validates every
        /// section. It ends by restoring helper state, running the first-login check and starting a
        /// server fetch of flags; that fetch's callback may change the hack masks after this method
        /// has returned.
        /// </summary>
        public void ValidateAndReadyData()
        {
        	NotificationHelper.getSingleton().CancelAllNotifications();

			// Ensure that the language matches the stored one
			LanguageManager.Instance.ChangeLanguage(this.currentLanguage);
			// Static limits are set first because the hero and skill work below, and Skill and
			// Hero code later on, read them.
			Skill.maxHeroSkillLevel = data.def.formulas.gameConstants.maxHeroSkillLevel;

			Hero.HeroMaxLevel = data.def.formulas.MaxHeroLevel();

			Hero.NumberOfSkills = data.def.formulas.gameConstants.numberOfHeroSkills;
			Hero.NumberOfActiveSkills = data.def.formulas.gameConstants.numberOfActiveSkills;
			Hero.NumberOfPassiveSkills = data.def.formulas.gameConstants.numberOfPassiveSkills;
			Hero.NumberOfOnActiveSkills = data.def.formulas.gameConstants.numberOfOnActiveSkills;
			Hero.NumberOfOnPassiveSkills = data.def.formulas.gameConstants.numberOfOnPassiveSkills;

            // Stored speeds under 1 are raised to 1; higher values are kept.
            if (combatSpeed < 1.0F)
            {
                combatSpeed = 1.0F;
            }

			// A negative total would make the level lookup below meaningless, so it is reset to
			// zero first.
			if (lordXP < 0)
			{
				Debug.LogWarning("Profile: ValidateData(): lord xp was less than zero");
				lordXP = 0;
			}
			// Profiles last saved by a build older than 1.7.0 with lord level 50 or more lose
			// their pending XP, and their total is set to exactly the level 50 total, so the
			// recalculation below derives the level from that total.
			bool clawBack = LessThanVersion(1, 7, 0);
			if (clawBack && (int)lordLevel>=50)
			{
				pendingLordXP = 0;
				lordXP = data.def.formulas.GetLordLevelDef(50).totalFoodConsumed;
			}
			// The level is always derived again from total XP and replaces the stored value. For
			// example, if the table reports level 5 for a total of 1200 while lordLevel says 7,
			// lordLevel becomes 5.
			int newLordLevel = data.def.formulas.FindLordLevelForXP((int)lordXP);
			if ((int)lordLevel != newLordLevel)
			{
				Debug.LogWarning("Profile: ValidateData(): lord level was not what is should be compared with lord xp - hackers or balance change?");
				lordLevel = newLordLevel;
			}
			// Kept at least 1, so reward claiming never starts below the first level.
			if (rewardClaimedForLordLevel < 1 )
			{
				rewardClaimedForLordLevel = 1;
			}
			//remove broken heroes
			if (heroes == null)
			{
				// A missing hero list is replaced with an empty one so the steps below can run.
				Debug.LogWarning("Profile: heroes data missing");
				heroes = new List<Hero>();
			}
			// Walks the list by index and steps back after RemoveAt, so the element that shifts
			// into slot i is checked too. For example, removing index 2 of 5 moves the old index 3
			// into 2, and the step back makes the loop look at 2 again.
			for (int i=0; i<heroes.Count; ++i)
			{
				Hero hero = heroes[i];
				if(!data.def.HasUnit(hero.unitCode))
				{
					heroes.RemoveAt(i);
					i--;
				}
			}
			
            //Validate data from data
			foreach (Hero hero in heroes)
			{
				// Only heroes whose unit exists are left at this point, so GetUnit finds a
				// definition for each one.
				UnitAsset heroDef = data.def.GetUnit(hero.unitCode);
				hero.InitDataDef(heroDef, data);
			}
			if (monsters == null)
			{
				monsters = new List<Unit>();
			}
			// Monsters are not checked with HasUnit first. InitDataDef and the XP repair run
			// before a hidden-unit monster is removed, and the index steps back after a removal,
			// as with heroes.
			for (int i = 0; i < monsters.Count; ++i)
			{
				Unit monster = monsters[i];
				UnitAsset monsterDef = data.def.GetUnit(monster.unitCode);
				monster.InitDataDef(monsterDef);
				// An XP of zero is replaced by the table total for the unit's level, at
				// levelXP[level - 1], so level must lie between 1 and the table length. For
				// example, a level 3 monster with no XP gets levelXP[2].
				if (monster.experience == 0)
				{
					monster.experience = data.def.formulas.combineData.levelXP[monster.level - 1];
				}
				if (monsterDef.hiddenUnit)
				{
					Debug.Log("Removed monster: " + monsterDef.unitCode);
					monsters.RemoveAt(i);
					i--;
				}
			
			}
			if (towerDefenses == null)
			{
				towerDefenses = new List<Unit>();
			}
			// Defenses get the same definition binding and XP repair as monsters, but none are
			// removed here.
			foreach (Unit towerDefense in towerDefenses)
			{
				UnitAsset towerDefenseDef = data.def.GetUnit(towerDefense.unitCode);
				towerDefense.InitDataDef(towerDefenseDef);
				if (towerDefense.experience == 0)
				{
					towerDefense.experience = data.def.formulas.combineData.levelXP[towerDefense.level - 1];
				}
			}
			if (itemBoosters == null)
			{
				itemBoosters = new List<ItemBooster>();
			}

			if (gameModeParty == null)
			{
				gameModeParty = new List<Party>();
			}
			// Padding guarantees that indices 0 to 10 exist before the loop below reads them. Each
			// party is then stamped with the GameMode of its index and validated, so a party's
			// position in the list fixes its mode, and any entries beyond eleven are left as they
			// are.
			while (gameModeParty.Count < 11)
			{
				gameModeParty.Add(new Party());
			}

			for (int i = 0; i <= 10; i++)
			{
				Party party = gameModeParty[i];
				party.gameMode = (GameMode) i;
				party.Validate(data, this);
			}

			if (dynamicCampaignParties == null)
			{
				dynamicCampaignParties = new List<DynamicCampaignParty>();
			}

			if (campaignData == null)
			{
				campaignData = new List<CampaignData>();
			}

			// Every campaign definition gets a matching CampaignData, created if it is missing.
			// Saved entries that no definition matches are not bound here, and those whose
			// campaignDef is null are left out of validCampaignData just below.
			foreach (CampaignAsset campDef in data.def.campaigns)
			{
				ValidateCampaign(campDef);
			}
			// Only bound campaigns take part in lookups; the full campaignData list is still what
			// gets saved.
			validCampaignData = campaignData.FindAll((CampaignData camp) => {return (camp.campaignDef!=null);});
			if (skillScrolls == null)
			{
				skillScrolls = new List<SkillScroll>();
			}
			else
			{
				//Remove skills that the data does not recognise
				List<SkillScroll> removeScrolls = new List<SkillScroll>();
				// Scrolls are collected first and removed in a second pass, because removing from
				// a List inside its own foreach throws.
				foreach (SkillScroll skill in skillScrolls)
				{
					UnitAsset unitDef = data.def.GetUnitWithSkill(skill.skillCode);

					if (unitDef == null)
					{
						removeScrolls.Add(skill);
						Debug.LogWarning("Profile: skill scroll unitasset not found, skill must have been removed from the game");
						continue;
					}
				}
				// Scrolls whose skill no longer belongs to any unit definition are dropped here;
				// the remaining ones are then bound to their definitions.
				foreach (SkillScroll skill in removeScrolls)
				{
					skillScrolls.Remove(skill);
				}

				//Set data from data
				foreach (SkillScroll scroll in skillScrolls)
				{
					scroll.InitDataDef(data);
				}
			}

			if (weapons == null)
			{
				weapons = new List<Weapon>();
			}
			// A weapon whose code has no definition stays in the list with only a warning and is
			// not bound.
			foreach (Weapon weapon in weapons)
			{
				WeaponAsset weaponDef = data.def.GetWeapon(weapon.weaponCode);
				if (weaponDef != null)
				{
					weapon.InitDataDef(weaponDef);
				}
				else
				{
					Debug.LogWarning("Profile: InitDataDef(): No weapon data was found for weapon " + weapon.weaponCode + " have you removed this weapon recently?");
				}
				// The hero's equipedWeapon is rebuilt from the weapon's equippedOn. A weapon
				// pointing at a hero the player does not own is unequipped, and if two weapons
				// name the same hero, the later one in the list ends up in that hero's slot.
				if (weapon.equippedOn != UnitCode.None)
				{
					bool found=false;
					foreach (Hero hero in heroes)
					{
						if (hero.unitCode == weapon.equippedOn)
						{
							hero.equipedWeapon = weapon;
							found=true;
						}
					}
					if (!found)
					{
						Debug.LogWarning("Profile: InitDataDef(): No hero of type " + weapon.equippedOn + " was found for weapon equipped to that type.");
						weapon.equippedOn = UnitCode.None;
					}
				}
				// Same XP repair as for units: zero XP becomes the table total for the item's
				// level.
				if (weapon.experience == 0)
				{
					weapon.experience = data.def.formulas.combineData.levelXP[weapon.level - 1];
				}
			}
			if (armors == null)
			{
				armors = new List<Armor>();
			}
			if (soulStones == null)
			{
				soulStones = new List<SoulStone>();
			}
			// Armor follows the same steps as weapons: bind the definition when it is known,
			// relink the hero through equippedOn, clear a link to an unowned hero and repair zero
			// XP.
			foreach (Armor armor in armors)
			{
				ArmorSetAsset armorDef = data.def.GetArmorSet(armor.armorSetCode);
				if (armorDef != null)
				{
					armor.InitDataDef(armorDef);
				}
				else
				{
					Debug.LogWarning("Profile: InitDataDef(): No armor data was found for armor " + armor.armorSetCode + " have you removed this armor recently?");
				}
				if (armor.equippedOn != UnitCode.None)
				{
					bool found=false;
					foreach (Hero hero in heroes)
					{
						if (hero.unitCode == armor.equippedOn)
						{
							hero.equipedArmor = armor;
							found=true;
						}
					}
					if (found == false)
					{
						Debug.LogWarning("Profile: InitDataDef(): No hero of type " + armor.equippedOn + " was found for armor equipped to that type.");
						armor.equippedOn = UnitCode.None;
					}
				}
				if (armor.experience == 0)
				{
					armor.experience = data.def.formulas.combineData.levelXP[armor.level - 1];
				}
			}

			// Each section follows one pattern: a missing section is created and given its
			// defaults, and then it is validated or bound against this profile and the
			// definitions. The sections receive this profile while it is only partly validated.
			if (shopData == null)
			{
				shopData = new ShopData();
				shopData.InitDefault(data, this);
			}
			shopData.Validate(data, this);
			if (tower == null)
			{
				tower = new Tower();
				tower.InitDefault();
			}
			tower.Validate(this, data);
			if (heroBattleData == null)
			{
				heroBattleData = new HeroBattleData();
				heroBattleData.Init();
			}
			heroBattleData.Validate(this, data);
			if (crafting == null)
			{
				crafting = new Crafting();
				crafting.InitDefault(this);
			}
			crafting.InitDataDef(data, this);
			if (kitchen == null)
			{
				kitchen = new Kitchen();
				kitchen.InitDefault(this, data);
			}
			kitchen.Validate(this, data);
			if (quests == null)
			{
				quests = new Quests();
			}
			quests.Validate(this, data);
			if (rewardItems == null)
			{
				rewardItems = new RewardItems();
				rewardItems.InitDefault();
			}
			rewardItems.Validate();
			if (heroicMissions == null)
			{
				heroicMissions = new HeroicMissions();
				heroicMissions.InitDefault(data);
			}
			heroicMissions.InitDataDef(data, this);
			if (completedFirstTimeEvents == null)
			{
				completedFirstTimeEvents = new List<FirstTimeEvent>();
			}
			if (dailyChests == null)
			{
				dailyChests = new DailyChests();
				dailyChests.InitDefault(data, this);
			}
			dailyChests.Validate(data, this);
			if (dailyRewards == null)
			{
				dailyRewards = new DailyRewards();
			}
			dailyRewards.Validate(this);
			if (featureUnlocks == null)
			{
				featureUnlocks = new List<FeatureUnlock>();
			}
			if (guildData == null)
			{
				guildData = new GuildData();
			}
			guildData.Validate(this);
			if (passiveEvents == null)
			{
				passiveEvents = new PassiveEvents();
			}
			passiveEvents.Validate(this);
			if (heroLoots == null)
			{
				heroLoots = new HeroLoots();
			}
			heroLoots.Init(this, data);
			if (gameEventManager == null)
			{
				gameEventManager = new GameEventManager();
			}
			gameEventManager.Validate();
			if (postedRewardMail == null)
			{
				postedRewardMail = new List<string>();
			}
			if (mailbox == null)
			{
				mailbox = new Mailbox();
			}
			mailbox.Validate(this);
			if (wizardsTower == null)
			{
				wizardsTower = new WizardsTower();
				wizardsTower.InitDefault();
			}
			wizardsTower.Validate(this);
			if (bossPortal == null)
			{
				bossPortal = new BossPortal();
				bossPortal.InitDefault();
			}
			bossPortal.Validate(this);
			if (completedTutorialStates == null)
			{
				completedTutorialStates = new List<TutorialState>();
			}
			if (options == null)
			{
				options = new PlayerOptions();
			}
            if (giftsReceived == null)
            {
                giftsReceived = new List<ObscuredString>();
            }
            if (potionInventory == null)
            {
                potionInventory = new PotionInventory();
            }
            potionInventory.Validate(this);

            // Helper singletons are restored from strings held in this profile; Save writes the
            // same fields back, so their state makes a full round trip through the profile.
            NKDontDestroySingleton<AdsHelper>.getSingleton().Deserialise(adsValues);
            NKDontDestroySingleton<ThingToSaveSpendingAndMissions>.getSingleton().Deserialise(nkFrameworkValues);

			// Runs after quests has been created, because the first-login path calls into it.
			ValidateLogin();

			// Read the hack flags stored against the account on the server
			TKProfile player = NKDontDestroySingleton<TKProfileService>.getSingleton().Player;
			if (player.LiNKAccount != null)
			{
				player.LiNKAccount.Bank_GetBalances.Call(player.LiNKAccount.ID, new string[] { "NK_ACCDATA" }, (error, response) =>
					{
						if (error != null)
						{
							return;
						}
						if (!response.ContainsKey("NK_ACCDATA"))
						{
							return;
						}
						// A missing key counts as 0. OR merging adds server bits to the local
						// masks and never removes any, except through the -1 case below.
						int leaderboardFlags = 0;
						if (response["NK_ACCDATA"].currencies.ContainsKey("0xLDR"))
						{
							leaderboardFlags = (int)response["NK_ACCDATA"].currencies["0xLDR"];
						}
						int hackFlags = 0;
						if (response["NK_ACCDATA"].currencies.ContainsKey("0x0A"))
						{
							hackFlags = (int)response["NK_ACCDATA"].currencies["0x0A"];
						}
						// A hack value of -1 clears both local masks and writes 0 back to the
						// server entry, so the clearance is used up once; the result of that write
						// is ignored.
						if (hackFlags == -1)
						{
							// The server has cleared this account
							isHacker = 0;
							isHackerB = 0;
							var resetReq = new Dictionary<string, int> { { "0x0A", 0 } };
							player.LiNKAccount.Bank_SetBalances.Call(player.LiNKAccount.ID, new BankBalancesRequest<Dictionary<string, int>>(resetReq), (setError, setResponse) => { });
						}
						else
						{
							// For example, a local isHacker of 2 merged with a server value of 4
							// gives 6.
							isHacker = isHacker | hackFlags;
							isHackerB = isHackerB | leaderboardFlags;
						}
					});
			}
        }

		/// <summary>
		/// Does the one-time first-login work when an account is present and _prevLoggedIn is
		/// false. It sets the flag, tells quests, reports the account merge to analytics and, if
		/// either mask is set, reports LB_HACK with isHacker when that is nonzero and with
		/// isHackerB otherwise.
		/// </summary>
		private void ValidateLogin(){
			if(!_prevLoggedIn){
				TKProfile playerProfile = NKDontDestroySingleton<TKProfileService>.getSingleton().Player;
				if(playerProfile.LiNKAccount != null)
				{
					_prevLoggedIn = true;
					quests.LoggedIn ();
					Singleton<AnalyticsManager>.singleton.AccountMerged(playerProfile.LiNKAccount.ID);
					if(HasHacked)
						Singleton<AnalyticsManager>.singleton.HackerDetected (PlayerProfile.HackingType.LB_HACK.ToString(), (isHacker > 0 ? isHacker : isHackerB));
				}
			}
		}
        //Helpful function to see if we data from someone running the older version
        public bool LessThanVersion(int majorVersion, int minorVersion, int patchVersion)
        {
            // Compares the stored version with the arguments field by field: major first, then
            // minor, then patch. For example, a stored 1.6.9 is less than 1.7.0 because the majors
            // are equal and 6 is less than 7, while 1.7.0 against 1.7.0 returns false.
            if (this.majorVersion < majorVersion)
            {
                return true;
            }
            else if (this.majorVersion == majorVersion && this.minorVersion < minorVersion)
            {
                return true;
            }
            else if (this.majorVersion == majorVersion && this.minorVersion == minorVersion && this.patchVersion < patchVersion)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Mirror of LessThanVersion, and equal versions return false from both. For example, a
        /// stored 2.0.0 is greater than 1.9.9 on the major alone.
        /// </summary>
        public bool GreaterThanVersion(int majorVersion, int minorVersion, int patchVersion)
        {
            if (this.majorVersion > majorVersion)
            {
                return true;
            }
            else if (this.majorVersion == majorVersion && this.minorVersion > minorVersion)
            {
                return true;
            }
            else if (this.majorVersion == majorVersion && this.minorVersion == minorVersion && this.patchVersion > patchVersion)
            {
                return true;
            }

            return false;
        }
        
        // This function is called during Init() when the campaigns are loaded in
        public CampaignData ValidateCampaign(CampaignAsset campDef)
        {
            // Matches on campaignID. An existing entry is bound again to the definition; otherwise
            // a new entry is created, bound and appended. Either way the entry is returned, so
            // each defined id ends up with one entry as long as the saved list held no duplicates.
            foreach (CampaignData camp in campaignData)
            {
                if (camp.campaignID == campDef.id)
                {
					camp.InitDataDef(campDef);
                    return camp;
                }
            }
            
            //Add in a new campaign set as its not found in the current profile
			CampaignData instance = new CampaignData();
            instance.InitDataDef(campDef);
            campaignData.Add(instance);
            return instance;
        }

        // called every frame to update things with timers etc.
        public void Update()
        {
            // Advances only the sections that run timers. All of them must already exist, so this
            // cannot run before validation has created them.
            kitchen.Update();
            heroLoots.Update();
            heroicMissions.Update();
            dailyChests.Update();
            shopData.Update();
            tower.Update();
            heroBattleData.Update();
            crafting.Update();
            wizardsTower.Update();
            bossPortal.Update();
        }

        // if you want to instantiate a new hero to add to the player's profile
        // use this
        public Hero CreateHero(UnitCode unitCode)
        {
            // Builds a hero from its definition without adding it to the profile, and returns null
            // for None or an unknown code.
            if (unitCode == UnitCode.None)
            {
                Debug.LogWarning("GameController: CreateHero() hero type was set to None");
                return null;
            }

            var unitAsset = data.def.GetUnit(unitCode);
            if (unitAsset != null)
            {
                var hero = new Hero();
                hero.InitNew(unitCode, unitAsset);
                return hero;
            }

            Debug.LogWarning("GameController: CreateHero() Can't find hero type " + unitCode);
            return null;
        }

        // if you want to get a hero from the player's profile 
        // use this
        public Hero GetHero(UnitCode unitCode)
        {
            // Returns the owned hero with this code, or null when the player does not own one.
            foreach (var hero in heroes)
            {
                if (hero.unitCode == unitCode)
                {
                    return hero;
                }
            }

            return null;
        }

        #region Currency Functions

        /// <summary>
        /// Only Gold and Metal are handled; USD and every other currency log an error and report
        /// that the price cannot be afforded. The int total is compared against a float, so
        /// fractions matter: 99 gold cannot afford 99.5.
        /// </summary>
        public bool CanAfford(float amount, CurrencyType currencyType)
        {
            switch (currencyType)
            {
                case CurrencyType.Gold:
                    return gold >= amount;
                case CurrencyType.Metal:
                    return metal >= amount;
                case CurrencyType.USD:
                    Debug.LogError("This line should not get hit!");
                    return false;
                default:
                    Debug.LogError("CurrencyType not found" + currencyType);
                    return false;
            }
        }

        /// <summary>
        /// The amount is cast to int, which truncates: 99.9 subtracts 99, and 0.5 becomes 0, which
        /// the zero guard in SubtractGold rejects, so nothing is taken.
        /// </summary>
        public void SubtractCurrency(float amount, CurrencyType currencyType)
        {
            switch (currencyType)
            {
                case CurrencyType.Gold:
                    SubtractGold((int)amount);
                    break;
                case CurrencyType.Metal:
                    SubtractMetal((int)amount);
                    break;
                case CurrencyType.USD:
                    Debug.LogError("This line should not get hit!");
                    break;
                default:
                    Debug.LogError("CurrencyType not found: " + currencyType);
                    break;
            }
        }

        /// <summary>
        /// Reads more currencies than CanAfford handles. Food comes from the kitchen, and USD or
        /// any unknown type reports 0.
        /// </summary>
        public int GetCurrencyAmount(CurrencyType currencyType)
        {
            switch (currencyType)
            {
                case CurrencyType.Gold:
                    return gold;
                case CurrencyType.Metal:
                    return metal;
                case CurrencyType.USD:
                    return 0;
                case CurrencyType.Food:
                    return kitchen.food;
                case CurrencyType.TrainingPoints:
                    return trainingPoints;
                case CurrencyType.SkillPoints:
                    return skillPoints;
                case CurrencyType.ArtisanPoints:
                    return artisanPoints;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Subscribers receive the new total and the amount. AddGold and SubtractGold both pass a
        /// positive amount, so the direction has to be read from the change in the total.
        /// </summary>
        public delegate void GoldChangedEventHandler(int newGoldAmount, int change);
        public event GoldChangedEventHandler GoldChangedEvent;

        /// <summary>
        /// Zero and negative amounts are rejected with a warning, so this cannot be used to
        /// subtract. The event fires after the total has been updated.
        /// </summary>
        public void AddGold(int amount)
        {
            if (amount <= 0)
            {
                Debug.LogWarning("Warning Profile: AddGold() amount is 0 or less, why are you calling this function?");
                return;
            }

            gold = gold + amount;
            if (GoldChangedEvent != null)
            {
                GoldChangedEvent(gold, amount);
            }
        }

        /// <summary>
        /// The balance is not checked: the total can go negative, which is only logged as an error
        /// after listeners have been told. The spend is reported to passiveEvents before the event
        /// fires, so passiveEvents must already exist.
        /// </summary>
        public void SubtractGold(int amount)
        {
            if (amount <= 0)
            {
                Debug.LogWarning("Warning Profile: SubtractGold() amount is 0 or less, why are you calling this function?");
                return;
            }

            gold = gold - amount;

            passiveEvents.UsedResource(PassiveEventType.Gold, amount);

            if (GoldChangedEvent != null)
            {
                GoldChangedEvent(gold, amount);
            }

            if (gold < 0)
            {
                Debug.LogError("Warning Profile: SubtractGold() Gold has gone below 0! Have you forgotten to check how much gold you have before trying to take it away?");
            }
        }

        /// <summary>
        /// Filters by the hero definition's weapon class, so unitCode must resolve to a definition
        /// and every weapon needs a weaponDef. With excludeEquippedItems set, weapons worn by
        /// anyone, including this hero, are left out.
        /// </summary>
        public List<EquippableItem> GetEquippableWeapons(UnitCode unitCode, bool excludeEquippedItems = false)
        {
            List<EquippableItem> ret = new List<EquippableItem>();
            UnitAsset unit = data.def.GetUnit(unitCode);
            foreach (Weapon weapon in weapons)
            {
                if (weapon.weaponDef.weaponClass != unit.weaponClassType)
                {
                    continue;
                }
                if (excludeEquippedItems && weapon.equippedOn != UnitCode.None)
                {
                    continue;
                }
                ret.Add(weapon);
            }
            return ret;
        }
        /// <summary>
        /// Same filter as for weapons, using the armor class of the hero definition and each
        /// armor's armorDef.
        /// </summary>
        public List<EquippableItem> GetEquippableArmor(UnitCode unitCode, bool excludeEquippedItems = false)
        {
            List<EquippableItem> ret = new List<EquippableItem>();
            UnitAsset unit = data.def.GetUnit(unitCode); 
            foreach (Armor armor in armors)
			{
			if (armor.armorDef.armorClass != unit.armorClassType)
				{
					continue;
				}
				if (excludeEquippedItems && armor.equippedOn != UnitCode.None)
				{
					continue;
				}
				ret.Add(armor);
            }
            return ret;
        }
        #endregion

        /// <summary>
        /// Builds a loot set holding one uncommon heal potion and one uncommon resurrect potion and
        /// applies it, which is how the potions reach the inventory.
        /// </summary>
        public void GiveStartingPotions()
        {
            LootSet Ls = new LootSet(false, AnalyticsManager.LootSources.StartingPotions);
            Ls.AddPotions(PotionType.Heal, Rarity.Uncommon, 1);
            Ls.AddPotions(PotionType.Resurrect, Rarity.Uncommon, 1);
            Ls.Apply();
        }

        /// <summary>
        /// Increments the id and saves straight away with importantSave false; the save is skipped
        /// while the tutorial manager blocks saving.
        /// </summary>
        public void UpdateVideoID()
        {
            VideoID++;
            Save(false);
        }

        /// <summary>
        /// Adding an already completed state does nothing, so the analytics call for
        /// AdventureTutorial happens only the first time. Nothing is saved here.
        /// </summary>
        public void CompleteTutorialState(TutorialState state)
        {
            if (!completedTutorialStates.Contains(state))
            {
                completedTutorialStates.Add(state);
                if (state == TutorialState.AdventureTutorial)
                {
                    Singleton<AnalyticsManager>.singleton.TutorialComplete();
                }
            }
        }

        /// <summary>
        /// Removing a state that was never completed does nothing.
        /// </summary>
        public void ResetTutorialState(TutorialState state)
        {
            completedTutorialStates.Remove(state);
        }

        /// <summary>
        /// Linear search of the completed states list.
        /// </summary>
        public bool IsTutorialStateCompleted(TutorialState state)
        {
            return completedTutorialStates.Contains(state);
        }

        /// <summary>
        /// Suggests a login only while no account is linked. The first time adventure 11 is
        /// complete on Normal, it returns true once and records that. Otherwise, once more than
        /// 259200 seconds have passed since the stored time, it stores the current time and returns
        /// true only when the mission count is a positive multiple of 15: 30 returns true, while 31
        /// and 0 do not. Neither path saves the profile.
        /// </summary>
        public bool SuggestLogIn()
        {
            TKProfile playerProfile = NKDontDestroySingleton<TKProfileService>.getSingleton().Player;
            if (playerProfile.LiNKAccount == null)
            {
                if (!_isBanditEncampmentCompleted && Instance.IsAdventureModeComplete(11, Difficulty.Normal))
                {
                    _isBanditEncampmentCompleted = true;
                    return true;
                }

                // When no time has been stored, the ticks are 0 and give the year-one DateTime, so
                // the first check always sees a very large gap.
                double timeDiff = (DateTime.Now - new DateTime(_lastTimeSuggestLogin)).TotalSeconds;
                // A check that passes the time test but fails the mission count still resets the
                // timer, so the next chance comes only after another full interval.
                if (timeDiff > 259200)
                {
                    _lastTimeSuggestLogin = System.DateTime.Now.Ticks;
                    int missionPlayedCount = NKDontDestroySingleton<ThingToSaveSpendingAndMissions>.getSingleton().MissionPlayedCount;
                    if (missionPlayedCount >= 15 && missionPlayedCount % 15 == 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

		/// <summary>
		/// Subscribers get the new total and a signed change: AddTP passes the amount and
		/// SubtractTP passes its negative, so spending 5 arrives as -5.
		/// </summary>
		public event TPChangedEventHandler TPChangedEvent;

        public delegate void TPChangedEventHandler(int newTPAmount, int change);

        /// <summary>
        /// Zero and negative amounts are rejected with a warning; the event fires after the total
        /// is updated.
        /// </summary>
        public void AddTP(int amount)
        {
            if (amount <= 0)
            {
                Debug.LogWarning("Warning Profile: AddTP() amount is 0 or less, why are you calling this function?");
                return;
            }

            trainingPoints = trainingPoints + amount;
            if (TPChangedEvent != null)
            {
                TPChangedEvent(trainingPoints, amount);
            }
        }

        /// <summary>
        /// The balance can go negative, which is only logged as a warning. The spend is reported to
        /// passiveEvents as TrainingPoints before listeners hear of it.
        /// </summary>
        public void SubtractTP(int amount)
        {
            if (amount <= 0)
            {
                Debug.LogWarning("Warning Profile: SubtractTP() amount is 0 or less, why are you calling this function?");
                return;
            }

            trainingPoints = trainingPoints - amount;

            passiveEvents.UsedResource(PassiveEventType.TrainingPoints, amount);

            if (TPChangedEvent != null)
            {
                TPChangedEvent(trainingPoints, -amount);
            }

            if (trainingPoints < 0)
            {
                Debug.LogWarning("Warning Profile: SubtractTP() TrainingPoints has gone below 0! Have you forgotten to check how much tp you have before trying to take it away?");
            }
        }

        /// <summary>
        /// Both directions pass a positive change to subscribers, and spending is not reported to
        /// passiveEvents.
        /// </summary>
        public delegate void ArtisanPointsChangedEventHandler(int newArtisanPointAmount, int change);
        public event ArtisanPointsChangedEventHandler ArtisanPointsChangedEvent;

        public void AddArtisanPoints(int amount)
        {
            if (amount <= 0)
            {
                Debug.LogWarning("Warning Profile: AddArtisanPoints() amount is 0 or less, why are you calling this function?");
                return;
            }

            artisanPoints = artisanPoints + amount;
            if (ArtisanPointsChangedEvent != null)
            {
                ArtisanPointsChangedEvent(artisanPoints, amount);
            }
        }

        /// <summary>
        /// Can leave the total negative, which is only logged as a warning after the event has
        /// fired.
        /// </summary>
        public void SubtractArtisanPoints(int amount)
        {
            if (amount <= 0)
            {
                Debug.LogWarning("Warning Profile: SubtractArtisanPoints() amount is 0 or less, why are you calling this function?");
                return;
            }

            artisanPoints = artisanPoints - amount;
            if (ArtisanPointsChangedEvent != null)
            {
                ArtisanPointsChangedEvent(artisanPoints, amount);
            }

            if (artisanPoints < 0)
            {
                Debug.LogWarning("Warning Profile: SubtractArtisanPoints() ArtisanPoints has gone below 0! Have you forgotten to check how much ArtisanPoints you have before trying to take it away?");
            }
        }

        /// <summary>
        /// Both directions pass a positive change, as with gold.
        /// </summary>
        public delegate void MetalChangedEventHandler(int newMetalAmount, int change);
        public event MetalChangedEventHandler MetalChangedEvent;

        public void AddMetal(int amount)
        {
            if (amount <= 0)
            {
                Debug.LogWarning("Warning Profile: AddMetal() amount is 0 or less, why are you calling this function?");
                return;
            }

            metal = metal + amount;
            if (MetalChangedEvent != null)
            {
                MetalChangedEvent(metal, amount);
            }
        }

        /// <summary>
        /// No balance check; the spend is reported to passiveEvents as Gems, and a negative result
        /// is logged as an error.
        /// </summary>
        public void SubtractMetal(int amount)
        {
            if (amount <= 0)
            {
                Debug.LogWarning("Warning Profile: SubtractMetal() amount is 0 or less, why are you calling this function?");
                return;
            }

            metal = metal - amount;

            passiveEvents.UsedResource(PassiveEventType.Gems, amount);

            if (MetalChangedEvent != null)
            {
                MetalChangedEvent(metal, amount);
            }

            if (metal < 0)
            {
                Debug.LogError("Warning Profile: SubtractMetal() Metal has gone below 0! Have you forgotten to check how much metal you have before trying to take it away?");
            }
        }

        /// <summary>
        /// Subtraction passes a negative change, as with training points.
        /// </summary>
        public delegate void SkillPointsChangedEventHandler(int newSkillPointsAmount, int change);
        public event SkillPointsChangedEventHandler SkillPointsChangedEvent;

        public void AddSkillPoints(int amount)
        {
            if (amount <= 0)
            {
                Debug.LogWarning("Warning Profile: AddSkillPoints() amount is 0 or less, why are you calling this function?");
                return;
            }

            skillPoints = skillPoints + amount;
            if (SkillPointsChangedEvent != null)
            {
                SkillPointsChangedEvent(skillPoints, amount);
            }
        }

        /// <summary>
        /// Reports the spend to passiveEvents as SkillPoints and can leave the total negative,
        /// logging a warning.
        /// </summary>
        public void SubtractSkillPoints(int amount)
        {
            if (amount <= 0)
            {
                Debug.LogWarning("Warning Profile: SubtractSkillPoints() amount is 0 or less, why are you calling this function?");
                return;
            }

            skillPoints = skillPoints - amount;

            passiveEvents.UsedResource(PassiveEventType.SkillPoints, amount);

            if (SkillPointsChangedEvent != null)
            {
                SkillPointsChangedEvent(skillPoints, -amount);
            }

            if (skillPoints < 0)
            {
                Debug.LogWarning("Warning Profile: SubtractSkillPoints() skillPoints has gone below 0! Have you forgotten to check how much skillPoints you have before trying to take it away?");
            }
        }

        /// <summary>
        /// Subtraction passes a negative change, and spending is not reported to passiveEvents.
        /// </summary>
        public delegate void DungeonKeysChangedEventHandler(int newDungeonKeysAmount, int change);
        public event DungeonKeysChangedEventHandler DungeonKeysChangedEvent;

        public void AddDungeonKeys(int amount)
        {
            if (amount <= 0)
            {
                Debug.LogWarning("Warning Profile: AddDungeonKeys() amount is 0 or less, why are you calling this function?");
                return;
            }

            dungeonKeys = dungeonKeys + amount;
            if (DungeonKeysChangedEvent != null)
            {
                DungeonKeysChangedEvent(dungeonKeys, amount);
            }
        }

        /// <summary>
        /// The total can go below zero, which is only warned about after listeners are told.
        /// </summary>
        public void SubtractDungeonKeys(int amount)
        {
            if (amount <= 0)
            {
                Debug.LogWarning("Warning Profile: SubtractDungeonKeys() amount is 0 or less, why are you calling this function?");
                return;
            }

            dungeonKeys = dungeonKeys - amount;
            if (DungeonKeysChangedEvent != null)
            {
                DungeonKeysChangedEvent(dungeonKeys, -amount);
            }

            if (dungeonKeys < 0)
            {
                Debug.LogWarning("Warning Profile: SubtractDungeonKeys() dungeonKeys has gone below 0! Have you forgotten to check how much dungeonKeys you have before trying to take it away?");
            }
        }

        /// <summary>
        /// Both directions pass a positive change, and spending is not reported to passiveEvents.
        /// </summary>
        public delegate void CatacombMapsChangedEventHandler(int newCatacombMapsAmount, int change);
        public event CatacombMapsChangedEventHandler CatacombMapsChangedEvent;

        public void AddCatacombMaps(int amount)
        {
            if (amount <= 0)
            {
                Debug.LogWarning("Warning Profile: AddCatacombMaps() amount is 0 or less, why are you calling this function?");
                return;
            }

            catacombMaps = catacombMaps + amount;
            if (CatacombMapsChangedEvent != null)
            {
                CatacombMapsChangedEvent(catacombMaps, amount);
            }
        }

        /// <summary>
        /// Same guard and warning pattern as the other currencies; the count can end below zero.
        /// </summary>
        public void SubtractCatacombMaps(int amount)
        {
            if (amount <= 0)
            {
                Debug.LogWarning("Warning Profile: SubtractCatacombMaps() amount is 0 or less, why are you calling this function?");
                return;
            }

            catacombMaps = catacombMaps - amount;
            if (CatacombMapsChangedEvent != null)
            {
                CatacombMapsChangedEvent(catacombMaps, amount);
            }

            if (catacombMaps < 0)
            {
                Debug.LogWarning("Warning Profile: SubtractCatacombMaps() catacombMaps has gone below 0! Have you forgotten to check how much catacombMaps you have before trying to take it away?");
            }
        }

        // Skill Scroll 

        #region Skill Scroll

        public delegate void SkillScrollQtyChangedEventHandler(SkillScroll skillScroll);
        /// <summary>
        /// Fired with the scroll entry whose quantity just changed, when one is added and when one
        /// is consumed.
        /// </summary>
        public event SkillScrollQtyChangedEventHandler SkillScrollQtyChangedEvent;

        /// <summary>
        /// Returns the existing entry for this skill and scroll type, or creates one and appends it
        /// with isNew false. Even read-only checks such as CanLearnSkill can therefore grow
        /// skillScrolls, and standard and ancient scrolls of one skill are separate entries.
        /// </summary>
        public SkillScroll GetSkillScroll(SkillCode skillCode, SkillScrollType skillScrollType)
        {
            foreach (SkillScroll skill in skillScrolls)
            {
                if (skill.skillCode == skillCode && skill.skillScrollType == skillScrollType)
                {
                    return skill;
                }
            }

            SkillScroll newSkillScroll = new SkillScroll();
            newSkillScroll.Init(skillCode, skillScrollType, data);
            newSkillScroll.isNew = false;
            
            skillScrolls.Add(newSkillScroll);
            return newSkillScroll;
        }

        /// <summary>
        /// Any scroll type counts, but only with a positive quantity; unlike GetSkillScroll, this
        /// never creates entries.
        /// </summary>
        public bool HasSkillScroll(SkillCode skillCode)
        {
            foreach (SkillScroll skill in skillScrolls)
            {
                if (skill.skillCode == skillCode && (skill.quantity > 0))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Adds one scroll, marks the entry new and saves before notifying, so listeners see the
        /// quantity that was saved.
        /// </summary>
        public void AddSkillScroll(SkillCode skillCode, SkillScrollType skillScrollType)
        {
            var skill = GetSkillScroll(skillCode, skillScrollType);
            skill.quantity++;
            skill.SetNew(this);

            // trigger a save
            Save();

            if (SkillScrollQtyChangedEvent != null)
            {
                SkillScrollQtyChangedEvent(skill);
            }
        }

        /// <summary>
        /// Refuses when the quantity is already 0 or less, so the count never goes negative. It
        /// does not save; that is left to the caller.
        /// </summary>
        public void RemoveSkillScroll(SkillScroll scroll)
        {
            if (scroll.quantity <= 0)
            {
                Debug.LogWarning("Removing a scroll that has numberOfScrolls <= 0");
                return;
            }

            scroll.quantity--;
            scroll.SetSeen(this);

            if (SkillScrollQtyChangedEvent != null)
            {
                SkillScrollQtyChangedEvent(scroll);
            }
        }

        /// <summary>
        /// One flat gold price per scroll, taken from the formulas.
        /// </summary>
        public int GetCostToLearnScroll()
        {
            return data.def.formulas.skillScroll.goldCostPerScroll;
        }

        /// <summary>
        /// Consumes one scroll belonging to the scroll's own hero; if that hero is not owned,
        /// nothing is consumed. XP goes straight to the skill when instantly is set and to pending
        /// XP otherwise, while convertingToSP skips XP entirely but still consumes and counts the
        /// scroll. No gold is charged here; GetCostToLearnScroll is only passed to analytics.
        /// </summary>
        public void TeachSkillScrollToHero(SkillScroll scroll, bool instantly = false, bool convertingToSP = false)
        {
            //deduct the scroll
            Hero hero = GetHero(scroll.unitCode);
            if (hero == null)
            {
                Debug.LogWarning("Don't have the hero that the skill scroll is used on");
                return;
            }
            Skill skill = hero.GetSkill(scroll.skillCode);
            RemoveSkillScroll(scroll);

            // Don't give the player any XP if we are converting to SP
            if (convertingToSP == false)
            {
                int xpValue = scroll.GetXPValue();
                if (instantly)
                {
                    skill.AddXP(xpValue);
                }
                else
                {
                    skill.AddPendingXP(xpValue);
                }
            }

            quests.UsedSkillScroll();
            Singleton<AnalyticsManager>.singleton.useSkillScroll(scroll.skillScrollType.ToString(), skill.level, GetCostToLearnScroll(), skill.skillDef.skillCode.ToString(), hero.unitAsset.unitCode.ToString());

            // Ancient scrolls count as 3 toward passive events and every other type as 1.
            passiveEvents.UsedResource(PassiveEventType.SkillScrolls, (scroll.skillScrollType == SkillScrollType.Ancient) ? 3 : 1);

            Save ();
        }

        /// <summary>
        /// Returns 0 for None. For each stack belonging to this hero whose skill is below max
        /// level, scrolls are counted one at a time until their summed XP reaches GetXPForLevelCap
        /// or the stack runs out, and each counted scroll costs the flat per-scroll price. For
        /// example, with a cap of 250, 100 XP per scroll and 5 scrolls, 3 are counted, because the
        /// sum after 3 is 300.
        /// </summary>
        public int GetCostToLearnAllScrolls(UnitCode unitCode)
        {
            if (unitCode == UnitCode.None)
            {
                return 0;
            }
            int cost = 0;

            var hero = GetHero(unitCode);
            foreach (var scroll in skillScrolls)
            {
                var skill = hero.GetSkill(scroll.skillCode);
                int amountToLevel = 0;
                if (unitCode == scroll.unitCode)
                {
                    if (skill.IsMaxLevel()) continue;
                    for (int i = 0; i < scroll.quantity; i++)
                    {
                        // The cap check comes before adding, and the break after adding, so the
                        // last counted scroll may go past the cap.
                        if (amountToLevel < skill.GetXPForLevelCap())
                        {
                            amountToLevel += scroll.GetXPValue();
                            cost++;
                        }
                        if (amountToLevel >= skill.GetXPForLevelCap())
                        {
                            break;
                        }
                    }
                }
            }
            return (cost * GetCostToLearnScroll());
        }

        /// <summary>
        /// Counts scrolls the same way as GetCostToLearnAllScrolls, then teaches that many
        /// instantly when CanLearnScroll passes once before the first one. No gold is taken here,
        /// and each scroll taught saves through TeachSkillScrollToHero.
        /// </summary>
        public void LearnAllScrolls(UnitCode unitCode)
        {
            if (unitCode == UnitCode.None) return;
            var hero = GetHero(unitCode);
            foreach (var scroll in skillScrolls)
            {
                string dummy = String.Empty;
                var skill = hero.GetSkill(scroll.skillCode);
                int amountToLevel = 0;
                int amountUsed = 0;
                if (unitCode == scroll.unitCode)
                {
                    if (skill.IsMaxLevel()) continue;
                    for (int i = 0; i < scroll.quantity; i++)
                    {
                        if (amountToLevel < skill.GetXPForLevelCap())
                        {
                            amountToLevel += scroll.GetXPValue();
                            amountUsed++;
                        }
                        
                        if (amountToLevel >= skill.GetXPForLevelCap())
                        {
                            break;
                        }
                    }
                    
                    // dummy receives the failure reason, which is not used.
                    if (CanLearnScroll(scroll, ref dummy))
                    {
                        for (int i = 0; i < amountUsed; i++)
                        {
                            TeachSkillScrollToHero(scroll, true);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Checks the quantity and whether the hero is owned, then passes to CanLearnSkill with
        /// hasScroll true. reason is written only on failure, as localized text.
        /// </summary>
        public bool CanLearnScroll(SkillScroll scroll, ref string reason)
        {
            if (scroll.quantity <= 0)
            { 
                reason = Localization.Instance.GetText("CanLearnSkillScroll.NoScrolls");
                return false;
            }

            var hero = GetHero(scroll.unitCode);
            if (hero == null)
            {
                reason = Localization.Instance.GetText("CanLearnSkillScroll.MissingHero");
                return false;
            }

            var skill = hero.GetSkill(scroll.skillCode);

            return CanLearnSkill(skill, ref reason, true);
        }

        /// <summary>
        /// Fails when the hero is not owned, when the level reported by GetFutureLevel has reached
        /// the global maximum, or when it has reached the cap for the hero's soul level. reason is
        /// written as localized text only on failure.
        /// </summary>
        public bool CanLearnSkill(Skill skill, ref string reason, bool hasScroll = false, bool learnAllScrolls = false)
        {
            var hero = GetHero(skill.unit.unitCode);
            if (hero == null)
            {
                reason = Localization.Instance.GetText("CanLearnSkillScroll.MissingHero");
                return false;
            }

            int futureLevel = skill.GetFutureLevel();
            if (futureLevel >= Skill.maxHeroSkillLevel)
            {
                reason = Localization.Instance.GetText("CanLearnSkillScroll.SkillLevelAtMax");
                return false;
            }

            if (futureLevel >= data.def.formulas.soulStone.GetSkillLevelCapForSoulLevel(hero.soulLevel))
            {
                reason = Localization.Instance.GetFormatedText("CanLearnSkillScroll.SkillLevelCap", "HeroName", hero.Name);
                return false;
            }
            
            // Set the level to the max level that can be gained with this scroll
            if (!hasScroll && (skill.level == 0))
            {
                // A skill at level 0 that is checked without a scroll in hand needs at least one
                // standard or ancient scroll. These lookups create empty entries for missing
                // scroll types.
                var standardScroll = GetSkillScroll(skill.skillCode, SkillScrollType.Standard);
                var ancientScroll = GetSkillScroll(skill.skillCode, SkillScrollType.Ancient);
                if (standardScroll.quantity < 1 && ancientScroll.quantity < 1)
                {
                    reason = Localization.Instance.GetFormatedText("CanLearnSkillScroll.ScrollRequired"
                        , "ScrollName", standardScroll.GetName());
                    return false;
                }
            }

            return true;
        }
        #endregion


        #region Weapon and Armor and ItemBooster

        /// <summary>
        /// Raised only after a weapon has actually been taken out of the list.
        /// </summary>
        public delegate void WeaponRemovedEventHandler(Weapon removedWeapon);
        public event WeaponRemovedEventHandler WeaponRemovedEvent;

        public delegate void ArmorRemovedEventHandler(Armor removedArmor);
        public event ArmorRemovedEventHandler ArmorRemovedEvent;

        public delegate void ItemBoosterRemovedEventHandler(ItemBooster removedItem);
        public event ItemBoosterRemovedEventHandler ItemBoosterRemovedEvent;

        /// <summary>
        /// Fires the removal event only when the booster was in the list, and returns whether it
        /// was.
        /// </summary>
        private bool RemoveItemBooster(ItemBooster item)
        {
           if (itemBoosters.Remove(item))
            {
                if (ItemBoosterRemovedEvent != null)
                {
                    ItemBoosterRemovedEvent(item);
                }
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Unequips first, which also saves, then removes the item from the weapon or armor list by
        /// its type and fires the matching event. It returns false for an item missing from its
        /// list or of neither type, and the unequip and save have already happened by then.
        /// </summary>
        private bool RemoveEquippableItem(EquippableItem item)
        {
            UnEquipItem(item);

            // Type tests decide which list and event apply; an EquippableItem that is neither kind
            // falls through to false.
            if (item is Weapon)
            {
                Weapon weapon = item as Weapon;
                if(!weapons.Remove(weapon))
                {
                    Debug.LogWarning("Tried to remove a weapon that wasnt in the weapons list!");
					return false;
                }
                if (WeaponRemovedEvent != null)
                {
                    WeaponRemovedEvent(weapon);
                }
                return true;
            }
            else if (item is Armor)
            {
                Armor armor = item as Armor;

                if(!armors.Remove(armor))
                {
                    Debug.LogWarning("Tried to remove an armor that wasnt in the armor list!");
					return false;
                }
                if (ArmorRemovedEvent != null)
                {
                    ArmorRemovedEvent(armor);
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Pays out only after a successful removal. The gold goes through AddGold, so a SellValue
        /// of 0 or less adds nothing and only warns, and the only save is the one inside the
        /// unequip step.
        /// </summary>
        public void SellEquippableItem(EquippableItem item)
        {
            bool removed = RemoveEquippableItem(item);
            if (removed == true)
            {
                SoundManager.PlaySFX(AudioEffectType.UI_BUY, 1.0F);
                int sellValue = item.SellValue;
                AddGold(sellValue);
                Singleton<AnalyticsManager>.singleton.ItemSold (item.Name, item.level, sellValue);
            }
            else
            {
                Debug.Log("Did not have item to sell");
            }
        }

        /// <summary>
        /// Clears the item from any hero currently wearing it, then equips it on the owned hero for
        /// unitCode, which GetHero must find. The item is marked seen and the profile saved, so
        /// this path saves twice, once inside UnEquipItem.
        /// </summary>
        public void EquipItem(UnitCode unitCode, EquippableItem item)
        {
            UnEquipItem(item);

            Hero hero = GetHero(unitCode);
            if (item is Weapon)
            {
                hero.EquipWeapon((Weapon)item);
            }
            else if (item is Armor)
            {
                hero.EquipArmor((Armor)item);
            }
            item.SetSeen(null);

            Save ();
        }

        /// <summary>
        /// Clears only the wearer's slot, through the Hero methods, and always saves, even when the
        /// item was not equipped.
        /// </summary>
        public void UnEquipItem(EquippableItem item)
        {
            if (item.equippedOn != UnitCode.None)
            {
                Hero hero = GetHero(item.equippedOn);
                if (item is Weapon)
                {
                    hero.UnEquipWeapon();
                }
                else if (item is Armor)
                {
                    hero.UnEquipArmor();
                }
            }
            Save ();
        }
        #endregion

        #region SoulStone

        /// <summary>
        /// Linear search; returns null when no entry exists for this unit code.
        /// </summary>
        private SoulStone GetSoulStone(UnitCode unitCode)
        {
            foreach (var ss in soulStones)
            {
                if (unitCode == ss.unitCode)
                {
                    return ss;
                }
            }
            return null;
        }

        /// <summary>
        /// 0 when there is no entry for this unit code.
        /// </summary>
        public int GetSoulStoneQty(UnitCode unitCode)
        {
            var ss = GetSoulStone(unitCode);
            return ss == null ? 0 : ss.qty;
        }

        /// <summary>
        /// Overwrites the quantity, unlike AddSoulStone, and creates the entry with amount when it
        /// is missing.
        /// </summary>
        public void SetSoulStones(UnitCode unitCode, int amount)
        {
            var ss = GetSoulStone(unitCode);

            if (ss == null)
            {
                ss = new SoulStone();
                ss.Init(unitCode, amount);
                soulStones.Add(ss);
            }
            else
            {
                ss.qty = amount;
            }
        }

        /// <summary>
        /// Adds to the quantity, creating the entry with amount when it is missing; by default it
        /// adds one.
        /// </summary>
        public void AddSoulStone(UnitCode unitCode, int amount = 1)
        {
            var ss = GetSoulStone(unitCode);

            if (ss == null)
            {
                ss = new SoulStone();
                ss.Init(unitCode, amount);
                soulStones.Add(ss);
            }
            else
            {
                ss.qty += amount;
            }
        }

        #endregion

        #region Campaigns
        /// <summary>
        /// Falls back to Common for a code with no definition.
        /// </summary>
        public Rarity GetHeroTypeRarity(UnitCode unitCode)
        {
            var heroDef = data.def.GetUnit(unitCode);
            return heroDef == null ? Rarity.Common : heroDef.rarity;
        }

        /// <summary>
        /// Searches only validCampaignData, in list order, and returns the first adventure with
        /// this id, or null when there is none.
        /// </summary>
        public AdventureData GetAdventure(int advID)
        {
            foreach (var camp in validCampaignData)
            {
                foreach (var adv in camp.adventureData)
                {
                    if (adv.adventureID == advID)
                    {
                        return adv;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Same search as GetAdventure, returning both results through ref; on false both refs are
        /// left as they were.
        /// </summary>
        public bool GetCampaignAndAdventure(int advID, ref CampaignData campDataRet, ref AdventureData advDataRet)
        {
            foreach (var camp in validCampaignData)
            {
                foreach (var adv in camp.adventureData)
                {
                    if (adv.adventureID == advID)
                    {
                        campDataRet = camp;
                        advDataRet = adv;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Picks the last non-event campaign in validCampaignData order and returns its final
        /// adventure, so at least one such campaign with adventures must exist.
        /// </summary>
        public AdventureData GetLastAdventure()
        {
            CampaignData selectedCampaign = null;
            foreach (var camp in validCampaignData)
            {
                if (!camp.IsEvent)
                {
                    selectedCampaign = camp;
                }
            }
            return selectedCampaign.adventureData[selectedCampaign.adventureData.Count - 1];
        }

        /// <summary>
        /// Last non-event campaign in list order, or null when every valid campaign is an event.
        /// </summary>
        public CampaignData GetLastCampaign()
        {
            CampaignData selectedCampaign = null;
            foreach (var camp in validCampaignData)
            {
                if (!camp.IsEvent)
                {
                    selectedCampaign = camp;
                }
            }
            return selectedCampaign;
        }

        /// <summary>
        /// The id must exist, because the lookup result is used without a null check.
        /// </summary>
        public bool IsAdventureModeComplete(int advID, Difficulty diff)
        {
            var adv = GetAdventure(advID);
            return adv.IsModeCompleted(diff);
        }

        /// <summary>
        /// Records which Normal adventure was newest and whether the campaign was complete before
        /// marking the mode, so it can detect a campaign just completed and a new adventure just
        /// unlocked.
        /// </summary>
        public void AdventureCompleted(int advID, Difficulty diff)
        {
            var beforeUnlockedAdvID = GetNewestAdventureID();

            var campData = GetCampaignDataForAdvID(advID);
            var wasCampComplete = campData.IsCompleteOnDifficulty(diff);

            // Set Complete
            var adv = GetAdventure(advID);
            adv.CompleteMode(diff);

            // A campaign counts as newly complete only when it was incomplete on this difficulty
            // before the mode was marked; then quests are told, and a statistic is also submitted
            // when onKong is set.
            if (!wasCampComplete && campData.IsCompleteOnDifficulty(diff))
            {
                // Campaign Completed on this difficulty!! yey!
                if (TKProfileService.onKong)
                    KongregateAPIBehaviour.instance.SubmitStatistic("campaignComplete" + diff, campData.campaignID);
                quests.CampaignComplete(campData.campaignID, diff);
            }

            // On Normal, a newly opened adventure becomes the selected one in its own campaign,
            // which may be a different campaign from the one just played.
            if (diff == Difficulty.Normal)
            {
                int afterUnlockedAdvID = GetNewestAdventureID();
                if (afterUnlockedAdvID != beforeUnlockedAdvID && afterUnlockedAdvID >= 0)
                {
                    GetCampaignDataForAdvID(afterUnlockedAdvID).lastSelectedAdvID = afterUnlockedAdvID;
                }
            }

            // Crafting unlocks on a Normal completion of adventure 3, and the starter popup is
            // raised at adventure 6 until it has been shown once.
            if (advID == 3 && diff == Difficulty.Normal)
            {
                UnlockFeature(FeatureUnlockType.Crafting);
            }

            if (advID == 6 && shownSPopupOnce == false)
            {
                showStarterPopup = true;
            }

            // Heroic points are the base WinCampaignMission points times the adventure's level on
            // this difficulty, divided by the lord level, then rounded. For example, 10 points at
            // adventure level 7 with lord level 3 gives 70 / 3, about 23, and the result is only
            // queued as pending points.
            int heroicPoints = Mathf.RoundToInt((float)(data.def.heroicData.GetHeroicPoints(HeroicPointsType.WinCampaignMission).points * adv.adventureDef.GetAdventureLevel(diff)) / (int) lordLevel);
            heroicMissions.AddPendingPoints(heroicPoints);
        }

        /// <summary>
        /// Searches only validCampaignData, so an unbound campaign returns null.
        /// </summary>
        public CampaignData GetCampaign(int campaignID)
        {
            foreach (var camp in validCampaignData)
            {
                if (camp.campaignID == campaignID)
                {
                    return camp;
                }
            }

            return null;
        }

        public CampaignData GetCampaignDataForAdvID(int adventureID)
        {
            foreach (var camp in validCampaignData)
            {
                foreach (var adv in camp.adventureData)
                {
                    if (adv.adventureID == adventureID)
                    {
                        return camp;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// The id must be found, because the campaign is used without a null check.
        /// </summary>
        public bool IsCampaignDifficultyComplete(int campaignID, Difficulty diff)
        {
            var camp = GetCampaign(campaignID);
            return camp.IsCompleteOnDifficulty(diff);
        }

        /// <summary>
        /// First adventure, in list order, that is unlocked but not completed on Normal; -1 when
        /// there is none, for example when every adventure is finished.
        /// </summary>
        private int GetNewestAdventureID()
        {
            foreach (var camp in validCampaignData)
            {
                foreach (var adv in camp.adventureData)
                {
                    if (adv.IsUnlocked(Difficulty.Normal) == true && adv.IsModeCompleted(Difficulty.Normal) == false)
                    {
                        return adv.adventureID;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// First campaign that is available, whose unlock has not been seen and that is unlocked;
        /// event campaigns are skipped when ignoreEventCampaigns is true.
        /// </summary>
        public CampaignData GetNewlyUnlockedCampaign(bool ignoreEventCampaigns = false)
        {
            foreach (var camp in validCampaignData)
            {
                if (ignoreEventCampaigns == true && camp.IsEvent == true)
                {
                    continue;
                }

                if (camp.IsAvailable() == true && camp.hasUnlockBeenSeen == false)
                {
                    if (camp.IsCampaignUnlocked())
                    {
                        return camp;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Appends only to the saved list; the new entry is not added to validCampaignData here.
        /// </summary>
        public void AddCampaign(CampaignData campData)
        {
            campaignData.Add(campData);
        }

        // Used for the DYNAMIC CAMPAIGNs
        public void ValidateDynamicCampaigns()
        {
            // First pass detaches every campaign's event. The passes after it attach the live
            // events again, bind active dynamic campaigns and finally drop from validCampaignData
            // any entry without a definition and any dynamic one with no live event. Dropped
            // entries stay in campaignData, so their progress is kept, and the result is saved.
            foreach (var camp in campaignData)
            {
                camp.skuEvent = null;
            }

            // Validate Camps with Events data
            var campaignEvents = SKUSettings.Instance.GetEvents(SKUEventType.CampaignEvent, true);
            foreach (var ce in campaignEvents)
            {
                var campEvent = (SKUCampaignEvent)ce;
                // GetCampaign searches validCampaignData, so the event's campaign must already be
                // valid there. Progress is wiped only when the stored eventID differs, so a new
                // run of an event with a new id starts fresh.
                var campData = GetCampaign(campEvent.campaignID);
                campData.skuEvent = ce;
                if (campData.eventID != campEvent.id)
                {
                    campData.WipeCampaign();
                    campData.eventID = campEvent.id;
                }
            }

            // Validate Dynamic Campaigns
            var dynamicCampaigns = SKUSettings.Instance.GetEvents(SKUEventType.DynamicCampaign, true);
            foreach (var dce in dynamicCampaigns)
            {
                var dynamicCampEvent = (SKUDynamicCampaignEvent)dce;
                if(dynamicCampEvent==null)continue;
                // Events whose campaign SKU has no dynamic campaign data are skipped with a
                // warning.
                if (!SKUSettings.Instance.dynamicCampaignData.dynamicCampaigns.ContainsKey(dynamicCampEvent.campaignSkuID))
                {
                    Debug.LogWarning("No Matching Dynamic Campaign Data found for Dynamic Campaign Event with id: " + dynamicCampEvent.id);
                    continue;
                }
                DynamicCampaignAsset dynamicCampaignAsset = SKUSettings.Instance.dynamicCampaignData.dynamicCampaigns[dynamicCampEvent.campaignSkuID];
                // Searches campaignData rather than validCampaignData, so an entry dropped in an
                // earlier call is found and reused with its progress, unless the event id changed.
                CampaignData campData = campaignData.Find((camp) =>  { return camp.campaignID == dynamicCampaignAsset.id; });
                if (campData == null)
                {
                    campData = new CampaignData();
                    AddCampaign(campData);
                }
                else if (campData.eventID != dynamicCampEvent.id)
                {
                    campData.WipeCampaign();
                }
                campData.eventID = dynamicCampEvent.id;
                campData.skuEvent = dce;
                // The definition is bound only if the entry has none yet, and the entry is added
                // to the valid list once.
                if(campData.campaignDef==null)campData.InitDataDef(dynamicCampaignAsset);
                if (validCampaignData.IndexOf(campData)==-1) validCampaignData.Add(campData);
            }

            // DONT DELETE NON EVENT DYNAMIC CAMPAIGNS!!!!
            foreach (var camp in campaignData)
            {
                // Only validCampaignData is changed inside this loop, which is why iterating
                // campaignData here does not throw.
                if (camp.campaignDef == null)
                {
                    validCampaignData.Remove(camp);
                    continue;
                }
                if (camp.campaignDef.isDynamic && camp.skuEvent==null)
                {
                    validCampaignData.Remove(camp);
                }
            }
            Save(false);
        }

        // Only returns a set of the campaign and adventure data if the adventure has this component type in the normal game mode
        public int GetAdventureModeWithComponentType(ComponentType componentType, ref Difficulty difficulty)
        {
            // Skips unavailable campaigns, locked event campaigns and completed modes, across all
            // of an adventure's modes in their stored order. Returns the first adventure id whose
            // remaining mode offers a component of this type, writing that mode's difficulty
            // through the ref; otherwise returns -1 and leaves the ref as it was.
            foreach (var camp in validCampaignData)
            {
                if (!camp.IsAvailable())
                {
                    continue;
                }
                if (camp.IsEvent && !camp.IsCampaignUnlocked())
                {
                    continue;
                }

                foreach (var adv in camp.adventureData)
                {
                    foreach (var mode in adv.modeData)
                    {
                        if (mode.completed)
                        {
                            continue;
                        }

                        // Every reward returned for LootType.Component is cast to LootComponent,
                        // so each must be one.
                        var rewards = mode.GetRewardsByType(LootType.Component);
	                    foreach (var component in rewards)
	                    {
		                    var loot = (LootComponent) component;
		                    if (loot.componentType == componentType)
		                    {
			                    difficulty = mode.mode;
			                    return adv.adventureID;
		                    }
	                    }
                    }
                }
            }
            return -1;
        }

        #endregion
        
        #region Tutorial Events
        /// <summary>
        /// Records that the popup has been shown and clears the pending request, so
        /// AdventureCompleted will not raise it again.
        /// </summary>
        public void SetSeenStarterPopup()
        {
            shownSPopupOnce = true;
            showStarterPopup = false;
        }

        public void SetSkillPointsUsedFirstTime()
        {
            shownSkillPointsTutorial = true;
        }

        public bool UsedSkillPointsFirstTime()
        {
            return shownSkillPointsTutorial;
        }

        public void SetTrainingMode(bool show)
        {
            showTrainingMode = show;
        }
        #endregion

        /// <summary>
        /// Raised after a new hero is in the list, before quests hear about it.
        /// </summary>
        public delegate void HeroAddedEventHandler(Hero newHero);
        public event HeroAddedEventHandler HeroAddedEvent;

        /// <summary>
        /// Refuses a code already owned and returns null. The hero gets the server time as its
        /// acquire date and is marked new unless initHero is set; owning five or more heroes
        /// unlocks HeroicMissions, and repeated unlocks do not fire the event again. HeroAddedEvent
        /// fires, then quests are told the new count if they exist, and nothing is saved.
        /// </summary>
        public Hero AddHero(UnitCode unitCode, bool initHero = false)
        {
            if (HasHero(unitCode))
            {
                Debug.LogWarning("Trying to add a hero you already have to the profile");
                return null;
            }
            
            var hero = CreateHero(unitCode);
            hero.aquireDate = TimeUtils.ServerTimeUTC;
            heroes.Add(hero);
            
            hero.isNew = !initHero;

            if (heroes.Count >= 5)
            {
                UnlockFeature(FeatureUnlockType.HeroicMissions);
            }

            if (HeroAddedEvent != null)
            {
                HeroAddedEvent(hero);
            }
            Debug.Log("Adding hero (Secure.PlayerProfile)");
            // notify quests about the hero being added (for quest validation purpose)
            if (quests != null)
            {
                quests.HeroAdded(hero, heroes.Count);
            }

            return hero;
        }

        /// <summary>
        /// Linear search of owned heroes by unit code.
        /// </summary>
        public bool HasHero(UnitCode unitCode)
        {
            foreach (var hero in heroes)
            {
                if (hero.unitCode == unitCode)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true on the first owned code and false for an empty list.
        /// </summary>
        public bool HasAnyOfTheseHeroes(List<UnitCode> listToCheck)
        {
            foreach (var unitCode in listToCheck)
            {
                bool heroExists = HasHero(unitCode);
                if (heroExists)
                {
                    return true;
                }
            }

            return false;
        }

        // to add a new weapon to the player's profile
        // use this
        public Weapon AddWeapon(WeaponCode weaponCode, int level)
        {
            // weaponCode must be known, because its definition is used without a check. The level
            // is clamped to the range from 1 to levelXP.Count and experience set to that level's
            // table total, so a level of 0 becomes 1 with levelXP[0].
            var newWeaponDef = data.def.GetWeapon(weaponCode);
            var w = new Weapon();
            w.weaponCode = newWeaponDef.code;
            w.InitDataDef(newWeaponDef);

            if (level < 1)
            {
                Debug.LogWarning("Warning EquippableItem level set to less than 1");
                level = 1;
            }
            else if (level > data.def.formulas.combineData.levelXP.Count)
            {
                Debug.LogWarning("Warning EquippableItem level set to greater than " + data.def.formulas.combineData.levelXP.Count);
                level = data.def.formulas.combineData.levelXP.Count;
            }

            w.level = level;
            w.experience = data.def.formulas.combineData.levelXP[level - 1];

            weapons.Add(w);

			// Items at least lowLevelItemNotifcationOffset levels below the lord level are added
			// as not new and so stay out of badge counts. For example, with lord level 20 and an
			// offset of 5, a level 15 item is added quietly and a level 16 item is marked new.
			if (level <= (int)lordLevel - data.def.formulas.gameConstants.lowLevelItemNotifcationOffset)
            {
                w.isNew = false;
            }
            else
            {
                w.SetNew(this);
            }

            return w;
        }

        /// <summary>
        /// Same level clamp, XP setup and low-level notification rule as AddWeapon; armorSetCode
        /// must be known.
        /// </summary>
        public Armor AddArmor(ArmorSetCode armorSetCode, int level)
        {
            var newArmorDef = data.def.GetArmorSet(armorSetCode);
            var a = new Armor();
            a.armorSetCode = newArmorDef.code;
            a.InitDataDef(newArmorDef);

            if (level < 1)
            {
                Debug.LogWarning("Warning EquippableItem level set to less than 1");
                level = 1;
            }
            else if (level > data.def.formulas.combineData.levelXP.Count)
            {
                Debug.LogWarning("Warning EquippableItem level set to greater than " + data.def.formulas.combineData.levelXP.Count);
                level = data.def.formulas.combineData.levelXP.Count;
            }

            a.level = level;
            a.experience = data.def.formulas.combineData.levelXP[level - 1];

            armors.Add(a);

            if (level <= (int)lordLevel - data.def.formulas.gameConstants.lowLevelItemNotifcationOffset)
            {
                a.isNew = false;
            }
            else
            {
                a.SetNew(this);
            }

            return a;
        }

        /// <summary>
        /// Unlike items, level is clamped only from above, so it must be at least 1 for the table
        /// index to hold. The unit is not put in any list here; AddMonster and AddDefense do that.
        /// </summary>
        private Unit AddUnit(UnitType type, UnitAsset unitDef, int level)
		{
			var unit = new Unit();
			unit.InitNew(type, unitDef.unitCode, unitDef);
			
			if (level > data.def.formulas.combineData.levelXP.Count)
			{
				Debug.LogWarning("Warning Unit level set to greater than " + data.def.formulas.combineData.levelXP.Count);
				level = data.def.formulas.combineData.levelXP.Count;
			}
			
			unit.level = level;
			unit.experience = data.def.formulas.combineData.levelXP[level - 1];
            
            // Takes the next uid and moves the counter on, so every unit created through here has
            // a distinct id.
            unit.uid = unitUIDCounter;
            unitUIDCounter++;

            unit.SetMonsterDefenceSkillLevels();

			if (level <= (int)lordLevel - data.def.formulas.gameConstants.lowLevelItemNotifcationOffset)
			{
				unit.isNew = false;
			}
			else
			{
				unit.SetNew(this);
			}
			
			return unit;
		}
		
       

        /// <summary>
        /// Tells quests about the capture before the unit is built, and does not save.
        /// </summary>
        public Unit AddMonster(UnitAsset unitDef, int level)
		{
			quests.MonsterCaptured ();
			var unit = AddUnit(UnitType.Monster, unitDef, level);
			monsters.Add(unit);
			return unit;
		}

		/// <summary>
		/// Builds a defense unit and adds it to towerDefenses; nothing is saved.
		/// </summary>
		public Unit AddDefense(UnitAsset unitDef, int level)
		{
			var unit = AddUnit(UnitType.Defense, unitDef, level);
			towerDefenses.Add(unit);
			return unit;
		}

        /// <summary>
        /// Takes the monster out of the tower by code and uid first, even when it is not in the
        /// list, then returns whether it was removed from the list.
        /// </summary>
        private bool RemoveMonster(Unit monster)
        {
            tower.RemoveUnitFromTower(monster.unitCode, monster.uid);

            if (monsters.Contains(monster))
            {
                monsters.Remove(monster);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sells only monsters. Gold from SellValue goes through AddGold, analytics is told and the
        /// profile saved, all only after a successful removal.
        /// </summary>
        public void SellMonster(Unit monster)
        {
            if (monster.unitType != UnitType.Monster)
            {
                Debug.Log("Trying to sell a unit that was not a monster");
                return;
            }

            bool removed = RemoveMonster(monster);

            if (removed == true)
            {
                SoundManager.PlaySFX(AudioEffectType.UI_BUY, 1.0F);
                int sellValue = monster.SellValue;
                AddGold(sellValue);
                Singleton<AnalyticsManager>.singleton.MonsterSold (monster.unitAsset.unitCode.ToString(), monster.level, sellValue);
            
                Save ();
            }
            else
            {
                Debug.LogWarning("Trying to sell a monster that was not found in the player profile monster list");
            }
        }

        /// <summary>
        /// Same as RemoveMonster, but for the defense list.
        /// </summary>
        private bool RemoveDefense(Unit defense)
        {
            tower.RemoveUnitFromTower(defense.unitCode, defense.uid);

            if (towerDefenses.Contains(defense))
            {
                towerDefenses.Remove(defense);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sells only defenses, with the same payout, analytics and save sequence as SellMonster.
        /// </summary>
        public void SellDefense(Unit defense)
        {
            if (defense.unitType != UnitType.Defense)
            {
                Debug.Log("Trying to sell a unit that was not a defense");
                return;
            }
            
            bool removed = RemoveDefense(defense);

            if (removed == true)
            {
                SoundManager.PlaySFX(AudioEffectType.UI_BUY, 1.0F);
                int sellValue = defense.SellValue;
                AddGold(sellValue);
                Singleton<AnalyticsManager>.singleton.DefenceSold (defense.unitAsset.unitCode.ToString(), defense.level, sellValue);
                
                Save ();
            }
            else
            {
                Debug.LogWarning("Trying to sell a defense that was not found in the player profile defense list");
            }
        }

        /// <summary>
        /// Asks the combine formula for the resulting level, XP and gold cost, given the target,
        /// the items consumed and the lord level, then caps the level at the target's MaxLevel. The
        /// XP is not reduced when the level is capped.
        /// </summary>
        public void CombineItems(CombineItem targetItem, List<CombineItem> scrapedItems)
        {
            int levelAfterCombine = 0;
            int xpAfterCombine = 0;
            int cost = 0;
            
            data.def.formulas.combineData.GetCombineLevelAndXPForItem(targetItem, scrapedItems, lordLevel, ref levelAfterCombine, ref xpAfterCombine, ref cost);
            
            if (levelAfterCombine > targetItem.MaxLevel)
            {
                levelAfterCombine = targetItem.MaxLevel;
            }
            
            // With too little gold nothing changes; otherwise gold is taken before any item is
            // removed.
            if (gold < cost)
            {
                Debug.LogWarning("You didnt have enough gold to combine this item, did you miss a check???");
                return;
            }

            SubtractGold(cost);

            // The target's type decides how scraped items are removed: with an equipment target,
            // non-booster items are treated as equipment; otherwise they are treated as units and
            // sorted by unit type.
            if (targetItem is EquippableItem)
            {
                foreach (var item in scrapedItems)
                {
                    if (item is ItemBooster)
                    {
                        RemoveItemBooster(item as ItemBooster);
                    }
                    else
                    {
                        RemoveEquippableItem(item as EquippableItem);
                    }
                }
            }
            else
            {
                foreach (var item in scrapedItems)
                {
                    if (item is ItemBooster)
                    {
                        RemoveItemBooster(item as ItemBooster);
                    }
                    else
                    {
                        var unit = item as Unit;

                        if (unit.unitType == UnitType.Monster)
                        {
                            RemoveMonster(unit);
                        }
                        else if (unit.unitType == UnitType.Defense)
                        {
                            RemoveDefense(unit);
                        }
                        else
                        {
                            Debug.LogWarning("Somehow a hero was used to combine into an item, something must be wrong!");
                        }
                    }
                }
            }

            Singleton<AnalyticsManager>.singleton.CombineItem(cost, targetItem, targetItem.Level, levelAfterCombine, scrapedItems);
            quests.CombineItems();
            // Analytics receives the old level before the target's level and XP are overwritten,
            // and the save comes last.
            targetItem.Level = levelAfterCombine;
            targetItem.Experience = xpAfterCombine;
            Save ();
        }

        #region Helper Functions

        /// <summary>
        /// Checks the first owned hero that has this skill and allows it only while that skill's
        /// level is below the global maximum.
        /// </summary>
        public bool CanAddSkillScroll(SkillCode skillCode)
        {
            foreach (var hero in heroes)
            {
                var skill = hero.GetSkill(skillCode);
                if (skill != null)
                {
                    return skill.level < Skill.maxHeroSkillLevel;
                }
            }

            // If no owned hero has the skill, it is allowed whenever some unit definition has it,
            // and refused with an error otherwise.
            var unitDef = data.def.GetUnitWithSkill(skillCode);
            if (unitDef == null)
            {
                Debug.LogError("CanAddSkillScroll(" + skillCode + ") data did not find a matching heroDef, did you remove a skill recently?");
                return false;
            }

            return true;
        }
        #endregion

        #region Level and Feature Unlocks

        /// <summary>
        /// Raised once per level gained, with the new level, before the kitchen's storage event.
        /// </summary>
        public delegate void LordLevelChangedEventHandler(int newLordLevel);
        public event LordLevelChangedEventHandler LordLevelChangedEvent;

        public delegate void LordXPChangedEventHandler(int newLordXP);
        public event LordXPChangedEventHandler LordXPChangedEvent;

        public delegate void FeatureUnlockedEventHandler(FeatureUnlockType featureType);
        public event FeatureUnlockedEventHandler FeatureUnlockedEvent;

        /// <summary>
        /// Ignores amounts of zero or less. At max level it clears any pending XP instead of adding
        /// to it.
        /// </summary>
        public void AddPendingLordXP(int amount)
        {
            if (amount <= 0)
            {
                return;
            }

            if (IsMaxLordLevel())
            {
                pendingLordXP = 0;
                return;
            }
            else
            {
                pendingLordXP += amount;
            }
        }

        /// <summary>
        /// Returns without change at max level. Otherwise it adds to the total and checks only the
        /// next level's threshold, so at most one level is gained per call: with thresholds of 100
        /// and 250 and 0 XP at level 1, adding 300 moves to level 2 only.
        /// </summary>
        public void AddLordXP(int xp)
        {
            if (lordLevel >= data.def.formulas.MaxLordLevel())
            {
                return;
            }

            lordXP += xp;

            var nextLevelInfo = data.def.formulas.GetLordLevelDef(lordLevel + 1);
            // A level-up notifies analytics, quests, the guild info save, listeners and the
            // kitchen; the XP event below fires on every call, whether or not a level was gained.
            if (lordXP >= nextLevelInfo.totalFoodConsumed)
            {
                //Level up
                lordLevel++;

				//Hard cap it if we are at the max level
				if (lordLevel>=data.def.formulas.MaxLordLevel())
				{
					// On reaching max level the total is pinned to that level's threshold, so any
					// XP beyond it is dropped.
					lordXP = nextLevelInfo.totalFoodConsumed;
				}

                Singleton<AnalyticsManager>.singleton.LevelUpLord(lordLevel);
                quests.RaisedKeeperLevel(lordLevel);
                GuildMember.SavePlayerInfo();

                if (LordLevelChangedEvent != null)
                {
                    LordLevelChangedEvent(lordLevel);
                }

                // update the max food storage capabilities
                kitchen.FireMaxFoodStorageChangedEvent();
            }

            if (LordXPChangedEvent != null)
            {
                LordXPChangedEvent(lordXP);
            }
        }

        // Called on load so we can unlock any features that should be unlocked based on your keeper level
        public void CheckForPreviousLordLevelFeatureUnlocks()
        {
            // Replays the unlocks of every level from 1 to rewardClaimedForLordLevel; unclaimed
            // levels are left out, and UnlockFeature fires events only for features not already
            // unlocked.
            for (int i = 1; i <= rewardClaimedForLordLevel; i++)
            {
                var levelDef = data.def.formulas.GetLordLevelDef(i);
                
                foreach (var feature in levelDef.featureUnlocks)
                {
                    UnlockFeature(feature.featureUnlockType, feature.extraData);
                }
            }
        }

        /// <summary>
        /// For example, with 3 claimed and lord level 5, the rewards for levels 4 and 5 are
        /// waiting.
        /// </summary>
        public bool HasLordRewards()
        {
            return (rewardClaimedForLordLevel < lordLevel);
        }

        /// <summary>
        /// Definition of the next unclaimed level, or null when nothing is waiting.
        /// </summary>
        public LordLevelDef GetNextLordReward()
        {
            if (!HasLordRewards())
            {
                return null;
            }

            return data.def.formulas.GetLordLevelDef(rewardClaimedForLordLevel + 1);
        }

        /// <summary>
        /// Only valid while HasLordRewards is true, because the next definition is used without a
        /// null check. The claimed level moves on first, then food, TP, skill points and feature
        /// unlocks are granted; reward amounts of zero are skipped by the add methods with a
        /// warning.
        /// </summary>
        public void ClaimNextLordReward()
        {
            LordLevelDef claimedDef = GetNextLordReward();

            rewardClaimedForLordLevel++;

            kitchen.AddFood(claimedDef.rewardFood, true);
            AddTP(claimedDef.rewardTP);
            AddSkillPoints(claimedDef.rewardSP);
            
            foreach (var feature in claimedDef.featureUnlocks)
            {
                UnlockFeature(feature.featureUnlockType, feature.extraData);
            }
        }
        
        /// <summary>
        /// True once the level reaches the highest level the formulas define.
        /// </summary>
        public bool IsMaxLordLevel()
        {
            return (lordLevel >= data.def.formulas.MaxLordLevel());
        }

        /// <summary>
        /// The XP span between the current and next level totals, or int.MaxValue at max level. For
        /// example, totals of 1000 and 1600 give 600.
        /// </summary>
        public int GetXPNeededForLordLevel()
        {
            if (lordLevel >= data.def.formulas.MaxLordLevel()) return int.MaxValue;

            var def = data.def.formulas.GetLordLevelDef(lordLevel);
            var def2 = data.def.formulas.GetLordLevelDef(lordLevel + 1);
            return def2.totalFoodConsumed - def.totalFoodConsumed;
        }

        /// <summary>
        /// Fraction of the current level's span already earned, with addPerc added to the XP before
        /// dividing. For example, totals of 1000 and 1600 with 1300 XP give 0.5. It returns 1 at
        /// max level and is not clamped, so extra XP can push it past 1.
        /// </summary>
        public float GetPercToNextLordLevel(float addPerc = 0)
        {
            if (lordLevel >= data.def.formulas.MaxLordLevel())
            {
                return 1.0f;
            }

            var currentLevelDef = data.def.formulas.GetLordLevelDef(lordLevel);
            var nextLevelDef = data.def.formulas.GetLordLevelDef(lordLevel + 1);
            var w = (float)(lordXP + addPerc - currentLevelDef.totalFoodConsumed) / 
                ((float) nextLevelDef.totalFoodConsumed - (float) currentLevelDef.totalFoodConsumed);
            return w;
        }

        /// <summary>
        /// Shows progress within the level over the level's span, such as "300/600"; at max level
        /// the level's total appears on both sides.
        /// </summary>
        public string GetLordXPStr()
        {
            var currentLevelDef = data.def.formulas.GetLordLevelDef(lordLevel);
            if (lordLevel >= data.def.formulas.MaxLordLevel())
            {
                string currXPAsStr;
                // Values above 1,000,000 use a format whose two scaling commas divide by a million
                // and add M, so 2,500,000 shows as "2.5M" in the invariant culture; smaller values
                // use N0 grouping in the current culture.
                if (currentLevelDef.totalFoodConsumed > 1000000)
                {
                    currXPAsStr = currentLevelDef.totalFoodConsumed.ToString("#,##0,,.##M", CultureInfo.InvariantCulture);
                }
                else
                {
                    currXPAsStr = currentLevelDef.totalFoodConsumed.ToString("N0");
                }

                return currXPAsStr + "/" + currXPAsStr;
            }

            var nextLevelDef = data.def.formulas.GetLordLevelDef(lordLevel + 1);
            string currProgXPAsStr;
            // The same threshold and formats are applied separately to the progress and the span,
            // so the two halves can use different formats.
            if (lordXP - currentLevelDef.totalFoodConsumed > 1000000)
            {
                currProgXPAsStr = (lordXP - currentLevelDef.totalFoodConsumed).ToString("#,##0,,.##M", CultureInfo.InvariantCulture);
            }
            else
            {
                currProgXPAsStr = (lordXP - currentLevelDef.totalFoodConsumed).ToString("N0");
            }

            string nextLevelsXPAsStr;
            if (nextLevelDef.totalFoodConsumed - currentLevelDef.totalFoodConsumed > 1000000)
            {
                nextLevelsXPAsStr = (nextLevelDef.totalFoodConsumed - currentLevelDef.totalFoodConsumed).ToString("#,##0,,.##M", CultureInfo.InvariantCulture);
            }
            else
            {
                nextLevelsXPAsStr = (nextLevelDef.totalFoodConsumed - currentLevelDef.totalFoodConsumed).ToString("N0");
            }

            string str = currProgXPAsStr + "/" + nextLevelsXPAsStr;

            return str;
        }

        /// <summary>
        /// Two lines with localized labels: XP earned in the current level, then the span to the
        /// next level. At max level only the level's total is shown.
        /// </summary>
        public string GetLordXPFullStr()
        {
            var currentLevelDef = data.def.formulas.GetLordLevelDef(lordLevel);
            if (lordLevel >= data.def.formulas.MaxLordLevel())
            {
                string str = Localization.Instance.GetText("LootItem.KeeperXP.Name") + ": " + currentLevelDef.totalFoodConsumed.ToString("N0");
                return str;
            }

            var nextLevelDef = data.def.formulas.GetLordLevelDef(lordLevel + 1);
            string str2 = Localization.Instance.GetText("LootItem.KeeperXP.Name") + ": " + (lordXP - currentLevelDef.totalFoodConsumed).ToString("N0") + "\n";
            str2 = str2 + Localization.Instance.GetText("TutorialDlg.Next") + ": " + (nextLevelDef.totalFoodConsumed - currentLevelDef.totalFoodConsumed).ToString("N0");
            return str2;
        }

        /// <summary>
        /// Gets or creates the record for this type and extraData and marks it unlocked. The event
        /// fires only on the first unlock, so repeated calls are silent.
        /// </summary>
        public void UnlockFeature(FeatureUnlockType featureType, int extraData = 0)
        {
            var feature = GetFeatureUnlock(featureType, extraData);
            bool alreadyUnlocked = feature.unlocked;

            feature.unlocked = true;
            feature.extraData = extraData;

            if (!alreadyUnlocked && FeatureUnlockedEvent != null)
            {
                FeatureUnlockedEvent(feature.featureType);
            }
        }

        /// <summary>
        /// Matches on both type and extraData, so one type with different extraData values gives
        /// separate records. A missing pair is appended locked, which means queries also grow the
        /// saved list.
        /// </summary>
        public FeatureUnlock GetFeatureUnlock(FeatureUnlockType featureType, int extraData = 0)
        {
            foreach (var unlocked in featureUnlocks)
            {
                if (unlocked.featureType == featureType && unlocked.extraData == extraData)
                {
                    return unlocked;
                }
            }

            var newFeature = new FeatureUnlock();
            newFeature.featureType = featureType;
            newFeature.extraData = extraData;

            featureUnlocks.Add(newFeature);
            return newFeature;
        }

        /// <summary>
        /// Crafting and HeroicMissions have fixed texts. Other types show the lord level the
        /// formula gives for them, or fall back to the heroes text when it returns -1.
        /// </summary>
        public string GetFeatureUnlockDescription(FeatureUnlockType featureType, int extraData = 0)
        {
            if (featureType == FeatureUnlockType.Crafting)
            {
                return Localization.Instance.GetText("FeatureUnlock.CompleteCaravanRescue");
            }

            if (featureType == FeatureUnlockType.HeroicMissions)
            {
                return Localization.Instance.GetText("FeatureUnlock.GetMoreHeroes");
            }

            // -1 from the formula means there is no lord level for this feature.
            int unlockLevel = data.def.formulas.GetFeatureUnlockLordLevel(featureType, extraData);
            if (unlockLevel != -1)
            {
                return Localization.Instance.GetFormatedText("FeatureUnlock.UnlockAtKeeperLevel", "KeeperLevel", unlockLevel.ToString());
            }

            return Localization.Instance.GetText("FeatureUnlock.GetMoreHeroes");
        }

        /// <summary>
        /// First record that is unlocked but not yet seen, in list order, or null.
        /// </summary>
        public FeatureUnlock GetUnseenFeatureUnlock()
        {
            foreach (var f in featureUnlocks)
            {
                if (f.seen == false && f.unlocked == true)
                {
                    return f;
                }
            }

            return null;
        }
        #endregion

        #region Game Mode Party

        /// <summary>
        /// Indexes by the enum value; validation guarantees that indices 0 to 10 exist.
        /// </summary>
        public Party GetPartyForMode(GameMode gameMode)
        {
            return gameModeParty[(int) gameMode];
        }

        /// <summary>
        /// Gets or creates the party for this SKU id and validates it on every call, so its members
        /// are checked against the current profile each time.
        /// </summary>
        public Party GetDynamicCampaignParty(string skuID)
        {
            foreach (DynamicCampaignParty party in dynamicCampaignParties)
            {
                if (party.skuID == skuID)
                {
                    party.party.Validate(data, this);
                    return party.party;
                }
            }

            var newParty = new DynamicCampaignParty();
            newParty.skuID = skuID;
            newParty.party = new Party();
            newParty.party.Validate(data, this);
            dynamicCampaignParties.Add(newParty);
            return newParty.party;
        }

        // for this unit, is it part of a party that is in use, can't be sacrificed in that case.
        public ActivityStatusType GetActivityStatus(Unit unit)
        {
            // A hero on a heroic mission reports that first. Any unit defending the tower, matched
            // by code and uid, reports DefendingTower, and everything else reports None.
            if (unit is Hero)
            {
                bool onHeroicMission = heroicMissions.IsHeroOnMission(unit.unitCode);
                if (onHeroicMission)
                {
                    return ActivityStatusType.HeroicMission;
                }
            }

            // Heroes reach this check too when they are not on a mission.
            bool inUseDefense = tower.IsDefendingTower(unit.unitCode, unit.uid);
            if (inUseDefense)
            {
                return ActivityStatusType.DefendingTower;
            }

            return ActivityStatusType.None;
        }

        /// <summary>
        /// Scans the parties from HeroBattle1 through HeroBattle3 by index, skipping excludeParty;
        /// any party slot equal to unitUID counts as a match.
        /// </summary>
        public bool IsInHeroBattleParty(int unitUID, GameMode excludeParty = GameMode.None)
        {
            for (int i = (int) GameMode.HeroBattleParty1; i <= (int) GameMode.HeroBattleParty3; i++)
            {
                if (i == (int) excludeParty) continue;
                Party party = gameModeParty[i];
                foreach (var id in party.dudes)
                {
                    if (id == unitUID) return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Heroes match when their unit code as an int equals uid and are checked before monsters
        /// and defenses, which match on uid; if both could match, the hero is returned.
        /// </summary>
        public Unit GetUnit(int uid)
        {
            foreach (var hero in heroes)
            {
                if (hero.unitCode == (UnitCode) uid)
                {
                    return hero;
                }
            }

            foreach (var monster in monsters)
            {
                if (monster.uid == uid)
                {
                    return monster;
                }
            }

            foreach (var defense in towerDefenses)
            {
                if (defense.uid == uid)
                {
                    return defense;
                }
            }

            return null;
        }
        #endregion

        #region Items and other collectables

        /// <summary>
        /// Carries no data; listeners call GetNewCollectableCount again to refresh their badges.
        /// </summary>
        public delegate void CollectableNewChangedEventHandler();
        public event CollectableNewChangedEventHandler CollectableNewChangedEvent;

        /// <summary>
        /// Lets other code broadcast that the new-item state changed, since events can only be
        /// raised from inside this class.
        /// </summary>
        public void CollectableChanged()
        {
            if (CollectableNewChangedEvent != null)
            {
                CollectableNewChangedEvent();
            }
        }

        /// <summary>
        /// Adds up badge counts for each requested type, so a type listed twice is counted twice.
        /// forHero narrows the gear, scroll and promotion counts to that hero; the other types
        /// ignore it.
        /// </summary>
        public int GetNewCollectableCount(List<CollectableType> types, Hero forHero)
        {
            int count = 0;

            foreach (CollectableType collectable in types)
            {
                switch (collectable)
                {
                    case CollectableType.Hero:
                        foreach (var item in heroes)
                        {
                            if (item.isNew)
                            {
                                count++;
                            }
                        }
                        break;
                    case CollectableType.Monster:
                        foreach (var item in monsters)
                        {
                            if (item.isNew)
                            {
                                count++;
                            }
                        }
                        break;
                    case CollectableType.Defence:
                        foreach (var item in towerDefenses)
                        {
                            if (item.isNew)
                            {
                                count++;
                            }
                        }
                        break;
                    // Without a hero, a new weapon counts when some owned hero of its class has
                    // nothing equipped or a lower-level weapon.
                    case CollectableType.Weapon:
                        foreach (var weapon in weapons)
                        {
                            if (weapon.isNew)
                            {
                                if (forHero == null)
                                {
                                    if (CanWeaponBeUsedByOwnedHeroes(weapon))
                                    {
                                        count++;
                                    }
                                }
                                else
                                {
                                    // With a hero of the matching class, a new weapon counts for
                                    // an empty slot, for a higher level than the one equipped, or
                                    // for rarity Epic or above. For example, a level 10 Epic
                                    // counts even against an equipped level 20 weapon.
                                    if (forHero.WeaponClassType == weapon.weaponDef.weaponClass)
                                    {
                                        if (forHero.equipedWeapon == null)
                                        {
                                            count++;
                                        }
                                        else if (forHero.equipedWeapon.Level < weapon.Level)
                                        {
                                            count++;
                                        }
                                        else if (weapon.Rarity >= Rarity.Epic)
                                        {
                                            count++;
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    case CollectableType.Armor:
                        foreach (var armor in armors)
                        {
                            if (armor.isNew)
                            {
                                if (forHero == null)
                                {
                                    if (CanArmorBeUsedByOwnedHeroes(armor))
                                    {
                                        count++;
                                    }
                                }
                                else
                                {
                                    if (forHero.ArmorClassType == armor.armorDef.armorClass)
                                    {
                                        if (forHero.equipedArmor == null)
                                        {
                                            count++;
                                        }
                                        else if (forHero.equipedArmor.Level < armor.Level)
                                        {
                                            count++;
                                        }
                                        else if (armor.Rarity >= Rarity.Epic)
                                        {
                                            count++;
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    // Scroll stacks add their whole quantity, so a new stack of 3 adds 3. The
                    // general type counts every skill type, while the active and passive types
                    // keep only their own.
                    case CollectableType.SkillScroll:
                    case CollectableType.ActiveSkillScroll:
                    case CollectableType.PassiveSkillScroll:
                        foreach (var scroll in skillScrolls)
                        {
                            if (scroll.isNew)
                            {
                                if (collectable == CollectableType.ActiveSkillScroll && scroll.skillDef.skillType != SkillType.Active)
                                {
                                    continue;
                                }
                                if (collectable == CollectableType.PassiveSkillScroll && scroll.skillDef.skillType != SkillType.Passive)
                                {
                                    continue;
                                }
                                if (forHero == null)
                                {
                                    if (CanScrollBeUsedByOwnedHeroes(scroll))
                                    {
                                        count += scroll.quantity;
                                    }
                                }
                                else
                                {
                                    if (forHero.unitCode == scroll.unitCode)
                                    {
                                        count += scroll.quantity;
                                    }
                                }
                            }
                        }
                        break;
                    // Recipe badges count only once crafting is unlocked, and defence recipes also
                    // need the Tower unlock with extraData 1.
                    case CollectableType.WeaponRecipe:
                        if (GetFeatureUnlock(FeatureUnlockType.Crafting).unlocked)
                        {
                            foreach (var weaponCategory in crafting.weaponCategoryRecipes)
                            {
                                foreach (var item in weaponCategory.recipes)
                                {
                                    if (item.isNew)
                                    {
                                        count++;
                                    }
                                }
                            }
                        }
                        break;
                    case CollectableType.ArmorRecipe:
                        if (GetFeatureUnlock(FeatureUnlockType.Crafting).unlocked)
                        {
                            foreach (var armorCategory in crafting.armorCategoryRecipes)
                            {
                                foreach (var item in armorCategory.recipes)
                                {
                                    if (item.isNew)
                                    {
                                        count++;
                                    }
                                }
                            }
                        }
                        break;
                    case CollectableType.DefenceRecipe:
                        if (GetFeatureUnlock(FeatureUnlockType.Crafting).unlocked && GetFeatureUnlock(FeatureUnlockType.Tower, 1).unlocked)
                        {
                            foreach (var defenceCategory in crafting.defenceCategoryRecipes)
                            {
                                foreach (var item in defenceCategory.recipes)
                                {
                                    if (item.isNew)
                                    {
                                        count++;
                                    }
                                }
                            }
                        }
                        break;
                    case CollectableType.Quest:
                        // The local name hides the quests field, which is why the field is read
                        // through this. Only new quests that can be claimed count.
                        var quests = this.quests.GetStandardQuests();
                        foreach (var item in quests)
                        {
                            if (item.isNew && item.CanClaim())
                            {
                                count++;
                            }
                        }
                        break;
                    // A daily slot counts when it is not level-locked, its unlock time has passed,
                    // and it either holds an award or a new quest.
                    case CollectableType.DailyQuest:
                        {
                            var dailyQuests = this.quests.dailySlots;
                            foreach (var item in dailyQuests)
                            {
                                QuestSlot slot = item;
                                if (!slot.IsLevelLocked() && slot.GetTimeUntilUnlock().Ticks <= 0)
                                {
                                    if (slot.HasAward() || (slot.GetQuest() != null && slot.GetQuest().isNew))
                                    {
                                        count++;
                                    }
                                }
                            }
                        }
                        break;
                    // Adds the mailbox's unread count rather than a single badge.
                    case CollectableType.Mail:
                        count += mailbox.GetUnreadMailCount();
                        break;
                    case CollectableType.FeastReady:
                        foreach (var item in kitchen.feasts)
                        {
                            if (item.isNew)
                            {
                                count++;
                            }
                        }
                        break;
                    case CollectableType.HeroicMission:
                        foreach (var item in heroicMissions.missions)
                        {
                            if (item.isNew)
                            {
                                count++;
                            }
                        }
                        break;
                    // Counts the given hero's promotion readiness, or every owned hero's when no
                    // hero is given.
                    case CollectableType.HeroPromotionReady:
                        if (forHero != null)
                        {
                            if (forHero.CouldPromoteToNextSoulLevel())
                            {
                                count++;
                            }
                        }
                        else
                        {
                            foreach (var item in heroes)
                            {
                                if (item.CouldPromoteToNextSoulLevel())
                                {
                                    count++;
                                }
                            }
                        }
                        break;
                    case CollectableType.TowerCollectionReady:
                        if (tower.HasReward())
                        {
                            count++;
                        }
                        break;
                    // Tickets count only while a WizardsTower event is active and its score is
                    // below 30, adding the full ticket count.
                    case CollectableType.WizardTowerTickets:
                        GameEvent wizTowEvent = this.gameEventManager.GetActiveGameEvent(SKUEventType.WizardsTower);
                        if (wizTowEvent != null && wizTowEvent.score < 30)
                        {
                            count += wizardsTower.wizardTowerTickets;
                        }
                        break;
                    case CollectableType.HeroShopReady:
                        if (shopData.newHeroesForSale.isNew)
                        {
                            count++;
                        }
                        break;
                    case CollectableType.GuildChatMessage:
                        if (GuildChatController.Instance != null && GuildChatController.Instance.HasUnreadMessages())
                        {
                            count++;
                        }
                        break;
                    case CollectableType.PassiveEventSkillScrolls:
                        count += passiveEvents.GetClaimableRewardCount(PassiveEventType.SkillScrolls);
                        break;
                    case CollectableType.PassiveEventTrainingPoints:
                        count += passiveEvents.GetClaimableRewardCount(PassiveEventType.TrainingPoints);
                        break;
                    case CollectableType.PassiveEventSkillPoints:
                        count += passiveEvents.GetClaimableRewardCount(PassiveEventType.SkillPoints);
                        break;
                    case CollectableType.PassiveEventGems:
                        count += passiveEvents.GetClaimableRewardCount(PassiveEventType.Gems);
                        break;
                    case CollectableType.PassiveEventGold:
                        count += passiveEvents.GetClaimableRewardCount(PassiveEventType.Gold);
                        break;
                    // Each daily-deal type counts 1 while its deal is unseen, so GetDailyDeal must
                    // return a deal for the tab.
                    case CollectableType.DailyDealChests:
                        {
                            var dailyDeal = this.shopData.GetDailyDeal(ShopTab.DailyDealChests);
                            if (!dailyDeal.seen)
                            {
                                count++;
                            }
                        }
                        break;
                    case CollectableType.DailyDealSpecialPack:
                        {
                            var dailyDeal = this.shopData.GetDailyDeal(ShopTab.DailyDealSpecialPack);
                            if (!dailyDeal.seen)
                            {
                                count++;
                            }
                        }
                        break;
                    case CollectableType.DailyDealTrainingPack:
                        {
                            var dailyDeal = this.shopData.GetDailyDeal(ShopTab.DailyDealTrainingPack);
                            if (!dailyDeal.seen)
                            {
                                count++;
                            }
                        }
                        break;
                }
            }

            return count;
        }

        /// <summary>
        /// True when any owned hero of the weapon's class has no weapon or a lower-level one;
        /// rarity plays no part here, unlike the per-hero count.
        /// </summary>
        private bool CanWeaponBeUsedByOwnedHeroes(Weapon weapon)
        {
            foreach (var hero in heroes)
            {
                if (hero.WeaponClassType == weapon.weaponDef.weaponClass)
                {
                    if (hero.equipedWeapon == null)
                    {
                        return true;
                    }
                    else if (hero.equipedWeapon.Level < weapon.Level)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Same rule as for weapons, using armor class and the equipped armor's level.
        /// </summary>
        private bool CanArmorBeUsedByOwnedHeroes(Armor armor)
        {
            foreach (var hero in heroes)
            {
                if (hero.ArmorClassType == armor.armorDef.armorClass)
                {
                    if (hero.equipedArmor == null)
                    {
                        return true;
                    }
                    else if (hero.equipedArmor.Level < armor.Level)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// True when the hero the scroll belongs to is owned.
        /// </summary>
        private bool CanScrollBeUsedByOwnedHeroes(SkillScroll scroll)
        {
            foreach (var hero in heroes)
            {
                if (hero.unitCode == scroll.unitCode)
                {
                    return true;
                }
            }

            return false;
        }

        #endregion
        
        #region Hacking Detection
        /// <summary>
        /// HackingDetected maps each value to its own bit of isHacker rather than storing these
        /// numbers; for example, DATA sets 2 and MEMORY sets 8.
        /// </summary>
        public enum HackingType
        {
            DATA = 0,
            LB_HACK = 1,
            MEMORY = 2,
            IAP = 3,
            BINARY = 4,
            LINK = 5,
            GAME = 6,
        }

        /// <summary>
        /// ORs a separate bit into isHacker for each type, so DATA and then MEMORY gives 2 | 8 =
        /// 10, and repeating a type changes nothing. The profile is not saved here.
        /// </summary>
        public void HackingDetected(HackingType type)
        {
            if (type == HackingType.DATA)
            {
                isHacker = isHacker | 2;
            }
            else if (type == HackingType.LB_HACK)
            {
                isHacker = isHacker | 4;
            }
            else if (type == HackingType.MEMORY)
            {
                isHacker = isHacker | 8;
            }
            else if (type == HackingType.IAP)
            {
                isHacker = isHacker | 16;
            }
            else if (type == HackingType.BINARY)
            {
                isHacker = isHacker | 32;
            }
            else if (type == HackingType.LINK)
            {
                isHacker = isHacker | 64;
            }
            else if (type == HackingType.GAME)
            {
                isHacker = isHacker | 256;
            }

            // Any recognised type leaves isHacker nonzero, so every detection writes the whole
            // mask to the account wallet when a LiNKAccount exists and reports the type and mask
            // to analytics. The wallet write's result is only logged.
            if (isHacker != 0)
            {
                TKProfile playerProfile = NKDontDestroySingleton<TKProfileService>.getSingleton().Player;
                if (playerProfile.LiNKAccount != null) //No need to set the report if the player is not server authenticated
                {
                    var walletReq = new Dictionary<string, int> { { "0x0A", isHacker } }; //0x0A is the flag for hacks
                    playerProfile.LiNKAccount.Bank_SetBalances.Call(playerProfile.LiNKAccount.ID, new BankBalancesRequest<Dictionary<string, int>>(walletReq), (error, response) =>
                        {
                            Debug.Log("Wallet set");
                        });
                }

                Singleton<AnalyticsManager>.singleton.HackerDetected(type.ToString(), isHacker);
            }
        }

        #endregion

        /// <summary>
        /// Turns HackerMonitor's reason string into a type: a speed hack becomes GAME and an
        /// injection becomes BINARY. Other reasons, and hack_value, are ignored.
        /// </summary>
        private void OnHakcerMonitorReport(string reason, float hack_value)
        {
            if (reason == HackerMonitor.DetectType.SpeedHack.ToString())
            {
                HackingDetected(HackingType.GAME);
            }
            else if (reason == HackerMonitor.DetectType.Injection.ToString())
            {
                HackingDetected(HackingType.BINARY);
            }
        }

        /// <summary>
        /// Rolls a ruleset on first use when none is stored and keeps it, so later calls return the
        /// same ruleset until RollNextCatacombRuleset runs.
        /// </summary>
        public CatacombRuleset GetCatacombRuleset()
        {
            if (catacombRulesetType == CatacombRulesetType.None)
            {
                catacombRulesetType = data.def.RollRandomRuleset(catacombRulesetType).type;
            }

            return data.def.GetCatacombRuleset(catacombRulesetType);
        }

        /// <summary>
        /// Passes the current type to the roll and stores the result, replacing the ruleset
        /// GetCatacombRuleset returns.
        /// </summary>
        public CatacombRuleset RollNextCatacombRuleset()
        {
            catacombRulesetType = data.def.RollRandomRuleset(catacombRulesetType).type;
            return data.def.GetCatacombRuleset(catacombRulesetType);
        }

        #region Item Booster
        /// <summary>
        /// Creates the booster and appends it without raising an event or saving.
        /// </summary>
        public void AddItemBooster(CombineMenuType combineType, Rarity rarity, int level)
        {
            ItemBooster itemBooster = ItemBooster.Create(combineType, rarity, level);
            itemBoosters.Add(itemBooster);
        }

        /// <summary>
        /// New list of the boosters with this combine type, in stored order; empty when there are
        /// none.
        /// </summary>
        public List<ItemBooster> GetItemBoosters(CombineMenuType type)
        {
            List<ItemBooster> start = new List<ItemBooster>();
           
            foreach(ItemBooster booster in itemBoosters)
            {
                if(booster.combineType  == type)
                {
                    start.Add(booster);
                }
            }
            
            return start;
        }
        #endregion
    }
}
