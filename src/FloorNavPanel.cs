/*
 * Drives the tower's floor selector. Awake numbers each toggle button and wires it up; turning one
 * on raises FloorChangedEvent with the chosen floor. UpdateVis redraws which floors are unlocked,
 * which hero sits on each, and where the add-floor button appears. Adding a floor takes two steps:
 * AddFloorClicked checks the floor cap and feature unlock, prices the upgrade and opens a yes/no
 * dialog, then ConfirmPurchaseClicked spends gold, adds the floor, saves, selects the new floor
 * and redraws. The selected floor lives only in currentFloor, which starts at 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class FloorNavPanel : Menu {

    public TowerNavButton[] floorBtns;
    public Button addFloorBtn;
    /// <summary>
    /// Zero-based index of the selected floor; UpdateHeroOnThisFloorVis also uses it directly as an
    /// index into floorBtns.
    /// </summary>
    int currentFloor;

    public int GetCurrFloor() {
        return currentFloor;
    }

    void Awake() {
        int floorNum = 0;
        // Floor numbers follow array order, so floorBtns[i] is floor i; the label shows it
        // one-based, e.g. index 2 reads as floor 3.
        foreach (TowerNavButton floorBtn in floorBtns) {
            floorBtn.GetComponent<Toggle>().onValueChanged.AddListener(FloorClicked);
            floorBtn.floorNum = floorNum;
            floorBtn.floorNumTxt.text = Localization.Instance.GetFormatedText("Tower.MainDlg.Floor", "FloorNumber", (floorNum + 1).ToString());
            floorNum++;
        }
        addFloorBtn.onClick.AddListener(AddFloorClicked);
    }

    void OnEnable() {
        UpdateVis();
    }

    public delegate void FloorChangedEventHandler(int currentFloor);
    public event FloorChangedEventHandler FloorChangedEvent;
    void FloorChanged() {
        if (FloorChangedEvent != null) {
            FloorChangedEvent(currentFloor);
        }
    }

    void FloorClicked(bool isOn) {
        // A toggle also reports when it is switched off; only a call for a toggle turning on does
        // any work.
        if (!isOn) {
            return;
        }
        foreach (TowerNavButton floorBtn in floorBtns) {
            if (floorBtn.GetComponent<Toggle>().isOn) {
                int newFloor = floorBtn.floorNum;
                // Skipping an unchanged floor means UpdateVis, which sets isOn on the current
                // floor's toggle, does not raise the event again.
                if (newFloor != currentFloor) {
                    currentFloor = newFloor;
                    FloorChanged();
                }
            }
        }
    }

    void UpdateVis() {
        foreach (TowerNavButton floorBtn in floorBtns) {
            if (floorBtn.floorNum == currentFloor) {
                floorBtn.GetComponent<Toggle>().isOn = true;
                break;
            }
        }
        // Hidden first, so it only shows when some button's floor number equals the built floor
        // count.
        addFloorBtn.gameObject.SetActive(false);
        int floorCount = Secure.PlayerProfile.Instance.tower.floors.Count;
        foreach (TowerNavButton floorBtn in floorBtns) {
            // With 3 floors built, buttons 0 to 2 are unlocked with their heroes, and button 3 is
            // locked with the add button placed over it. If every button's floor is already built,
            // no button matches and the add button stays hidden.
            if (floorBtn.floorNum >= floorCount) {
                floorBtn.SetUnlocked(false);
                floorBtn.SetHero(null);
            } else {
                floorBtn.SetUnlocked(true);
                Hero hero = Secure.PlayerProfile.Instance.tower.GetHeroOnFloor(floorBtn.floorNum);
                floorBtn.SetHero(hero);
            }

            if (floorBtn.floorNum == floorCount) {
                addFloorBtn.gameObject.SetActive(true);
                addFloorBtn.transform.localPosition = floorBtn.transform.localPosition;
            }
        }
    }

    public void UpdateHeroOnThisFloorVis() {
        Hero hero = Secure.PlayerProfile.Instance.tower.GetHeroOnFloor(currentFloor);
        // Relies on floorNum matching the array index, as Awake assigns it.
        floorBtns[currentFloor].SetHero(hero);
    }

    void AddFloorClicked() {
        if (Secure.PlayerProfile.Instance.tower.HasMaxFloors()) {
            Debug.LogError("Build/Purchase floor clicked, but player has max floors, please check!");
            return;
        }

        // Feature unlock is keyed by the one-based number of the floor about to be built, e.g.
        // with 2 unlocked floors it checks entry 3.
        int nextFloor = Secure.PlayerProfile.Instance.tower.NumberOfUnlockedFloors() + 1;
        FeatureUnlock featureUnlock = Secure.PlayerProfile.Instance.GetFeatureUnlock(FeatureUnlockType.Tower, nextFloor);
        if (!featureUnlock.unlocked) {
            string msg = Secure.PlayerProfile.Instance.GetFeatureUnlockDescription(FeatureUnlockType.Tower, nextFloor);
            Menus.Instance.confirmDialog.ShowOk(msg);
            return;
        }

        UpgradeDef towerUpgradeDef = DataAsset.Instance.def.GetUpgrade(UpgradeType.TowerLevel);
        // Upgrade levels are looked up by unlocked floor count minus one, so with 2 floors the
        // cost comes from level 1.
        UpgradeLevelDef towerUpgradeLevelDef = towerUpgradeDef.GetUpgradeLevel(Secure.PlayerProfile.Instance.tower.NumberOfUnlockedFloors() - 1);
        int cost = towerUpgradeLevelDef.goldCost;

        string msg1 = Localization.Instance.GetFormatedText("Tower.MainDlg.AddFloor.ConfirmMsg", "Cost", cost.ToString());
        string yesOpt = Localization.Instance.GetText("Tower.MainDlg.AddFloor.ConfirmYes");
        string noOpt = Localization.Instance.GetText("Tower.MainDlg.AddFloor.ConfirmNo");

        Menus.Instance.confirmDialog.ShowYesNo(msg1, yesOpt, noOpt);
        // Both handlers are detached in whichever one runs, so opening the dialog again does not
        // stack subscriptions.
        Menus.Instance.confirmDialog.YesClickedEvent += ConfirmPurchaseClicked;
        Menus.Instance.confirmDialog.NoClickedEvent += CancelPurchaseClicked;
    }

    void ConfirmPurchaseClicked() {
        Menus.Instance.confirmDialog.YesClickedEvent -= ConfirmPurchaseClicked;
        Menus.Instance.confirmDialog.NoClickedEvent -= CancelPurchaseClicked;

        // Cost is recomputed here rather than carried over, so it matches the floor count at
        // confirm time.
        UpgradeDef towerUpgradeDef = DataAsset.Instance.def.GetUpgrade(UpgradeType.TowerLevel);
        UpgradeLevelDef towerUpgradeLevelDef = towerUpgradeDef.GetUpgradeLevel(Secure.PlayerProfile.Instance.tower.NumberOfUnlockedFloors() - 1);
        int cost = towerUpgradeLevelDef.goldCost;

        if (cost <= Secure.PlayerProfile.Instance.gold) {

            Secure.PlayerProfile.Instance.SubtractGold(cost);
            Secure.PlayerProfile.Instance.tower.AddFloor();
            Secure.PlayerProfile.Instance.Save(false);
            // Selects the newly built floor, the last zero-based index. The event is raised before
            // UpdateVis, so listeners get the new floor and the toggles are synced to it
            // afterwards.
            currentFloor = Secure.PlayerProfile.Instance.tower.NumberOfUnlockedFloors() - 1;
            FloorChanged();

            UpdateVis();

            Singleton<AnalyticsManager>.singleton.BuildTowerFloor(currentFloor, cost);

        } else {
            // Not enough gold: nothing is spent or added, and the player is sent to the gold shop.
            GameController.RedirectToShop(CurrencyType.Gold);
        }
    }

    void CancelPurchaseClicked() {
        Menus.Instance.confirmDialog.YesClickedEvent -= ConfirmPurchaseClicked;
        Menus.Instance.confirmDialog.NoClickedEvent -= CancelPurchaseClicked;
    }
}
