/*
 * A ScriptableObject singleton that holds one serialized reference for each menu and dialog
 * prefab, grouped into service, general, guild, skin and potion menus. Instance loads the asset
 * named by SettingsAssetName from a Resources folder on first access and caches it in a static
 * field. If no such asset exists, it creates an empty in-memory instance instead, so callers get
 * an object rather than null. Its fields match the properties that Menus exposes, but Menus
 * resolves prefabs by type name through MenuReferencesAsset, not through these fields.
 */
using UnityEngine;
using Renromex;

public class MenuReferences : ScriptableObject
{

    #region SINGLETON PATTERN

    /// <summary>
    /// Shared for the whole session once set. Later accesses skip the load entirely.
    /// </summary>
    private static MenuReferences instance = null;

    public static MenuReferences Instance
    {
        get
        {
            // Lazy load: nothing is read until Instance is first used.
            if (instance == null)
            {
                // Resources.Load returns null when no asset of that name is found, and the "as"
                // cast also gives null if the asset is of another type. Both cases fall through to
                // the fallback below.
                instance = Resources.Load(SettingsAssetName) as MenuReferences;
                if (instance == null)
                {
                    // The fallback has every menu field unset and is not saved as an asset.
                    // Because it is cached in instance, the load is not retried later in the
                    // session.
                    instance = CreateInstance<MenuReferences>();
                }
            }
            return instance;
        }
    }

    #endregion

    // service menus
    public BarracksMenuMob barracksMenu;
    /// <summary>
    /// Each field is assigned in the inspector on the asset. A field left empty stays null, and
    /// every field is null when Instance used the CreateInstance fallback.
    /// </summary>
    public FeastHallMenu feastHallMenu;
    public HeroicMissionsMenu heroicMissionsMenu;
    public HeroicMissionInfoDialog heroicMissionsInfoDialog;
    public CraftingMenu craftingMenu;
    public CraftListMenuNew craftListMenuNew;
    public RecipeDialog recipeDialog;
    public LearningRecipeDialog learningRecipeDialog;
    public CraftingPanel craftingDialog;
    public CraftedItemMenu craftedItemMenu;
    public CombineMenu combineMenu;
    public Quests2Menu questsMenu;
    public QuestsListDialog questsListDialog;
    public MailDialog mailDialog;
    public TowerMenuNew towerMenu;
    public TowerInfoDialog towerInfoDialog;
    public PvpMenu pvpMenu;
    public TowerAttackMenu towerAttackMenu;
    public TopAttackersDialog topAttackersDialog;
    public WeeklyPrizesDialog weeklyPrizesDialog;
    public BattleHistoryDialog battleHistoryDialog;
    public HeroBattleMenu heroBattleMenu;
    public FindMatchMenu findMatchMenu;
    public GuildShopMenu guildShopMenu;
    public WizardsTowerMenu wizardsTowerMenu;
    public CatacombsMenu catacombsMenu;
    public BossPortalMenu bossPortalMenu;
    public BossPortalInfoDialog bossPortalInfoDialog;
    public CampaignPanel campaignMenu;
    public MapPanel mapMenu;
    public PartyMenu partyMenu;
    public SelectPotionMenu selectPotionMenu;
    public CharacterMenuMob characterMenu;
    public PlayModePanel playModeMenu;
    public EquipmentPickDialog equipmentPickDialog;
    public EquipmentInfoDialog equipmentInfoDialog;
    public CharacterStatsDialog characterStatsDialog;
    public SkillPickDialog skillPickDialog;
    public SkillInfoDialog skillInfoDialog;
    public SoulSkillInfoDialog soulSkillInfoDialog;
    public MonsterInfoPanel monsterInfoDialog;
    public ChooseUnitDialog chooseUnitDialog;
    public LordLevelUpDialog lordLevelUpDialog;

    // general menus
    public OptionsMenu optionsDialog;
    public ShopMenu shopMenu;
    public ShopItemMenu shopItemMenu;
    public RewardItemsDialog rewardItemsDialog;
    public ChestOpenDialog chestOpenDialog;
    public HeroPortalDialog heroPortalDialog;
    public BuyConfirmDialog buyConfirmDialog;
    public ConfirmDialog confirmDialog;
    public MultiOptionDialog multiOptionDialog;
    public FeatureUnlockedDialog featureUnlockedDialog;
    public StarterPackPromoDialog starterPackPromoDialog;
    public QuestRewardDialog questRewardDialog;
    public LoginPromptDialog loginPromptDialog;
    public HeroPickConfirmDialog heroPickConfirmDialog;
    public NewHeroUnlockedDialog newHeroUnlockedDialog;
    public ConfirmImageDialog confirmImageDialog;
    public PvPTierUpDialog pvpTierUpDialog;
    public GameTipsDialog gameTipsDialog;
    public ComponentPurchaseDialog componentPurchaseDialog;
    public NewsEventDialog newsEventDialog;
    public DailyRewardsDialog dailyRewardsDialog;
    public BuyConfirmIAPDialog buyConfirmIAPDialog;
    public PassiveEventsMenu passiveEventsMenu;

    // guild menus
    public GuildLoadingScreen guildLoadingScreen;
    public MyGuildMenu myGuildMenu;
    public GuildOptionsPanel guildOptionsDialog;
    public GuildsMenu guildsMenu;
    public OtherGuildMenu otherGuildMenu;
    public CreateGuildDialog createGuildDialog;
    public GuildTnCsDialog guildTnCsDialog;
    public WelcomeTKInfoDialog welcomeTKInfoDialog;
    public FeastHallInfoDialog feastHallInfoDialog;
    public GuildPrestigeDialog guildPrestigeDialog;
    public LanguagePickDialog languagePickDialog;
    public WizardsChosenConfirmDialog wizardsChosenConfirmDialog;
    public CharacterSkinsDialog characterSkinsDialog;
    // potion store
    public PotionOptionsDialog potionOptionsDialog;
    public PotionShopMenu potionShopMenu;
    public ShopNewHeroPurchaseDialog shopNewHeroPurchaseDialog;

    #region for packaging menu references
    /// <summary>
    /// Resources.Load takes a path relative to a Resources folder with no file extension. The asset
    /// must therefore be named exactly this and sit directly in a Resources folder.
    /// </summary>
    private const string SettingsAssetName = "MenuReferences";
    private const string SettingsPath = "Resources";
    private const string SettingsAssetExtension = ".asset";

    public static void FetchString()
    {
    }

    private static void FetchMenu(Object menu)
    {
    }

    public static void Validate()
    {
    }
    #endregion
}
