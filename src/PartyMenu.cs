/*
 * Runs the party-selection screen shown before a battle. Open takes the game mode, adventure ID
 * and difficulty, picks the party for that mode (or a dynamic campaign's own party), validates it
 * and fills the party and inventory panels. Drag and drop moves units between inventory panes and
 * party slots through one shared floating drag pane, which Update keeps under the cursor; each
 * accepted change saves the party and recomputes the food cost. Both Play and the catacomb map
 * button go through ValidatePlay, which can open a dialog and stop. When it passes, play leads to
 * EnterBattle or a PvP join, and the map leads to an instant catacombs win. currentFoodCost from
 * UpdateFood is shared by validation, the cost display and the food taken on entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Renromex.Framework.Utils;
using TMPro;
using UnityEngine.EventSystems;
using Renromex.LiNK;

public class PartyMenu : Menu
{
	public UnitPaneVis dragPanePrefab;
	/// <summary>
	/// Single floating copy of the dragged unit, created once in Awake and reused for every drag;
	/// visible only while isDragging is true.
	/// </summary>
	private UnitPaneVis dragPane;
	
	public PartyHeroPanel inventoryPanel;
	public PartyPanel partyPanel;
	public Button playBtn;
	public TextMeshProUGUI playBtnTxt;
	public Button backBtn;
	public GameObject foodObj;
	public TextMeshProUGUI foodTxt;
	public Animator foodAnim;
	public TextMeshProUGUI lblTitle;
	public TextMeshProUGUI lblFormation;
	public Button catacombsMapBtn;
	public TextMeshProUGUI catacombMapCountTxt;
	public TextMeshProUGUI catacombMapFoodCostTxt;
	public EquippedPotionsPanel equippedPotionsPanel;
	
	[NonSerialized]
	Party party;
	int advID;
	Difficulty diff;
	bool isDragging;
	/// <summary>
	/// Set only by CatacombsMapBtnClicked so that ValidatePlay also checks the map count; Open,
	/// PlayClicked and AutoCompleteCombat clear it.
	/// </summary>
	bool useCatacombMap = false;
	/// <summary>
	/// Starts at int.MaxValue, so the first UpdateFood always sees a changed value; it is
	/// recomputed on Open, on food changes and after every party edit.
	/// </summary>
	int currentFoodCost = int.MaxValue;
	public GameMode gameMode;
	
	void Awake()
	{
		lblTitle.text = Localization.Instance.GetText("PartyDlg.Title");
		lblFormation.text = Localization.Instance.GetText("PartyDlg.Formation");
		
		backBtn.onClick.AddListener(BackClicked);
		playBtn.onClick.AddListener(PlayClicked);
		
		inventoryPanel.OnBeginPaneDragEvent += InventoryPaneBeginDrag;
		inventoryPanel.OnEndPaneDragEvent += InventoryPaneEndDrag;
		inventoryPanel.PaneClickedEvent += InventoryPaneClicked;
		
		// Parented to this menu without keeping its world position, and hidden until a drag
		// begins.
		dragPane = Instantiate(dragPanePrefab);
		dragPane.gameObject.SetActive(false);
		dragPane.transform.SetParent(transform, false);
		dragPane.Init(false, 0.58181816F);
		dragPane.gameObject.SetActive(false);
	}
	
	void Start()
	{
		// Every party slot forwards its drag, drop and click events to this menu; the handlers are
		// added once and never removed.
		foreach (var pane in partyPanel.partyPanes)
		{
			pane.OnBeginDragEvent += PartyPaneBeginDrag;
			pane.OnEndDragEvent += PartyPaneEndDrag;
			pane.OnDropEvent += PartyPaneOnDrop;
			pane.ClickedEvent += PartyPaneClicked;
		}
	}
	
	void OnEnable()
	{
		// The food listener and food currency bar are only set up for modes that charge food.
		if (ModeRequiresFood())
		{
			Secure.PlayerProfile.Instance.kitchen.FoodChangedEvent += FoodChanged;
			Menus.Instance.topBar.SetDisplayCurrencies(new List<CurrencyType> {CurrencyType.Food});
		}
		Secure.PlayerProfile.Instance.CatacombMapsChangedEvent += Instance_CatacombMapsChangedEvent;
	}
	
	void OnDisable()
	{
		// Removing a handler that was never added does nothing for a C# event, so this needs no
		// ModeRequiresFood check.
		Secure.PlayerProfile.Instance.kitchen.FoodChangedEvent -= FoodChanged;
		Secure.PlayerProfile.Instance.CatacombMapsChangedEvent -= Instance_CatacombMapsChangedEvent;
	}
	
	public override void BackClicked()
	{
		Hide();
	}
	
	/// <summary>
	/// advID and diff default to -1 and Difficulty.None for modes without an adventure;
	/// useCatacombMap is cleared so an earlier map attempt does not carry over.
	/// </summary>
	public void Open(GameMode gameMode, int advID = -1, Difficulty diff = Difficulty.None)
	{
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK1);
		this.gameMode = gameMode;
		this.advID = advID;
		this.diff = diff;
		useCatacombMap = false;
		// Potions are shown only once the feature is unlocked, and never for the three hero battle
		// parties or TestTower.
		equippedPotionsPanel.gameObject.SetActive(Secure.PlayerProfile.Instance.GetFeatureUnlock(FeatureUnlockType.Potions).unlocked 
				&& gameMode != GameMode.HeroBattleParty1 && gameMode != GameMode.HeroBattleParty2 && gameMode != GameMode.HeroBattleParty3
				&& gameMode != GameMode.TestTower);
		equippedPotionsPanel.RefreshEquippedPanel();
		Show();
		
		// A dynamic adventure campaign replaces the mode's party with the party stored for its
		// skuID and attaches the campaign asset. ValidateParty runs before either panel is filled.
		party = Secure.PlayerProfile.Instance.GetPartyForMode(gameMode);
		if (gameMode == GameMode.Adventure)
		{
			CampaignData campaignData = Secure.PlayerProfile.Instance.GetCampaignDataForAdvID(advID);
			if (campaignData.campaignDef.isDynamic)
			{
				DynamicCampaignAsset dynamicCampaignAsset = (DynamicCampaignAsset)campaignData.campaignDef;
				party = Secure.PlayerProfile.Instance.GetDynamicCampaignParty(dynamicCampaignAsset.skuID);
				party.SetDynamicCampaignAsset(dynamicCampaignAsset);
			}
		}
		party.ValidateParty();
		
		partyPanel.Init(gameMode, party);
		inventoryPanel.Init(gameMode, party);
		
		foodObj.SetActive(ModeRequiresFood());
		
		if (IsHeroBattle())
		{
			playBtnTxt.text = Localization.Instance.GetText("PartyDlg.ConfirmPartyBtn");
		}
		else
		{
			playBtnTxt.text = Localization.Instance.GetText("PartyDlg.ToBattleBtn");
		}
		
		// Must run after the party is chosen, because the cost is derived from the party's units.
		UpdateFood();
		
		// Calls the map handler directly only to fill the map count text; the handler ignores both
		// arguments.
		Instance_CatacombMapsChangedEvent((int)Secure.PlayerProfile.Instance.catacombMaps, 0);
		catacombsMapBtn.gameObject.SetActive(gameMode == GameMode.Catacombs);
	}
	
	/// <summary>
	/// Runs the checks in order and stops at the first failure, showing a dialog and returning
	/// false: empty party, missing required heroes, too little food, no wizard tower tickets, no
	/// catacomb map when one is being used, then a one-time training prompt.
	/// </summary>
	bool ValidatePlay()
	{
		int partySize = party.PartySize();
		if (partySize <= 0)
		{
			Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetText("PartyDlg.OneHeroRequired"));
			return false;
		}
		
		if (!party.HasRequiredHeroes())
		{
			Menus.Instance.confirmDialog.ShowOk(GetRequiredHeroesString());
			return false;
		}
		
		// On a food shortage it offers to buy the missing food for metal priced by the food-cost
		// formula. A successful purchase adds the food through PurchaseBuyFoodSuccess, but the
		// player must press play again because this still returns false.
		if (ModeRequiresFood() && currentFoodCost > Secure.PlayerProfile.Instance.kitchen.food)
		{
			int foodMissing = Secure.PlayerProfile.Instance.kitchen.GetMissingFood();
			int metalCost = DataAsset.Instance.def.formulas.GetFoodCost(foodMissing);
			Menus.Instance.buyConfirmDialog.AddPurchaseSuccessEvent(PurchaseBuyFoodSuccess);
			Menus.Instance.buyConfirmDialog.ShowPurchase(Localization.Instance.GetFormatedText("PartyDlg.MoreFoodRequired", "FoodQty", foodMissing.ToString()), metalCost, CurrencyType.Metal, false, AnalyticsManager.VideoRewardType.Interstitial);
			return false;
		}
		
		if (gameMode == GameMode.WizardsTower && Secure.PlayerProfile.Instance.wizardsTower.wizardTowerTickets <= 0)
		{
			Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetText("PartyDlg.WizardTicketsRequired"));
			return false;
		}
		
		// purchaseText stays empty, so only the localized message is shown.
		if (useCatacombMap && Secure.PlayerProfile.Instance.catacombMaps <= 0)
		{
			string purchaseText = string.Empty;
			Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetText("PartyDlg.NoCatacombMaps") + purchaseText);
			return false;
		}
		
		// The training prompt only applies in Adventure mode for advID 4 or higher before
		// adventure 10 on Normal is complete. It appears if any party unit is below the lord
		// level. The profile flag is set before the dialog opens, so the prompt appears at most
		// once whatever the player answers.
		if (!Secure.PlayerProfile.Instance.showNoobPopupOnce && gameMode == GameMode.Adventure && advID >= 4 && !Secure.PlayerProfile.Instance.IsAdventureModeComplete(10, Difficulty.Normal))
		{
			bool showNoobPopupOnce = false;
			
			List<Unit> units = party.RetrieveUnits();
			foreach (Unit u in units)
			{
				if ((int)u.level < Secure.PlayerProfile.Instance.lordLevel)
				{
					showNoobPopupOnce = true;
					break;
				}
			}
			
			if (showNoobPopupOnce == true)
			{
				Secure.PlayerProfile.Instance.showNoobPopupOnce = true;
				Menus.Instance.confirmDialog.AddYesAction(TrainHeroesClicked);
				Menus.Instance.confirmDialog.ShowYesNo(Localization.Instance.GetText("PartyDlg.ConfirmTrain.Message"), 
					Localization.Instance.GetText("PartyDlg.ConfirmTrain.Train"), Localization.Instance.GetText("PartyDlg.ConfirmTrain.Cancel"));
				return false;
			}
		}
		return true;
	}
	
	/// <summary>
	/// Clears useCatacombMap so the map check does not apply to a normal play. Hero battles only
	/// close the menu, because party edits were already saved by partyPanel.SaveParty on each drop.
	/// Other modes ask for confirmation when the party is not full, except TestTower.
	/// </summary>
	void PlayClicked()
	{
		useCatacombMap = false;
		if (IsHeroBattle())
		{
			Hide();
		}
		else if (ValidatePlay())
		{
			if (gameMode != GameMode.TestTower && !party.IsFullParty())
			{
				Menus.Instance.confirmDialog.AddYesAction(EnterBattle);
				Menus.Instance.confirmDialog.ShowYesNo(Localization.Instance.GetText("PartyDlg.ProceedWithoutAFullParty"));
			}
			else
			{
				EnterBattle();
			}
		}
	}
	
	/// <summary>
	/// Decides whether food is shown, listened to and checked in ValidatePlay.
	/// </summary>
	public bool ModeRequiresFood() 
	{
		return gameMode == GameMode.Tutorial || gameMode == GameMode.Adventure || gameMode == GameMode.Catacombs;
	}
	
	bool IsHeroBattle()
	{
		return gameMode == GameMode.HeroBattleParty1 || gameMode == GameMode.HeroBattleParty2 || gameMode == GameMode.HeroBattleParty3;
	}
	
	/// <summary>
	/// Adds the missing amount as measured when the purchase succeeds.
	/// </summary>
	void PurchaseBuyFoodSuccess()
	{
		Secure.PlayerProfile.Instance.kitchen.AddFood(Secure.PlayerProfile.Instance.kitchen.GetMissingFood());
	}
	
	/// <summary>
	/// Closes this menu first, then opens the barracks in training mode.
	/// </summary>
	void TrainHeroesClicked()
	{
		BackClicked();
		Menus.Instance.barracksMenu.trainingMode = true;
		Menus.Instance.barracksMenu.Open();
	}
	
	/// <summary>
	/// Food is subtracted here only for Adventure and Catacombs, and each session receives
	/// party.Clone(). AttackTower saves, locks this menu and returns early, because its scene load
	/// happens only in JoinPvpMatch's success callback. Every other case ends by playing the sound,
	/// saving and loading the NewBattle scene.
	/// </summary>
	void EnterBattle()
	{
		switch (gameMode)
		{
			case GameMode.Adventure:
				Secure.PlayerProfile.Instance.kitchen.SubtractFood(currentFoodCost);
				// The same currentFoodCost that was just subtracted is passed to the adventure
				// session.
				SessionData.Instance.StartAdventure(advID, diff, party.Clone(), currentFoodCost);
				var campaign = Secure.PlayerProfile.Instance.GetCampaignDataForAdvID(advID);
				campaign.lastSelectedAdvID = advID;
				break;
			case GameMode.WizardsTower:
				SessionData.Instance.AttackWizardTowerFloor(party.Clone());
				break;
			case GameMode.Catacombs:
				Secure.PlayerProfile.Instance.kitchen.SubtractFood(currentFoodCost);
				SessionData.Instance.AttackCatacombs(party.Clone(), currentFoodCost);
				break;
			case GameMode.TestTower:
				SessionData.Instance.TestTower(party.Clone());
				break;
			case GameMode.AttackTower:
				SoundManager.PlaySFX(AudioEffectType.UI_PLAY, 0.6F);
				Secure.PlayerProfile.Instance.Save(false);
				SetInteractable(false);
				// The match to join is the tower match already stored on the profile.
				string expectedMatchID = Secure.PlayerProfile.Instance.tower.towerMatch.matchID;
				JoinPvpMatch(expectedMatchID);
				return;
			case GameMode.BossPortal:
				SessionData.Instance.AttackBoss(party.Clone());
				break;
			default:
				Debug.LogError("Invalid game mode " + gameMode);
				break;
		}
		
		SoundManager.PlaySFX(AudioEffectType.UI_PLAY, 0.6F);
		Secure.PlayerProfile.Instance.Save(false);
		
		NKDontDestroySingleton<SceneLoadHelper>.getSingleton().LoadLevel("NewBattle", true, false);
	}
	
	/// <summary>
	/// On success it starts the tower attack and loads NewBattle. On failure it makes the menu
	/// interactable again, hides it, ends the stored tower match, refreshes the tower attack menu
	/// and tells the player.
	/// </summary>
	void JoinPvpMatch(string matchID)
	{
		TowerPVP towerPvp = new TowerPVP(GameController.Instance.profile, null, false);
		towerPvp.BasicJoin(matchID,
			delegate() {
				SessionData.Instance.AttackTower(party.Clone(), currentFoodCost);
				Secure.PlayerProfile.Instance.Save(false);
				NKDontDestroySingleton<SceneLoadHelper>.getSingleton().LoadLevel("NewBattle", true, false);
			},
			delegate(string error) {
				SetInteractable(true);
				Hide();
				Secure.PlayerProfile.Instance.tower.EndTowerMatch(); // Couldn't find match
				Menus.Instance.towerAttackMenu.Refresh();
				Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetText("PartyDlg.FailedToJoinMatch"));
			}
		);
	}
	
	void FoodChanged(int newFoodAmount, int change)
	{
		UpdateFood();
	}
	
	/// <summary>
	/// The cost is the sum of the party's unit levels. Adventure clamps it between max(1, advLevel
	/// − 10) × 4 and advLevel × 4, and Catacombs raises it to at least 20. Example: adventure level
	/// 15 with levels 10, 12, 8 and 5 gives a sum of 35 and bounds 20 to 60, so the cost is 35. At
	/// adventure level 5 the cap is 20, so the same party costs 20.
	/// </summary>
	void UpdateFood()
	{
		int oldFood = currentFoodCost;
		currentFoodCost = 0;
		
		List<Unit> units = party.RetrieveUnits();
		foreach(Unit u in units)
		{
			currentFoodCost += (int)u.level;
		}
		
		if (gameMode == GameMode.Adventure)
		{
			AdventureData adv = Secure.PlayerProfile.Instance.GetAdventure(advID);
			int advLevel = adv.adventureDef.GetAdventureLevel(diff);
			int maxFoodCost = advLevel * 4;
			int minFoodCost = Mathf.Max(1, advLevel - 10) * 4;
			currentFoodCost = Mathf.Min(currentFoodCost, maxFoodCost);
			currentFoodCost = Mathf.Max(currentFoodCost, minFoodCost);
		}
		
		if (gameMode == GameMode.Catacombs)
		{
			currentFoodCost = Mathf.Max(20, currentFoodCost);
		}
		
		foodTxt.text = currentFoodCost.ToString();
		catacombMapFoodCostTxt.text = currentFoodCost.ToString();
		
		// The pop animation plays only when the cost actually changed and the animator is ready.
		if (currentFoodCost != oldFood && foodAnim.isInitialized)
		{
			foodAnim.SetTrigger("Play");
		}
		// Red means the cost is above the current food. FoodChanged reruns this whenever food
		// changes.
		UpdateFoodColor();
	}
	
	void UpdateFoodColor()
	{
		if (currentFoodCost > Secure.PlayerProfile.Instance.kitchen.food)
		{
			foodTxt.color = Color.red;
		}
		else 
		{
			foodTxt.color = Color.white;
		}
	}
	
	/// <summary>
	/// A click that arrives while a drag is in progress is ignored.
	/// </summary>
	void InventoryPaneClicked(UnitPane pane)
	{
		if (isDragging) return;
		UnitClicked(pane.unit, true);
	}
	
	/// <summary>
	/// Does nothing during the tutorial. Heroes open the character menu with the hero codes from
	/// the same source (inventory or party), and other units open the monster info dialog with the
	/// non-hero units from that source.
	/// </summary>
	void UnitClicked(Unit unit, bool inventory)
	{
		if (BNewTutorialManager.Instance.processingTutorial) return;
	 	
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK1);
		Hero hero = unit as Hero;
		if (hero != null)
		{
			CharacterMenuMob characterMenu = Menus.Instance.characterMenu;
			List<UnitCode> heroesList = null;
			if (inventory)
			{
				heroesList = inventoryPanel.GetAvailableUnits().FindAll(unitt => (unitt is Hero)).Select(unitt => unitt.unitCode).ToList();
			}
			else
			{
				heroesList = party.RetrieveUnits().FindAll(unitt => (unitt is Hero)).Select(unitt => unitt.unitCode).ToList();
			}
			
			Menus.Instance.characterMenu.Open();
			Menus.Instance.characterMenu.SetHero(hero.unitCode, heroesList);
			Menus.Instance.characterMenu.DeactivateWhenInPartyView();
		}
		else
		{
			List<Unit> monsters = null;
			if (inventory)
			{
				monsters = inventoryPanel.GetAvailableUnits().FindAll(unitt => !(unitt is Hero));
			}
			else
			{
				monsters = party.RetrieveUnits().FindAll(unitt => !(unitt is Hero));
			}
			Menus.Instance.monsterInfoDialog.Open();
			Menus.Instance.monsterInfoDialog.SetUnit(unit, monsters);
		}
	}
	
	void InventoryPaneBeginDrag(UnitPane pane, PointerEventData eventData)
	{
		// A unit whose activity keeps it out of parties cannot start a drag, so isDragging stays
		// false and any later drop is ignored.
		if (party.ActivityPreventsBeingInParty(pane.unit)) return;
		
		isDragging = true;
		dragPane.gameObject.SetActive(true);
		dragPane.SetUnit(pane.unit);
	}
	
	void InventoryPaneEndDrag(UnitPane pane, PointerEventData eventData)
	{
		isDragging = false;
		dragPane.gameObject.SetActive(false);
	}
	
	void PartyPaneClicked(PartyPane pane)
	{
		UnitClicked(pane.Unit, false);
	}
	
	/// <summary>
	/// The unit is removed from its slot and the party is saved as soon as the drag starts, so a
	/// drop outside any slot leaves the unit out of the party. dragPane keeps the unit for
	/// PartyPaneOnDrop.
	/// </summary>
	void PartyPaneBeginDrag(PartyPane pane, PointerEventData eventData)
	{
		if (pane.Unit == null) return;
		if (BNewTutorialManager.Instance.processingTutorial) return;
		
		isDragging = true;
		dragPane.gameObject.SetActive(true);
		dragPane.SetUnit(pane.Unit);
		
		SoundManager.PlaySFX(AudioEffectType.UI_UNSELECT1);
		pane.SetUnit(null);
		partyPanel.SaveParty();
		
		UpdateFood();
	}
	
	void PartyPaneEndDrag(PartyPane pane, PointerEventData eventData)
	{
		isDragging = false;
		dragPane.gameObject.SetActive(false);
		
		// when dragging from a party pane to the inventory panel
		// we need to hide the panes, update them and then reload them.
		// If we don't the pane being dragged will not update go back to the inventory grid (bug fix).
		inventoryPanel.HideAndUpdatePanes();
	}
	
	void PartyPaneOnDrop(PartyPane pane, PointerEventData eventData)
	{
		// Ignores drops from drags these handlers did not start, such as blocked units or
		// tutorial-locked slots.
		if (!isDragging) return;
		
		GameObject pointerDrag = eventData.pointerDrag;
		UnitPane dragUnitPane = pointerDrag.GetComponent<UnitPane>();
		// PartyPane.Awake puts the slot into its child pane's extraData, so a non-null value means
		// the drag came from a party slot and not from the inventory.
		PartyPane dragPartyPane = dragUnitPane.extraData as PartyPane;
		if (dragPartyPane != null)
		{
			// The source slot was already emptied when the drag began, so this moves the target's
			// unit, or null, into it and completes a swap.
			dragPartyPane.SetUnit(pane.Unit);
			pane.SetUnit(dragPane.unit);
		}
		else
		{
			string reason = string.Empty;
			// CanUnitBeAddedToParty fills reason when it refuses, and that reason is shown to the
			// player. During the tutorial, a drop onto an occupied slot is ignored silently.
			if (party.CanUnitBeAddedToParty(dragPane.unit, pane.Unit, ref reason))
			{
				if (BNewTutorialManager.Instance.processingTutorial && pane.Unit != null) return;
				pane.SetUnit(dragPane.unit);
			}
			else
			{
				Menus.Instance.confirmDialog.ShowOk(reason);
				return;
			}
		}
		
		SoundManager.PlaySFX(AudioEffectType.UI_SELECT1);
		partyPanel.SaveParty();
		UpdateFood();
		
		isDragging = false;
		dragPane.gameObject.SetActive(false);
		
		// when dragging from the inventory to a party pane, or a party pane to anothe party pane
		// we need to hide the panes, update them and then reload them.
		// If we don't the pane being dragged will not update go back to the inventory grid (bug fix).
		inventoryPanel.HideAndUpdatePanes();
	}
	
	protected override void Update()
	{
		// place the dragging pane on the cursor
		if (isDragging)
		{
			// Converts the screen-space mouse position to the menu canvas each frame so the drag
			// pane follows the pointer.
			dragPane.transform.position = GameController.GetMenuCanvasPositionForScreenPoint(Input.mousePosition);
		}
	}
	
	public override void ReturnShow(Menu menuReturnedFrom)
	{
		// Units may have changed in the character or monster screens, so the party is revalidated
		// and the food and both panels are refreshed.
		if (menuReturnedFrom is CharacterMenuMob || menuReturnedFrom is MonsterInfoPanel)
		{
			party.ValidateParty();
			UpdateFood();
			inventoryPanel.CheckAddDeletePanes();
			partyPanel.UpdatePanes();
		}
	}
	
	/// <summary>
	/// Both arguments are ignored; the count is read from the profile.
	/// </summary>
	void Instance_CatacombMapsChangedEvent(int newCatacombMapsAmount, int change)
	{
		catacombMapCountTxt.text = Secure.PlayerProfile.Instance.catacombMaps.ToString();
	}
	
	/// <summary>
	/// useCatacombMap is set before ValidatePlay so the map count is checked. Passing can lead to
	/// two confirmations in a row: first for a party that is not full, then for spending the map.
	/// </summary>
	public void CatacombsMapBtnClicked()
	{
		useCatacombMap = true;
		if (ValidatePlay()) 
		{
			if (!party.IsFullParty())
			{
				Menus.Instance.confirmDialog.AddYesAction(ConfirmUseMap);
				Menus.Instance.confirmDialog.ShowYesNo(Localization.Instance.GetText("PartyDlg.ProceedWithoutAFullParty"));
			}
			else
			{
				ConfirmUseMap();
			}
		}
	}
	
	void ConfirmUseMap()
	{
		Menus.Instance.confirmDialog.AddYesAction(CatacombsMap_ConfirmDialog_YesClickedEvent);
		Menus.Instance.confirmDialog.ShowYesNo(Localization.Instance.GetText("PartyDlg.ConfirmUseCatacombMap"));
	}
	
	/// <summary>
	/// Takes one map and reports the new count and lord level to analytics, then takes food and
	/// completes the run.
	/// </summary>
	void CatacombsMap_ConfirmDialog_YesClickedEvent()
	{
		Secure.PlayerProfile.Instance.SubtractCatacombMaps(1);
		Singleton<AnalyticsManager>.singleton.UseCatacombsMap(Secure.PlayerProfile.Instance.catacombMaps, Secure.PlayerProfile.Instance.lordLevel);
		
		// Subtracting the food before autocompleting. This needs to happen before the new Combat object is created (food missing calculation).
		Secure.PlayerProfile.Instance.kitchen.SubtractFood(currentFoodCost);
		AutoCompleteCombat();
	}
	
	/// <summary>
	/// Finishes a catacombs run without a battle. It starts the catacombs session, builds a
	/// temporary AdventureDef from the session's stages with advId -1, and builds a unit model for
	/// each team member to read its max HP. The run is then scored as a win with every unit at full
	/// HP. The adventure level is the total team level divided by 4 and rounded up: levels 10, 12,
	/// 8 and 5 give 35 / 4 = 8.75, so 9. The combat ends as a win and the rewards dialog opens.
	/// </summary>
	void AutoCompleteCombat()
	{
		SessionData.Instance.AttackCatacombs(party, currentFoodCost);
		AdventureDef advDef = new AdventureDef();
		advDef.Init();
		advDef.normalStages = SessionData.Instance.stages;
		advDef.advId = -1;
		int totalLevel = 0;
		CombatLoot combatLoot = new CombatLoot(GameMode.Catacombs, advDef, Difficulty.Normal, advDef.normalStages, 1.0F, 1.0F);
		List<TeamMemberDef> team = SessionData.Instance.CreatePlayerTeam();
		List<float> currHps = new List<float>();
		List<BUnitModel> bUnits = new List<BUnitModel>();
		
		BTeamModel teamModel = new BTeamModel();
		teamModel.Init(new BCombatModel(), new BPlayerModel());
		foreach (TeamMemberDef memberDef in team)
		{
			totalLevel += memberDef.level;
			BUnitModel unitModel = new BUnitModel();
			unitModel.Init(memberDef, teamModel);
			unitModel.PostPassiveSkillActivate();
			bUnits.Add(unitModel);
			currHps.Add(unitModel.maxHP);
		}
		
		advDef.adventureLevel = Mathf.CeilToInt(((float)totalLevel) / 4.0F);
		
		// currHps holds each unit's maxHP in team order, so every unit is treated as finishing at
		// full health.
		combatLoot.CombatWon(party.PartySize(), currHps, team, bUnits, 0, new BReplay());
		LootSet lootSet = combatLoot.combatLS;
		
		SessionData.Instance.EndCombat(AnalyticsManager.CombatStatus.Win);
		useCatacombMap = false;
		Menus.Instance.rewardItemsDialog.Open(lootSet, Localization.Instance.GetText("PartyDlg.CatacombsComplete"));
	}
	
	/// <summary>
	/// Appends the required heroes' names to the localized prefix, separated by ", ". Two heroes
	/// give the prefix followed by "first, second", and an empty list gives the prefix alone.
	/// </summary>
	string GetRequiredHeroesString()
	{
		List<string> heroesNames = new List<string>();
		foreach (UnitCode code in party.GetRequiredHeroes())
		{
			heroesNames.Add(DataAsset.Instance.def.GetUnit(code).UnitName);
		}
		string text = Localization.Instance.GetText("PartyDlg.HeroesRequired");
		for (int i = 0; i < heroesNames.Count; i++)
		{
			if (i == 0)
			{
				text += heroesNames[i];
			}
			else
			{
				text += ", " + heroesNames[i];
			}
		}
		return text;
	}
}
