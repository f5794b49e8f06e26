/*
 * Central scene-level menu manager that other code reaches through the static Instance. Each menu
 * property lazily instantiates its prefab (path looked up by type name in MenuReferencesAsset)
 * under tempLayer and caches it by that name. ShowMenu pushes a menu onto menuStack and reparents
 * it to dialogLayer or menuLayer; CloseMenu pops it, destroys the instance once no entry of its
 * type remains, and reactivates the new top. Full menus are drawn by menuCam into a RenderTexture
 * shown on menuRawImage, which is blurred and greyed while a dialog is on top. After every push or
 * pop, CheckMenuState syncs the top bar, and Escape or bgButton run the back action.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Renromex.FairyForest;

public class Menus : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy. Instance returns null before Awake runs or after this
    /// object is destroyed.
    /// </summary>
    private static Menus _instance;

    public MainMenuMob mainMenu;

    public TopBar topBar;

    public EventPanelNew eventPanel;

    public ChestContentsPopup chestContentsPopup;

    public MessagePopup messagePopup;

    public GameObject tempLayer;
    public GameObject townLayer;
    public GameObject townUpperLayer;
    public GameObject townImage;

    public Camera menuCam;
    public GameObject menuLayer;
    public GameObject menuCanvas;
    public Blur menuBlurEffect;
    /// <summary>
    /// Created once in Awake, sized to the screen at that moment.
    /// </summary>
    private RenderTexture menuRenderTexture;
    public RawImage menuRawImage;
    public GameObject dialogLayer;
    public Button bgButton;
    /// <summary>
    /// Read one frame later by HideMenuLayerProper. ShowMenuLayer resets it to false, which cancels
    /// a pending hide.
    /// </summary>
    private bool hideMenuLayer;

    /// <summary>
    /// Keyed by type name. A null value marks an entry that RecycleMenu destroyed, and the next
    /// request reloads it.
    /// </summary>
    private Dictionary<string,Menu> _cachedMenu = new Dictionary<string, Menu>();
    /// <summary>
    /// The last element is the visible top. Dialogs and full menus share this one stack.
    /// </summary>
    private List<Menu> menuStack = new List<Menu>(); // Each menu appends to the end of this list when spawned and removes itself when closed by the user.

    public static Menus Instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// Awake must run before any menu is requested. Menu-layer rendering goes to the texture that
    /// menuRawImage displays, and the background button shares the Escape back path.
    /// </summary>
    private void Awake () {
        _instance = this;
        menuRenderTexture = new RenderTexture(Screen.width, Screen.height, 24);
        menuRenderTexture.name = "MenuRenderTexture";
        menuCam.targetTexture = menuRenderTexture;
        menuRawImage.texture = menuRenderTexture;
        bgButton.onClick.AddListener(PerformBackAction);
    }

    /// <summary>
    /// Releases the texture's GPU memory before destroying the object.
    /// </summary>
    void OnDestroy()
    {
        _instance = null;
        if (menuRenderTexture != null) {
            menuRenderTexture.Release();
            Destroy(menuRenderTexture);
        }
    }

    #region Loading menu prefabs from cache
    /// <summary>
    /// Resolves the prefab path from the type name and instantiates only when there is no entry or
    /// the entry is null. Unity's == null is also true for destroyed objects. Example: the first
    /// barracksMenu access finds no "BarracksMenuMob" key, loads and instantiates the prefab, and
    /// caches it. If loading fails on a first request, no key is added and the lookup on the return
    /// line throws KeyNotFoundException; after a recycle, it returns null instead.
    /// </summary>
    private T LoadFromCache<T>() where T:Menu {
        string menuName = typeof(T).Name;
        string location = MenuReferencesAsset.Instance.GetMenuString(menuName);
        if (!_cachedMenu.ContainsKey (menuName) || _cachedMenu[menuName] == null) {
            T menu = Resources.Load<T>(location);
            if (menu != null) {
                T menuInstance = Instantiate(menu);
                // The name-based checks IsMenuInStack and IsMenuOnTop, and CloseMenu, depend on
                // the GameObject name equalling the type name.
                menuInstance.name = menuName;
                // The menu waits here until ShowMenu reparents it. Passing false keeps its local
                // RectTransform layout.
                menuInstance.transform.SetParent(tempLayer.transform, false);
                _cachedMenu[menuName] = menuInstance;
            } else {
                Debug.LogError("cannot find menu " + menuName);
            }
        }
        return _cachedMenu [menuName] as T;
    }

    /// <summary>
    /// Called by CloseMenu only when no stack entry of that type is left. The next property access
    /// then builds a fresh instance.
    /// </summary>
    void RecycleMenu(string name)
    {
        if (_cachedMenu.ContainsKey(name)) {
            Menu menu = _cachedMenu[name];
            Destroy(menu.gameObject);
            _cachedMenu[name] = null;
        }
    }

    /// <summary>
    /// This and every property below return the same cached instance until it is closed and
    /// recycled. Callers can therefore fetch and configure a menu before calling Show, but a
    /// reference kept after closing points to a destroyed object.
    /// </summary>
    public BarracksMenuMob barracksMenu
    {
        get
        {
            return LoadFromCache <BarracksMenuMob> ();
        }
    }

    public FeastHallMenu feastHallMenu {
        get {
            return LoadFromCache<FeastHallMenu>();
        }
    }

    public HeroicMissionsMenu heroicMissionsMenu {
        get {
            return LoadFromCache<HeroicMissionsMenu>();
        }
    }

    public HeroicMissionInfoDialog heroicMissionsInfoDialog {
        get {
            return LoadFromCache<HeroicMissionInfoDialog>();
        }
    }

    public CraftingMenu craftingMenu
    {
        get
        {
            return LoadFromCache<CraftingMenu>();
        }
    }

    public CraftListMenuNew craftListMenuNew
    {
        get
        {
            return LoadFromCache<CraftListMenuNew>();
        }
    }

    public RecipeDialog recipeDialog
    {
        get
        {
            return LoadFromCache<RecipeDialog>();
        }
    }

    public LearningRecipeDialog learningRecipeDialog
    {
        get
        {
            return LoadFromCache<LearningRecipeDialog>();
        }
    }

    public CraftingPanel craftingDialog
    {
        get
        {
            return LoadFromCache<CraftingPanel>();
        }
    }
    public CraftedItemMenu craftedItemMenu
    {
        get
        {
            return LoadFromCache<CraftedItemMenu>();
        }
    }

    public CombineMenu combineMenu
    {
        get
        {
            return LoadFromCache<CombineMenu>();
        }
    }

    public Quests2Menu questsMenu
    {
        get
        {
            return LoadFromCache<Quests2Menu>();
        }
    }

    public SelectPotionMenu selectPotionMenu
    {
        get
        {
            return LoadFromCache<SelectPotionMenu>();
        }
    }

    public QuestsListDialog questsListDialog
    {
        get
        {
            return LoadFromCache<QuestsListDialog>();
        }
    }

    public MailDialog mailDialog
    {
        get
        {
            return LoadFromCache<MailDialog>();
        }
    }

    public TowerMenuNew towerMenu
    {
        get
        {
            return LoadFromCache<TowerMenuNew>();
        }
    }

    public TowerInfoDialog towerInfoDialog
    {
        get
        {
            return LoadFromCache<TowerInfoDialog>();
        }
    }

    public PvpMenu pvpMenu
    {
        get
        {
            return LoadFromCache<PvpMenu>();
        }
    }
    public TowerAttackMenu towerAttackMenu
    {
        get
        {
            return LoadFromCache<TowerAttackMenu>();
        }
    }
    public TopAttackersDialog topAttackersDialog
    {
        get
        {
            return LoadFromCache<TopAttackersDialog>();
        }
    }
    public WeeklyPrizesDialog weeklyPrizesDialog
    {
        get
        {
            return LoadFromCache<WeeklyPrizesDialog>();
        }
    }
    public BattleHistoryDialog battleHistoryDialog
    {
        get
        {
            return LoadFromCache<BattleHistoryDialog>();
        }
    }
    
    public HeroBattleMenu heroBattleMenu
    {
        get { 
            return LoadFromCache<HeroBattleMenu>();
        }
    }

    public FindMatchMenu findMatchMenu
    {
        get
        {
            return LoadFromCache<FindMatchMenu>();
        }
    }

    public GuildShopMenu guildShopMenu
    {
        get
        {
            return LoadFromCache<GuildShopMenu>();
        }
    }

    public WizardsTowerMenu wizardsTowerMenu
    {
        get
        {
            return LoadFromCache<WizardsTowerMenu>();
        }
    }

    public CatacombsMenu catacombsMenu
    {
        get
        {
            return LoadFromCache<CatacombsMenu>();
        }
    }

    public BossPortalMenu bossPortalMenu
    {
        get
        {
            return LoadFromCache<BossPortalMenu>();
        }
    }

    public CampaignPanel campaignMenu
    {
        get
        {
            return LoadFromCache<CampaignPanel>();
        }
    }

    public MapPanel mapMenu
    {
        get
        {
            return LoadFromCache<MapPanel>();
        }
    }

    public PartyMenu partyMenu
    {
        get
        {
            return LoadFromCache<PartyMenu>();
        }
    }

    public CharacterMenuMob characterMenu
    {
        get
        {
            return LoadFromCache<CharacterMenuMob>();
        }
    }
    public PlayModePanel playModeMenu
    {
        get
        {
            return LoadFromCache<PlayModePanel>();
        }
    }
    public EquipmentPickDialog equipmentPickDialog
    {
        get
        {
            return LoadFromCache<EquipmentPickDialog>();
        }
    }
    public EquipmentInfoDialog equipmentInfoDialog
    {
        get
        {
            return LoadFromCache<EquipmentInfoDialog>();
        }
    }
    public CharacterStatsDialog characterStatsDialog
    {
        get
        {
            return LoadFromCache<CharacterStatsDialog>();
        }
    }
    public SkillPickDialog skillPickDialog
    {
        get
        {
            return LoadFromCache<SkillPickDialog>();
        }
    }
    public SkillInfoDialog skillInfoDialog
    {
        get
        {
            return LoadFromCache<SkillInfoDialog>();
        }
    }
    public SoulSkillInfoDialog soulSkillInfoDialog
    {
        get
        {
            return LoadFromCache<SoulSkillInfoDialog>();
        }
    }
    public MonsterInfoPanel monsterInfoDialog
    {
        get
        {
            return LoadFromCache<MonsterInfoPanel>();
        }
    }
    public ChooseUnitDialog chooseUnitDialog
    {
        get
        {
            return LoadFromCache<ChooseUnitDialog>();
        }
    }
    public LordLevelUpDialog lordLevelUpDialog
    {
        get
        {
            return LoadFromCache<LordLevelUpDialog>();
        }
    }
    public OptionsMenu optionsDialog
    {
        get
        {
            return LoadFromCache<OptionsMenu>();
        }
    }
    public ShopMenu shopMenu
    {
        get
        {
            return LoadFromCache<ShopMenu>();
        }
    }
    public ShopItemMenu shopItemMenu
    {
        get
        {
            return LoadFromCache<ShopItemMenu>();
        }
    }
    public RewardItemsDialog rewardItemsDialog
    {
        get
        {
            return LoadFromCache<RewardItemsDialog>();
        }
    }

    public ChestOpenDialog chestOpenDialog
    {
        get
        {
            return LoadFromCache<ChestOpenDialog>();
        }
    }

    public HeroPortalDialog heroPortalDialog
    {
        get
        {
            return LoadFromCache<HeroPortalDialog>();
        }
    }

    public BuyConfirmDialog buyConfirmDialog
    {
        get
        {
            return LoadFromCache<BuyConfirmDialog>();
        }
    }

    public ConfirmDialog confirmDialog
    {
        get
        {
            return LoadFromCache<ConfirmDialog>();
        }
    }
    public MultiOptionDialog multiOptionDialog
    {
        get
        {
            return LoadFromCache<MultiOptionDialog>();
        }
    }

    public FeatureUnlockedDialog featureUnlockedDialog
    {
        get
        {
            return LoadFromCache<FeatureUnlockedDialog>();
        }
    }

    public StarterPackPromoDialog starterPackPromoDialog
    {
        get
        {
            return LoadFromCache<StarterPackPromoDialog>();
        }
    }

    public QuestRewardDialog questRewardDialog
    {
        get
        {
            return LoadFromCache<QuestRewardDialog>();
        }
    }

    public LoginPromptDialog loginPromptDialog
    {
        get
        {
            return LoadFromCache<LoginPromptDialog>();
        }
    }

    public HeroPickConfirmDialog heroPickConfirmDialog {
        get {
            return LoadFromCache<HeroPickConfirmDialog>();
        }
    }

    public NewHeroUnlockedDialog newHeroUnlockedDialog {
        get {
            return LoadFromCache<NewHeroUnlockedDialog>();
        }
    }

    public ConfirmImageDialog confirmImageDialog
    {
        get
        {
            return LoadFromCache<ConfirmImageDialog>();
        }
    }

    public PvPTierUpDialog pvpTierUpDialog
    {
        get
        {
            return LoadFromCache<PvPTierUpDialog>();
        }
    }

    public GameTipsDialog gameTipsDialog
    {
        get
        {
            return LoadFromCache<GameTipsDialog>();
        }
    }

    public ComponentPurchaseDialog componentPurchaseDialog
    {
        get
        {
            return LoadFromCache<ComponentPurchaseDialog>();
        }
    }

    public FeastHallInfoDialog feastHallInfoDialog
    {
        get
        {
            return LoadFromCache<FeastHallInfoDialog>();
        }
    }

    public NewsEventDialog newsEventDialog
    {
        get
        {
            return LoadFromCache<NewsEventDialog>();
        }
    }

    public DailyRewardsDialog dailyRewardsDialog
    {
        get
        {
            return LoadFromCache<DailyRewardsDialog>();
        }
    }

    public BuyConfirmIAPDialog buyConfirmIAPDialog
    {
        get {
            return LoadFromCache<BuyConfirmIAPDialog>();
        }
    }

    public PassiveEventsMenu passiveEventsMenu
    {
        get {
            return LoadFromCache<PassiveEventsMenu>();
        }
    }
    public GuildPrestigeDialog guildPrestigeDialog
    {
        get {
            return LoadFromCache<GuildPrestigeDialog>();
        }
    }

    // Guild menus
    public GuildLoadingScreen guildLoadingScreen
    {
        get {
            return LoadFromCache<GuildLoadingScreen>();
        }
    }
    public MyGuildMenu myGuildMenu {
        get {
            return LoadFromCache<MyGuildMenu>();
        }
    }
    public GuildOptionsPanel guildOptionsDialog {
        get {
            return LoadFromCache<GuildOptionsPanel>();
        }
    }
    public GuildsMenu guildsMenu {
        get {
            return LoadFromCache<GuildsMenu>();
        }
    }
    public OtherGuildMenu otherGuildMenu {
        get {
            return LoadFromCache<OtherGuildMenu>();
        }
    }
    public CreateGuildDialog createGuildDialog {
        get {
            return LoadFromCache<CreateGuildDialog>();
        }
    }
    public GuildTnCsDialog guildTnCsDialog {
        get {
            return LoadFromCache<GuildTnCsDialog>();
        }
    }
    public WelcomeTKInfoDialog welcomeTKInfoDialog
    {
        get
        {
            return LoadFromCache<WelcomeTKInfoDialog>();
        }
    }

    public LanguagePickDialog languagePickDialog {
        get {
            return LoadFromCache<LanguagePickDialog>();
        }
    }

    public WizardsChosenConfirmDialog wizardsChosenConfirmDialog {
        get {
            return LoadFromCache<WizardsChosenConfirmDialog>();
        }
    }


    // Skin menus
    public CharacterSkinsDialog characterSkinsDialog {
        get {
            return LoadFromCache<CharacterSkinsDialog>();
        }
    }

    // Potion menus
    public PotionOptionsDialog potionOptionsDialog {
        get {
            return LoadFromCache<PotionOptionsDialog>();
        }
    }

    public PotionShopMenu potionShopMenu {
        get {
            return LoadFromCache<PotionShopMenu>();
        }
    }

    public ShopNewHeroPurchaseDialog shopNewHeroPurchaseDialog {
        get {
            return LoadFromCache<ShopNewHeroPurchaseDialog>();
        }
    }
    public BossPortalInfoDialog bossPortalInfoDialog {
        get {
            return LoadFromCache<BossPortalInfoDialog>();
        }
    }
    #endregion

    #region menu navigation

    /// <summary>
    /// Returns null when the stack is empty, which means the main menu or town is showing.
    /// </summary>
    private Menu GetCurrentMenu()
    {
        if (menuStack.Count < 1)
            return null;
        return menuStack[menuStack.Count - 1];
    }
    public void SetCurrentMenuInteractable(bool value)
    {
        if (menuStack.Count < 1)
            return;
        menuStack[menuStack.Count - 1].SetInteractable(value);
    }
    /// <summary>
    /// Compares GameObject names, so it matches the type names that LoadFromCache assigns.
    /// </summary>
    public bool IsMenuInStack(string menuName)
    {
        foreach (Menu menu in menuStack)
        {
            if (menu.name == menuName)
            {
                return true;
            }
        }
        return false;
    }

    public bool IsMenuOnTop(string menuName)
    {
        if (menuStack.Count < 1)
            return false;
        return menuStack[menuStack.Count - 1].name == menuName;
    }

    public bool IsShowingMainMenu()
    {
        return GetCurrentMenu() == null;
    }

    /// <summary>
    /// Scans from the top for the nearest non-dialog. Example: with a stack of [ShopMenu,
    /// BuyConfirmDialog], the dialog is skipped and ShopMenu is returned. It returns null if the
    /// stack holds only dialogs.
    /// </summary>
    private Menu GetDialogParentMenu() {
        for (int i = menuStack.Count - 1; i >= 0; i--) {
            if (!menuStack[i].isDialog) {
                return menuStack[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Back is ignored during a tutorial or while the top menu's CanvasGroup is not interactable.
    /// With an empty stack, the main menu handles back unless the town is showing; in that case a
    /// native quit confirmation opens on device but does nothing in the editor.
    /// </summary>
    private void PerformBackAction() {
        Menu menu = GetCurrentMenu ();
        if (menu != null) {
            if (BNewTutorialManager.Instance.processingTutorial || !menu.IsInteractable())
                return;
            menu.BackClicked();
        }
        else {
            if (!mainMenu.showingTown) {
                mainMenu.BackClicked();
            } else {
                if (Application.isEditor) return;
                MobileNativeDialog dialog = new MobileNativeDialog(Localization.Instance.GetText("Game.ConfirmQuit.Title", null), Localization.Instance.GetText("Game.ConfirmQuit.Message", null));
                dialog.OnComplete += OnDialogClose;
            }
        }
    }

    /// <summary>
    /// Only YES quits. Any other result leaves the game running.
    /// </summary>
    private void OnDialogClose(MNDialogResult result) {
        switch(result) {
            case MNDialogResult.YES:
                Application.Quit();
                break;
            case MNDialogResult.NO:
                // do nothing
                break;
        }
    }

    /// <summary>
    /// Runs the same back path as bgButton. On Android, Unity reports the system back button as
    /// Escape.
    /// </summary>
    private void Update() {
        // ESC key for quit, listed in https://docs.unity3d.com/ScriptReference/KeyCode.html
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            PerformBackAction();
        }
    }

    /// <summary>
    /// Allowed only after game start has been processed, with no pending lord XP, and with no menu
    /// open.
    /// </summary>
    public bool CanShowTutorial(){
        if (!GameController.Instance.startProcessed)return false;
        if (Secure.PlayerProfile.Instance.pendingLordXP > 0)return false;
        return IsShowingMainMenu();
    }

    /// <summary>
    /// The previous top is hidden before the push. A dialog over a dialog deactivates the lower
    /// dialog. A dialog over a full menu leaves that menu active, seen through the blurred render.
    /// A full menu deactivates the current top and its parentMenu, which hides both a dialog and
    /// the menu beneath it.
    /// </summary>
    public void ShowMenu(Menu menu) {
        Menu currMenu = GetCurrentMenu();
        if (menu.isDialog) {
            if (currMenu != null && currMenu.isDialog) {
                currMenu.gameObject.SetActive(false); // parent menu won't be hidden completely to allow multiple dialogs on prompt
            }
        } else {
            // if non dialog, previous menu gets hidden
            if (currMenu != null) {
                if (currMenu.parentMenu != null) {
                    currMenu.parentMenu.gameObject.SetActive(false);
                }
                currMenu.gameObject.SetActive(false);
            }
        }

        // The push happens before GetDialogParentMenu runs. That search skips the new dialog
        // because its isDialog is true.
        menuStack.Add(menu); // Add current popup to stack.
        if (menu.isDialog) {
            menu.transform.SetParent(dialogLayer.transform, false);
        } else {
            menu.transform.SetParent(menuLayer.transform, false);
        }
        menu.gameObject.SetActive(true);
        // HideTown also activates menuLayer, which is needed for menus reparented there.
        HideTown();
        if (menu.isDialog) {
            // The render is blurred and greyed at once, and the camera and canvas turn off next
            // frame. The raw image keeps showing the last frame rendered into the texture behind
            // the dialog.
            HideMenuLayer();
            menu.parentMenu = GetDialogParentMenu();
        } else {
            ShowMenuLayer();
        }
        CheckMenuState();
    }

    /// <summary>
    /// The check is by type name, so a menu not on the stack only logs a warning. The stack is left
    /// unchanged.
    /// </summary>
    public void CloseMenu(Menu menu) {
        if (!IsMenuInStack(menu.GetType().Name)) {
            Debug.LogWarning("Closed Menu is not in menu stack: " + menu.GetType().Name);
            return;
        }
        // Removal is by reference, so the top bar and layers below reflect the new top.
        Remove(menu);
        menu.gameObject.SetActive(false);
        // Destroys the cached instance only when no stack entry of the same type name remains.
        if (!IsMenuInStack(menu.GetType().Name)) {
            RecycleMenu(menu.GetType().Name);
        }

        // Reactivates the new top and its parentMenu, which ShowMenu may have hidden. For example,
        // closing BuyConfirmDialog over ShopMenu leaves ShopMenu on top: being a full menu, the
        // layer is shown again, then ShopMenu.ReturnShow receives the closed dialog.
        Menu currMenu = GetCurrentMenu();
        if (currMenu != null) {
            currMenu.gameObject.SetActive(true);
            if (currMenu.parentMenu != null) {
                currMenu.parentMenu.gameObject.SetActive(true);
            }
            if (currMenu.isDialog) {
                HideMenuLayer();
            } else {
                ShowMenuLayer();
            }
            currMenu.ReturnShow(menu);
        } else {
            // With an empty stack, the layer is reset before ShowTown deactivates menuLayer and
            // calls mainMenu.ReturnShow.
            ShowMenuLayer();
            ShowTown();
        }
        CheckMenuState();
    }

    private void HideTown() {
        townLayer.SetActive(false);
        townUpperLayer.SetActive(false);
        menuLayer.SetActive(true);
    }

    /// <summary>
    /// Reverses HideTown and lets the main menu refresh itself.
    /// </summary>
    private void ShowTown() {
        townLayer.SetActive(true);
        townUpperLayer.SetActive(true);
        menuLayer.SetActive(false);
        mainMenu.ReturnShow();
    }

    private void HideMenuLayer() {
        hideMenuLayer = true;
        menuBlurEffect.enabled = true;
        menuRawImage.color = Color.grey;
        StartCoroutine(HideMenuLayerProper()); // Disabling the camera and canvas can only be done at the start of a frame otherwise some UI elements will disappear.
    }

    /// <summary>
    /// ShowMenuLayer turns the camera and canvas on immediately. A hide followed by a show in the
    /// same frame therefore ends visible, because the flag is cleared before this check.
    /// </summary>
    private IEnumerator HideMenuLayerProper() {
        yield return null; // wait for start of next frame
        if (hideMenuLayer) { // if menulayer is disabled before this executes, we won't disable the camera and canvas
            menuCam.gameObject.SetActive(false);
            menuCanvas.SetActive(false);
        }
    }

    private void ShowMenuLayer() {
        hideMenuLayer = false;
        menuBlurEffect.enabled = false;
        menuRawImage.color = Color.white;
        menuCam.gameObject.SetActive(true);
        menuCanvas.SetActive(true);
    }

    /// <summary>
    /// Searches from the top, so if the same menu appears twice, its most recent entry is removed.
    /// </summary>
    private void Remove(Menu menu) {
        for (int i = menuStack.Count - 1; i >= 0; i--) {
            if (menu == menuStack[i]) {
                menuStack.RemoveAt(i);
                return;
            }
        }

        Debug.LogError("Error Menu wasn't in list to remove!");
    }

    /// <summary>
    /// With an empty stack, the town image is off and the top bar is restored to fully usable, with
    /// default currencies. Otherwise, the town image shows unless hideBG is set, and the top bar is
    /// interactable unless disablesTopBar is set. Only non-dialog menus change visibility, so a
    /// dialog keeps whatever visibility was set before it, and hidesTopBar also forces the bar
    /// non-interactable. Currencies change only when setsDisplayCurrencies is true; otherwise the
    /// previous set stays.
    /// </summary>
    private void CheckMenuState() {
        Menu currMenu = GetCurrentMenu();
        if (currMenu == null) {
            townImage.gameObject.SetActive(false);
            topBar.SetInteractable(true);
            topBar.SetVisibility(true);
            topBar.SetDefaultDisplayCurrencies();
        } else {
            townImage.gameObject.SetActive(!currMenu.hideBG);
            topBar.SetInteractable(!currMenu.disablesTopBar);
            if (!currMenu.isDialog) {
                topBar.SetVisibility(!currMenu.hidesTopBar);
                if (currMenu.hidesTopBar) {
                    topBar.SetInteractable(false);
                }
            }
            if (currMenu.setsDisplayCurrencies) {
                topBar.SetDisplayCurrencies(currMenu.displayCurrencies);
            }
        }
    }
    #endregion
}
