/*
 * Runs the tower-defence editing screen. A row of defence panes shows the units placed on the
 * currently selected floor, and the player can drag units onto those panes from the inventory
 * panel or between panes; each placement is written straight into the profile's tower data. Awake
 * builds the panes and wires all button and drag events. Open snapshots the floors for linked
 * accounts, and BackClicked compares the tower against that snapshot to choose how the host
 * refresh is called before saving. A shared isDragging flag and one floating dragPane link the
 * begin-drag, drop and end-drag handlers. A separate sell mode lets the player mark monsters or
 * defences in the current inventory tab, see their total value and sell them all at once.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using System;
using System.Collections.Generic;
using System.Linq;
using Secure;
using Profile = Secure.PlayerProfile;

public class TowerMenuNew : Menu
{
    /// <summary>
    /// Prefab for the floating pane that follows the pointer while a unit is dragged; one instance
    /// is created in Awake and reused for every drag.
    /// </summary>
    public UnitPaneVis dragPanePrefab;
    /// <summary>
    /// The single floating copy shown during a drag. Its unit is the one being carried, and
    /// DroppedOnDefencePane sets it back to null once a tower-to-tower move has been placed.
    /// </summary>
    UnitPaneVis dragPane;
    public Button backBtn;
    public Button historyBtn;

    public TowerUnitPanel2 towerUnitPanel;
    public FloorNavPanel floorNavPanel;
    public Button clearBtn;
    public Button testDefencesBtn;
    public Button infoBtn;
    public Button craftMachinesBtn;
    public Button sellModeBtn;
    public Button sellBtn;
    public TextMeshProUGUI sellModeBtnTxt;
    public TextMeshProUGUI sellBtnTxt;
    public TextMeshProUGUI sellCostTxt;
    public GameObject sellModeOnObj;
    public GameObject defencePanePrefab;
    /// <summary>
    /// Placeholder objects that only mark where defence panes go. Awake replaces each one with a
    /// pane instance, destroys it and then drops the list, so the field is null after Awake.
    /// </summary>
    public List<GameObject> defencePanesPositions;

    public Button claimRewardsBtn;
    public TextMeshProUGUI claimRewardsLabel;
    public TextMeshProUGUI rewardTimerTxt;
    public TextMeshProUGUI towerStrengthText;

    public BRewardItemsPanel rewardPanel;

    /// <summary>
    /// One pane per floor slot; a pane's index in this list is its posIndex, which is the slot
    /// index passed to the tower data.
    /// </summary>
    List<TowerDefencePane> defencePanes;
    /// <summary>
    /// Set when the defence-history check reports attacks, so BackClicked treats the tower as
    /// changed even if the local layout matches the snapshot.
    /// </summary>
    bool hostBucketMayHaveChanged;

    /// <summary>
    /// Filled only in Open and only for linked accounts, which is the same condition under which
    /// BackClicked calls HasTowerChanged.
    /// </summary>
    List<TowerFloor> origTower;  // Will be checked in BackClicked to make sure the tower has actually changed.

    /// <summary>
    /// When true, inventory clicks toggle the sale mark instead of opening unit details.
    /// </summary>
    public bool sellMode;
    /// <summary>
    /// True between a begin-drag that was accepted and the matching end-drag or drop. Update, the
    /// click handlers and DroppedOnDefencePane all check it.
    /// </summary>
    bool isDragging;

    //texts
    public TextMeshProUGUI lblTitle;
    public TextMeshProUGUI lblCollectRewardsBtn;
    public TextMeshProUGUI lblHeroesTab;
    public TextMeshProUGUI lblMonstersTab;
    public TextMeshProUGUI lblMachinesTab;
    public TextMeshProUGUI lblTowerStrength;
    public TextMeshProUGUI lblTestDefenses;
	public TextMeshProUGUI lblAddFloor;
	public TextMeshProUGUI lblCraftMachineBtn;

    /// <summary>
    /// Localizes the labels, wires the listeners and builds the defence panes. Both sell buttons
    /// start with the same "SellBtn" text; UpdateSellModeTxt later changes the sell-mode button's
    /// text.
    /// </summary>
    void Awake()
    {
        Localization loc = Localization.Instance;
        string keyStr = "Tower.MainDlg.";

        lblTitle.text = loc.GetText(keyStr + "Title");
        lblCollectRewardsBtn.text = loc.GetText(keyStr + "CollectRewardsBtn");
        lblHeroesTab.text = loc.GetText(keyStr + "HeroesTab");
        lblMonstersTab.text = loc.GetText(keyStr + "MonstersTab");
        lblMachinesTab.text = loc.GetText(keyStr + "MachinesTab");
        lblTowerStrength.text = loc.GetText(keyStr + "TowerStrength");
        lblTestDefenses.text = loc.GetText(keyStr + "TestDefenses");
		lblAddFloor.text = loc.GetText( keyStr + "AddFloorBtn" );
		lblCraftMachineBtn.text = loc.GetText( keyStr + "CraftMachineBtn" );
        
        sellBtnTxt.text = loc.GetText("CraftedItemDlg.SellBtn");
        sellModeBtnTxt.text = loc.GetText("CraftedItemDlg.SellBtn");
       
        backBtn.onClick.AddListener(BackClicked);
        historyBtn.onClick.AddListener(HistoryClicked);
        clearBtn.onClick.AddListener(ClearAllClicked);
        testDefencesBtn.onClick.AddListener(TestDefencesClicked);
        infoBtn.onClick.AddListener(InfoClicked);
        craftMachinesBtn.onClick.AddListener(CraftMachinesClicked);
        sellModeBtn.onClick.AddListener(SellModeClicked);
        sellBtn.onClick.AddListener(SellAllItemsConfirmed);

        claimRewardsBtn.onClick.AddListener(ClaimRewardsClicked);

        // sub
        floorNavPanel.FloorChangedEvent += FloorChanged;
        towerUnitPanel.OnBeginPaneDragEvent += InventoryPaneBeginDrag;
        towerUnitPanel.OnEndPaneDragEvent += InventoryPaneEndDrag;
        towerUnitPanel.PaneClickedEvent += InventoryPaneClicked;

        towerUnitPanel.gameObject.SetActive(true);

        defencePanes = new List<TowerDefencePane>();
        // Each pane takes its placeholder's parent and world position, so the layout in the scene
        // decides where the panes appear. The order of the placeholder list becomes the slot
        // order.
        foreach( GameObject go in defencePanesPositions )
        {
            GameObject inst = GameObject.Instantiate(defencePanePrefab);
            // Passing false keeps the prefab's local transform values instead of converting its
            // world position, and the next line then sets the position explicitly.
            inst.transform.SetParent(go.transform.parent, false);
            inst.transform.position = go.transform.position;
            inst.SetActive(true);
            TowerDefencePane pane = inst.GetComponent<TowerDefencePane>();
            defencePanes.Add(pane);
            
            GameObject.Destroy(go);
        }
        defencePanesPositions.Clear();
        defencePanesPositions = null;

        // posIndex is given in list order, 0 to Count-1, which matches the slot index that
        // FloorChanged reads through GetFloorUnit.
        int i = 0;
        foreach (TowerDefencePane pane in defencePanes)
        {
            pane.posIndex = i;
            pane.OnDropEvent += DroppedOnDefencePane;
            pane.OnBeginDragEvent += DefencePaneBeginDrag;
            pane.OnEndDragEvent += DefencePaneEndDrag;
            pane.ClickedEvent += DefencePaneClicked;
            i++;
        }

        // Parented to this menu so it is drawn on the menu canvas. It stays hidden until a drag
        // starts.
        dragPane = GameObject.Instantiate( dragPanePrefab );
        dragPane.gameObject.SetActive(false);
        dragPane.transform.SetParent(transform, false);
        dragPane.Init(false);
    }

    /// <summary>
    /// UpdateTimer is called by name once a second, starting one second after enabling. OnDisable
    /// cancels it and removes the reward subscription, so the two stay balanced across show and
    /// hide.
    /// </summary>
    void OnEnable()
    {
        InvokeRepeating("UpdateTimer", 1f, 1f);
        Profile.Instance.tower.RewardChangedEvent += RewardChanged;
    }
    void OnDisable()
    {
        CancelInvoke("UpdateTimer");
        Profile.Instance.tower.RewardChangedEvent -= RewardChanged;
    }

    /// <summary>
    /// Shows the menu and brings every part of it up to date. It resets the change flag, loads the
    /// current floor into the panes, then refreshes the timer, the rewards, the strength and the
    /// sell mode.
    /// </summary>
    public void Open()
    {
        Show();
        SoundManager.PlaySFX(AudioEffectType.UI_OPENTOWER);

        // If this is a profile that is linked to the server we need to keep track of what the tower looks like
        // so we know if it has changed when we leave the tower menu.
        if (GameController.Instance.profile.LiNKAccount != null)
        {
            // Each floor is cloned so that later edits to the live floors do not alter this
            // snapshot.
            origTower = new List<TowerFloor>();
            foreach (TowerFloor origFloor in Profile.Instance.tower.floors)
            {
                origTower.Add(origFloor.Clone());
            }

            // Asks for the defence history of a linked account. The callback may open the history
            // dialog and mark the host data as possibly changed.
            CheckForAttacksOnTower();        
        }
        hostBucketMayHaveChanged = false;
                
        SoundManager.PlaySFX(AudioEffectType.UI_OPENBARRACKS, 1.0f);

        FloorChanged(floorNavPanel.GetCurrFloor());

        UpdateTimer();
        UpdateRewardVis();
        UpdateTowerStrengthVis();
        ResetSellMode();
    }

    /// <summary>
    /// For linked accounts, RefreshHost is called with false when the flag is set or the floors
    /// differ from the snapshot, and with true otherwise. Both calls save with true on success and
    /// only log on failure. Every path then ends any drag, saves with false and hides the menu.
    /// </summary>
    public override void BackClicked()
    {
        // If this is a Link linked account then issue a call to Host to 
        // have the tower displayed back to us.
        // Also save if the tower has changed
        if (GameController.Instance.profile.LiNKAccount != null)
        {
            if (this.hostBucketMayHaveChanged || this.HasTowerChanged())
            {
                TowerPVP tower = new TowerPVP(GameController.Instance.profile);
                tower.RefreshHost(false, 
                    delegate()
                    {
                        Profile.Instance.Save(true);
                    },
                    delegate(string err)
                    {
                        Debug.LogError("Tower host refresh failed: " + err);
                    }
                );    
            }
            else
            {
                TowerPVP tower = new TowerPVP(GameController.Instance.profile);
                tower.RefreshHost(true, 
                    delegate()
                    {
                        Profile.Instance.Save(true);
                    },
                    delegate(string err)
                    {
                        Debug.LogError("Tower host refresh failed: " + err);
                    }
                );    
            }
        }

        // Clears drag state so a drag left open while closing does not leave the floating pane
        // visible the next time the menu opens.
        isDragging = false;
        dragPane.gameObject.SetActive(false);
        towerUnitPanel.ViewedTab();
        Profile.Instance.Save(false);
        Hide();
    }

    /// <summary>
    /// Called when a child menu closes. Units may have changed there, for example after crafting,
    /// so the inventory, the floor panes and the strength are redrawn.
    /// </summary>
    public override void ReturnShow(Menu menuReturnedFrom)
    {
        towerUnitPanel.UpdateVis();
        FloorChanged(floorNavPanel.GetCurrFloor());

        UpdateTowerStrengthVis();
    }

	void InfoClicked()
	{
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK1);	
		Menus.Instance.towerInfoDialog.Open();
    }

    void CraftMachinesClicked()
    {
        Menus.Instance.craftListMenuNew.Open(CraftingType.Defence);
	}

    public void ShowCraftMachinesBtn(bool show)
    {
        craftMachinesBtn.gameObject.SetActive(show);
    }

    /// <summary>
    /// Loads a floor into the panes slot by slot. A unitCode of 0 means an empty slot. Otherwise
    /// the unit is looked up by UID in the profile; if it is not found, an error is logged and the
    /// pane is given null.
    /// </summary>
    void FloorChanged(int newFloor)
    {
        TowerFloor floor = Profile.Instance.tower.floors[newFloor];
        for (int i = 0; i < defencePanes.Count; i++)
        {
            TowerFloorUnit floorUnit = floor.GetFloorUnit(i);
            if (floorUnit.unitCode == 0)
            {
                defencePanes[i].unitPane.SetUnit(null);
            }
            else
            {
                Unit u = Secure.PlayerProfile.Instance.GetUnit( floorUnit.unitUID);
                if (u == null)
                {
                    Debug.LogError("Unit saved in tower data not found in profile data!!");
                }
                defencePanes[i].unitPane.SetUnit(u);
            }
        }
    }

    /// <summary>
    /// A drag from the inventory is ignored unless the unit's activity status is None. In that case
    /// isDragging stays false, so Update and DroppedOnDefencePane do nothing for this drag.
    /// </summary>
    void InventoryPaneBeginDrag(UnitPane pane, PointerEventData eventData)
    {
        if (!UnitAllowedToDefend(pane.unit))
        {
            return;
        }
        isDragging = true;
        dragPane.gameObject.SetActive(true);
        dragPane.SetUnit(pane.unit);
        dragPane.FlipImage(false);
    }

    /// <summary>
    /// Only hides the floating pane. Placement from the inventory happens in DroppedOnDefencePane,
    /// which Unity's event system runs before end-drag.
    /// </summary>
    void InventoryPaneEndDrag(UnitPane pane, PointerEventData eventData)
    {
        isDragging = false;
        dragPane.gameObject.SetActive(false);
    }

    /// <summary>
    /// Lifting a unit out of a slot clears that slot in the tower data at once. If the drop lands
    /// on no pane, the unit stays removed from the tower.
    /// </summary>
    void DefencePaneBeginDrag(TowerDefencePane pane, PointerEventData eventData)
    {
        if (pane.unitPane.unit == null)
        {
            return;
        }
        isDragging = true;
        dragPane.gameObject.SetActive(true);
        dragPane.SetUnit(pane.unitPane.unit);
        // FlipImage is passed true for drags from the tower and false for drags from the
        // inventory.
        dragPane.FlipImage(true);
        Profile.Instance.tower.ClearTowerFloorSpace( floorNavPanel.GetCurrFloor(), pane.posIndex );
        pane.unitPane.SetUnit(null);
        floorNavPanel.UpdateHeroOnThisFloorVis();
    }

    /// <summary>
    /// dragPane.unit is non-null here only when the drop did not place the unit on a tower pane;
    /// the tower-to-tower drop path sets it to null. In that case the unit has just left the tower,
    /// so the inventory and strength are redrawn.
    /// </summary>
    void DefencePaneEndDrag(TowerDefencePane pane, PointerEventData eventData)
    {
        isDragging = false;
        dragPane.gameObject.SetActive(false);

        if (dragPane.unit != null)
        {
            towerUnitPanel.UpdateVis();
            UpdateTowerStrengthVis();
        }
        

    }

    /// <summary>
    /// Only units whose activity status is None may be placed.
    /// </summary>
    public bool UnitAllowedToDefend(Unit unit)
    {
        if (PlayerProfile.Instance.GetActivityStatus(unit) == ActivityStatusType.None)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// While dragging, the floating pane is moved each frame to the menu-canvas point under the
    /// mouse.
    /// </summary>
    protected override void Update()
    {
        if (isDragging)
        {
            // move drag pam with mouse!
            dragPane.transform.position = GameController.GetMenuCanvasPositionForScreenPoint(Input.mousePosition);
        }
    }

    /// <summary>
    /// Handles every drop onto a defence pane. A source pane whose extraData is a TowerDefencePane
    /// means a move between tower slots; any other source is treated as an inventory unit. The drop
    /// is ignored when the drag was not accepted.
    /// </summary>
    void DroppedOnDefencePane(TowerDefencePane pane,  PointerEventData eventData)
    {
        if (!isDragging)
        {
            return;
        }
        // source pane is the pane from the pointerdrag object (what was beginning dragged)
        GameObject dragObj = eventData.pointerDrag;
        UnitPane sourcePane = dragObj.GetComponent<UnitPane>();

        // A tower-to-tower drop is a swap. The target gets the carried unit, and the source slot,
        // already cleared at begin-drag, gets whatever the target held. For example, carrying A
        // from slot 0 onto slot 2 holding B leaves A in slot 2 and B in slot 0.
        TowerDefencePane sourceTowerPane = sourcePane.extraData as TowerDefencePane;
        if (sourceTowerPane != null)
        {
            // Read before the target is overwritten on the next lines; this is the unit that moves
            // back to the source slot.
            Unit unitToMove = pane.unitPane.unit;

            Profile.Instance.tower.AddUnitToTowerFloorSpace(floorNavPanel.GetCurrFloor(), pane.posIndex, dragPane.unit);
            pane.unitPane.SetUnit(dragPane.unit);
            floorNavPanel.UpdateHeroOnThisFloorVis();
            dragPane.SetUnit(null);

            // Dropping back onto the source slot: the slot was emptied at begin-drag, so
            // unitToMove was null and the unit is simply placed back.
            if (sourceTowerPane == pane)
            {
                // over the source pane! nothing else to do... 
                SoundManager.PlaySFX(AudioEffectType.UI_SELECT1);
                return;
            }
            sourceTowerPane.unitPane.SetUnit(unitToMove);
            // An empty target leaves the source slot cleared, so the move leaves the source empty
            // instead of writing a null unit.
            if (unitToMove == null)
            {
                Profile.Instance.tower.ClearTowerFloorSpace(floorNavPanel.GetCurrFloor(), sourceTowerPane.posIndex);
            }
            else
            {
                Profile.Instance.tower.AddUnitToTowerFloorSpace(floorNavPanel.GetCurrFloor(), sourceTowerPane.posIndex, unitToMove);            
            }
            // swapped! nothing else to do... 
            floorNavPanel.UpdateHeroOnThisFloorVis();
            SoundManager.PlaySFX(AudioEffectType.UI_SELECT1);
            return;
        }

        UnitPane sourceUnitPane = dragObj.GetComponent<UnitPane>();
        if (sourceUnitPane != null)
        {
            // A floor may hold one hero. A drop is refused when a hero already stands in another
            // slot of this floor; replacing the hero in its own slot is allowed. A result of -1
            // from IsAHeroOnFloor is treated as no hero.
            if (sourceUnitPane.unit.unitType == UnitType.Hero)
            {
                int hpos = Profile.Instance.tower.IsAHeroOnFloor( floorNavPanel.GetCurrFloor() );
                if (hpos != -1 && pane.posIndex != hpos)
                {
                    // On refusal, isDragging stays set until the inventory end-drag handler clears
                    // it.
                    string text = Localization.Instance.GetText( "Tower.MainDlg.OnlyOneHeroPerFloor" );
                    Menus.Instance.confirmDialog.ShowOk(text);
                    return;
                }

                Hero h = sourceUnitPane.unit as Hero;
                AddUnitToSpace(pane, h);
            }
            else
            {
                AddUnitToSpace(pane, sourceUnitPane.unit);
                return;
            }
        }

    }

    /// <summary>
    /// Writes the unit into the slot and hides the floating pane. Any unit already in that slot is
    /// overwritten. The inventory is then redrawn, since what it lists can depend on what is placed
    /// in the tower, and the hero marker and strength are refreshed.
    /// </summary>
    void AddUnitToSpace(TowerDefencePane pane, Unit unit)
    {
        SoundManager.PlaySFX(AudioEffectType.UI_SELECT1);
        isDragging = false;
        dragPane.gameObject.SetActive(false);
        Profile.Instance.tower.AddUnitToTowerFloorSpace(floorNavPanel.GetCurrFloor(), pane.posIndex, unit);
        towerUnitPanel.UpdateVis();
        pane.unitPane.SetUnit(unit);
        floorNavPanel.UpdateHeroOnThisFloorVis();

        UpdateTowerStrengthVis();
    }

    /// <summary>
    /// Empties only the floor currently shown, one slot per pane. Other floors are left untouched.
    /// </summary>
    void ClearAllClicked()
    {
        SoundManager.PlaySFX(AudioEffectType.UI_CLICK2);

        foreach (TowerDefencePane pane in defencePanes)
        {        
            Profile.Instance.tower.ClearTowerFloorSpace( floorNavPanel.GetCurrFloor(), pane.posIndex);
            pane.unitPane.SetUnit(null);
        }

        towerUnitPanel.UpdateVis();
        floorNavPanel.UpdateHeroOnThisFloorVis();
        UpdateTowerStrengthVis();
    }

    /// <summary>
    /// Opens the party menu in test mode only when at least one floor holds a unit; with an empty
    /// tower it just logs a warning.
    /// </summary>
    void TestDefencesClicked()
    {
        if (!CanTestDefences())
        {
            Debug.LogWarning("No Defences to test, should probably add confirm dialog for player...");
            return;
        }
        Menus.Instance.partyMenu.Open(GameMode.TestTower);
        
    }

    /// <summary>
    /// Clicks during a drag and clicks on empty slots are ignored.
    /// </summary>
    void DefencePaneClicked(TowerDefencePane pane)
    {
        if (isDragging)
        {
            return;        
        }
        if (pane.unitPane.unit != null)
        {
            TowerPaneClicked(pane.unitPane,false);
        }
    }

    /// <summary>
    /// In sell mode, a click flips the pane's sale mark and tick, then the sell button state and
    /// the total are refreshed through Menus.Instance.towerMenu.
    /// </summary>
    void InventoryPaneClicked(UnitPane pane)
    {
        if (sellMode == true)
        {            
            SoundManager.PlaySFX(AudioEffectType.UI_CLICK2);
            pane.unitPaneVis.checkBoxTick.SetActive(!pane.unitPaneVis.markedForSale);
            pane.unitPaneVis.markedForSale = !pane.unitPaneVis.markedForSale;
            Menus.Instance.towerMenu.UpdateSellAllBtn();
            Menus.Instance.towerMenu.UpdateSellCostTxt();
        }
        else
        {
            TowerPaneClicked(pane, true);
        }
    }

    /// <summary>
    /// Opens unit details. The list passed along is built from the inventory or from the current
    /// floor's panes, depending on where the click came from. Heroes get the character menu with
    /// the codes of the heroes in that list; other units get the monster dialog with the non-hero
    /// units from that list.
    /// </summary>
    void TowerPaneClicked(UnitPane pane, bool isInventory)
    {
        if (isDragging)
        {
            return;
        }
        SoundManager.PlaySFX(AudioEffectType.UI_CLICK1);

        if (pane.unit is Hero)
        {
            List<UnitCode> availableUnits = null;
            if (isInventory)
            {
                availableUnits = towerUnitPanel.GetAvailableUnits().FindAll((Unit unitt) => { return unitt is Hero; }).Select((Unit unitt) => { return unitt.unitCode; }).ToList();
            }
            else
            {
                availableUnits = GetDefenseParty().FindAll((Unit unitt) => { return unitt is Hero; }).Select((Unit unitt) => { return unitt.unitCode; }).ToList();
            }

            Menus.Instance.characterMenu.Open();    
            Menus.Instance.characterMenu.SetHero(pane.unit.unitCode, availableUnits);
            Menus.Instance.characterMenu.DeactivateWhenInPartyView();
        }
        else
        {
            List<Unit> myUnits = null;
            if (isInventory)
            {
                myUnits = towerUnitPanel.GetAvailableUnits().FindAll( ( Unit unitt ) => { return !(unitt is Hero); } );
            }
            else
            {
                myUnits = GetDefenseParty().FindAll( ( Unit unitt ) => { return !(unitt is Hero); } );            
            }

            Menus.Instance.monsterInfoDialog.Open();
            Menus.Instance.monsterInfoDialog.SetUnit(pane.unit, myUnits);
        }
 

    }

    /// <summary>
    /// The click sound plays even when there is nothing to claim. When there is a reward, it is
    /// claimed, shown in the rewards dialog and saved with true.
    /// </summary>
    void ClaimRewardsClicked()
    {
        SoundManager.PlaySFX(AudioEffectType.UI_CLICK1);

        if (!Profile.Instance.tower.HasReward())
        {
            return;
        }

        SoundManager.PlaySFX(AudioEffectType.UI_BUY);

        string text = Localization.Instance.GetText("Tower.MainDlg.TowerRewards");
        Menus.Instance.rewardItemsDialog.Open(Profile.Instance.tower.ClaimReward(), text);

        Profile.Instance.Save(true);
    }

    /// <summary>
    /// Refreshed once a second by InvokeRepeating and once on Open.
    /// </summary>
    void UpdateTimer()
    {
        TimeSpan nextReward = Profile.Instance.tower.GetNextRewardTime();
        
        rewardTimerTxt.text = TimeUtils.TimeRemainingToTKFormat(nextReward);
    }

    void RewardChanged()
    {
        UpdateRewardVis();
    }

    /// <summary>
    /// With a reward pending, the claim button is enabled with a white label and the reward panel
    /// lists the reward. Otherwise the button is disabled, its label turns gray and the panel is
    /// hidden.
    /// </summary>
    void UpdateRewardVis()
    {
        if (Profile.Instance.tower.HasReward())
        {
            claimRewardsBtn.interactable = true;
            claimRewardsLabel.color = Color.white;

            rewardPanel.gameObject.SetActive(true);
            rewardPanel.DisplayRewards( Profile.Instance.tower.GetReward() );
        }
        else
        {
            claimRewardsBtn.interactable = false; 
            claimRewardsLabel.color = Color.gray;

            rewardPanel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// A different floor count counts as a change on its own; otherwise floors are compared
    /// pairwise by index with IsEqual. It needs origTower, which Open fills for linked accounts
    /// only.
    /// </summary>
    bool HasTowerChanged()
    {
        List<TowerFloor> currTower = Profile.Instance.tower.floors;

        if (origTower.Count != currTower.Count)
        { return true; }

        for (int i = 0; i < currTower.Count; i++)
        {
            if (!origTower[i].IsEqual(currTower[i]))
            {
                return true; 
            }
        }

        return false;
    }

    /// <summary>
    /// True as soon as any floor holds at least one unit; false for a tower with no units or no
    /// floors.
    /// </summary>
    bool CanTestDefences()
    {
        List<TowerFloor> floors = Profile.Instance.tower.floors;

        for (int i = 0; i < floors.Count; i++)
        {
            if (floors[i].GetUnitCount() > 0)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// A null history is treated as a failed request and ignored. A non-empty history opens the
    /// attacks dialog with its rewards and marks the host data as possibly changed. An empty list
    /// does nothing.
    /// </summary>
    void CheckForAttacksOnTower()
    {
        TowerPVP tower = new TowerPVP(GameController.Instance.profile);

        tower.CheckForDefenseHistory(delegate(List<BattleHistory> history, LootSet rewards)
            {   
                if (history == null)
                {
                    // no history? no prob, it just means something failed... 
                    return;
                }

                if (history.Count > 0)
                {               
                    Menus.Instance.battleHistoryDialog.OpenForAttacksOnYourTower(history,rewards);
                    hostBucketMayHaveChanged = true;
                }

                return;
            }
);
    }

    public void ShowPage(UnitType tab)
    {
        towerUnitPanel.ShowPage(tab);
    }

    void HistoryClicked()
    {
        SoundManager.PlaySFX(AudioEffectType.UI_CLICK1);
        Menus.Instance.battleHistoryDialog.Open(BattleHistoryType.DefendTower);
    }

    /// <summary>
    /// Leaves sell mode and restores the normal buttons. Heroes cannot be sold here, so the
    /// sell-mode button is disabled while the hero tab is selected. The pane visuals are refreshed
    /// and the sale marks cleared for the current tab only.
    /// </summary>
    public void ResetSellMode()
    {
        if (towerUnitPanel.GetTabSelected() == UnitType.Hero)
        {
            sellModeBtn.interactable = false;
        }
        else
        {
            sellModeBtn.interactable = true;
        }
        sellBtn.gameObject.SetActive(false);
        sellModeOnObj.SetActive(false);
        testDefencesBtn.gameObject.SetActive(true);
        
        sellMode = false;

        RefreshSellPickPanes();
        ResetMarkedForSaleStatus();
    }

    /// <summary>
    /// Toggles sell mode and swaps the test button for the sell button. The sell button starts
    /// disabled until something is marked. Turning the mode off clears the marks before the panes
    /// are redrawn.
    /// </summary>
    void SellModeClicked()
    {
        SoundManager.PlaySFX(AudioEffectType.UI_CLICK2);
        sellMode = !sellMode;
        testDefencesBtn.gameObject.SetActive(!sellMode);
        sellBtn.gameObject.SetActive(sellMode);
        sellModeOnObj.SetActive(sellMode);

        sellBtn.interactable = false;
        if(!sellMode)
        {
            ResetMarkedForSaleStatus();
        }

        RefreshSellPickPanes();
        UpdateSellModeTxt();
        UpdateSellCostTxt();
    }

    /// <summary>
    /// Sells every marked unit in the current tab, either monsters or defences, saving with false
    /// after each sale. Sell mode is then reset, and CheckForRemovedUnits lets the panel drop panes
    /// for units that were sold.
    /// </summary>
    void SellAllItemsConfirmed()
    {       
        if (towerUnitPanel.GetTabSelected() == UnitType.Monster)
        {
            foreach (var item in towerUnitPanel.monsterUnitPanes)
            {
                if(item.unitPaneVis.markedForSale)
                {
                    SoundManager.PlaySFX(AudioEffectType.UI_BUY);
                    PlayerProfile.Instance.SellMonster(item.unit);
                    Profile.Instance.Save(false);
                }
            }
        }
        else if (towerUnitPanel.GetTabSelected() == UnitType.Defense)
        {
            foreach (var item in towerUnitPanel.defenceUnitPanes)
            {
                if (item.unitPaneVis.markedForSale)
                {
                    SoundManager.PlaySFX(AudioEffectType.UI_BUY);
                        PlayerProfile.Instance.SellDefense(item.unit);
                        Profile.Instance.Save(false);
                    
                }
            }
        }

        ResetSellMode();
        towerUnitPanel.CheckForRemovedUnits();
    }
    
    /// <summary>
    /// In sell mode the button text prompts the player to pick items; otherwise it shows the plain
    /// sell label again.
    /// </summary>
    void UpdateSellModeTxt()
    {
        if (sellMode == true)
        {
            sellModeBtnTxt.text = Localization.Instance.GetText("EquipmentPickDlg.SelectItemsToSell");
        }
        else
        {
            sellModeBtnTxt.text = Localization.Instance.GetText("CraftedItemDlg.SellBtn");

        }
    }

    /// <summary>
    /// Sums SellValue over the marked panes of the current tab. For example, two marked monsters
    /// worth 30 and 45 show "75"; on the hero tab or with nothing marked it shows "0".
    /// </summary>
    public void UpdateSellCostTxt()
    {
        int totalValue = 0;

        if (towerUnitPanel.GetTabSelected() == UnitType.Monster)
        {
            foreach (var unitPane in towerUnitPanel.monsterUnitPanes)
            {
                if (unitPane.unitPaneVis.markedForSale)
                {
                    totalValue += unitPane.unit.SellValue;
                }
            }
        }
        else if (towerUnitPanel.GetTabSelected() == UnitType.Defense)
        {
            foreach (var unitPane in towerUnitPanel.defenceUnitPanes)
            {
                if (unitPane.unitPaneVis.markedForSale)
                {
                    totalValue += unitPane.unit.SellValue;
                }
            }
        }
        sellCostTxt.text = totalValue.ToString();
    }

    /// <summary>
    /// Enables the sell button as soon as a marked pane is found. Every unmarked pane before that
    /// sets it to disabled. With an empty list, or on the hero tab, the button keeps its previous
    /// state.
    /// </summary>
    public void UpdateSellAllBtn()
    {
        if (towerUnitPanel.GetTabSelected() == UnitType.Monster)
        {
            foreach (var unitPane in towerUnitPanel.monsterUnitPanes)
            {
                if (unitPane.unitPaneVis.markedForSale)
                {
                    sellBtn.interactable = true;
                    return;
                }
                sellBtn.interactable = false;
            }
        }
        else if (towerUnitPanel.GetTabSelected() == UnitType.Defense)
        {
            foreach (var unitPane in towerUnitPanel.defenceUnitPanes)
            {
                if (unitPane.unitPaneVis.markedForSale)
                {
                    sellBtn.interactable = true;
                    return;
                }
                sellBtn.interactable = false;
            }
        }
    }

    /// <summary>
    /// Redraws the sale visuals of the current tab's panes; the hero tab has none.
    /// </summary>
    void RefreshSellPickPanes()
    {
        if (towerUnitPanel.GetTabSelected() == UnitType.Monster)
        {
            foreach (var unitPane in towerUnitPanel.monsterUnitPanes)
            {
                unitPane.unitPaneVis.UpdateSellVis();
            }
        }
        else if (towerUnitPanel.GetTabSelected() == UnitType.Defense)
        {
            foreach (var unitPane in towerUnitPanel.defenceUnitPanes)
            {
                unitPane.unitPaneVis.UpdateSellVis();

            }
        }
    }

    void ResetMarkedForSaleStatus()
    {
        if (towerUnitPanel.GetTabSelected() == UnitType.Monster)
        {
            foreach (var item in towerUnitPanel.monsterUnitPanes)
            {
                item.unitPaneVis.ResetStatus();
            }
        }
        else if (towerUnitPanel.GetTabSelected() == UnitType.Defense)
        {
            foreach (var item in towerUnitPanel.defenceUnitPanes)
            {
                item.unitPaneVis.ResetStatus();
            }
        }
    }

    public void UpdateSellVis()
    {
        if (towerUnitPanel.GetTabSelected() == UnitType.Monster)
        {
            foreach (var item in towerUnitPanel.monsterUnitPanes)
            {
                item.unitPaneVis.UpdateSellVis();
            }
        }
        else if (towerUnitPanel.GetTabSelected() == UnitType.Defense)
        {
            foreach (var item in towerUnitPanel.defenceUnitPanes)
            {
                item.unitPaneVis.UpdateSellVis();
            }
        }
    }

    /// <summary>
    /// Totals the levels of all units placed across the tower and turns that total into the
    /// displayed strength through the tower definition data.
    /// </summary>
    void UpdateTowerStrengthVis()
    {
        List<Unit> defenseUnits = Profile.Instance.tower.GetUnitsInTower();
        int levels = DataAsset.Instance.def.tower.GetTotalLevels(defenseUnits);
        towerStrengthText.text = DataAsset.Instance.def.tower.CalcAttackTowerStrength(levels).ToString();
    }
    
    /// <summary>
    /// Collects only the non-empty panes of the floor currently shown, in slot order, not the units
    /// on other floors.
    /// </summary>
    List<Unit> GetDefenseParty()
    {
        List<Unit> party = new List<Unit>();
        foreach (TowerDefencePane pane in defencePanes)
        {
            Unit u = pane.unitPane.unit;
            if (u != null)
            {
                party.Add(u);
            }
        }
        return party;
    }
}
