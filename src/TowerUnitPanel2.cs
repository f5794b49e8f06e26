/*
 * Lists the player's heroes, monsters and tower defences in three tabbed scroll views, with one
 * UnitPane per unit. Awake snapshots the profile's unit lists and selects the starting tab.
 * OnEnable reconciles those snapshots with the profile and starts a coroutine that adds panes a
 * frame at a time. Each tab change reruns UpdateVis, which hides units already defending the
 * tower, disables those the tower menu rejects, reorders the panes and sets the empty-list
 * message. Pane drags either move the scroll view or are re-raised as this panel's events,
 * depending on drag direction.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TowerUnitPanel2 : MonoBehaviour
{

    public Text noUnitsTxt;
    /// <summary>
    /// Toggles and contents are matched by index, and each index is cast to UnitType, so their
    /// order must follow that enum's values.
    /// </summary>
    public Toggle[] tabToggles;
    public ScrollRect scrollContainer;
    public List<GameObject> contents;

    public UnitPane unitPanePrefab;
    /// <summary>
    /// Pane lists and unit lists are kept per category. GetCurrPanes and GetCurrUnits return the
    /// live lists for the selected tab.
    /// </summary>
    private List<UnitPane> heroUnitPanes = new List<UnitPane>();
    public List<UnitPane> monsterUnitPanes = new List<UnitPane>();
    public List<UnitPane> defenceUnitPanes = new List<UnitPane>();

    private List<Unit> heroes = new List<Unit>();
    private List<Unit> monsters = new List<Unit>();
    private List<Unit> defences = new List<Unit>();

    /// <summary>
    /// Minimum ratio of vertical to horizontal drag distance at which a pane drag is handed to the
    /// scroll view.
    /// </summary>
    public float scrollDirectionThreashold = 2f;
    /// <summary>
    /// Set when a drag begins and kept until that drag ends. While it is true, pane drags move the
    /// scroll view and clicks are ignored.
    /// </summary>
    private bool scrollingParent;

    /// <summary>
    /// Starts at the enum's default value and is changed only by UpdateTabMenu.
    /// </summary>
    private UnitType tabSelected;

    void Awake()
    {
        // Clears whatever children the content objects hold before any pane is built.
        foreach (GameObject content in contents)
        {
            foreach (Transform child in content.transform)
            {
                Destroy(child.gameObject);
            }
        }

        // ToList stores copies of the profile lists, so later profile changes reach this panel
        // only through CheckForRemovedUnits.
        heroes = Secure.PlayerProfile.Instance.heroes.ConvertAll<Unit>((hero) => { return hero; }).ToList();
        monsters = Secure.PlayerProfile.Instance.monsters.ToList();
        defences = Secure.PlayerProfile.Instance.towerDefenses.ToList();

        // tab controller
        tabToggles[(int)tabSelected].isOn = true;
        // The starting toggle is switched on before the listeners below are added, so TabToggled
        // does not run for it. The tab is laid out by this direct call instead.
        UpdateTabMenu();
        foreach (Toggle toggle in tabToggles)
        {
            toggle.onValueChanged.AddListener(TabToggled);
        }
    }

    private void OnEnable()
    {
        CheckForRemovedUnits();
        // Started by name so that OnDisable can stop it with the same string.
        StartCoroutine("LoadPanes");
    }

    private void OnDisable()
    {
        StopCoroutine("LoadPanes");
    }

    private IEnumerator LoadPanes()
    {
        // Each frame adds at most one pane, and only for the selected tab, so a tab's panes are
        // built only while that tab is shown. Units that already have a pane are skipped. The loop
        // keeps yielding until every category has as many panes as units.
        while (heroUnitPanes.Count < heroes.Count ||
               monsterUnitPanes.Count < monsters.Count ||
               defenceUnitPanes.Count < defences.Count)
        {
            switch (tabSelected)
            {
                case UnitType.Hero:
                    foreach (Unit unit in heroes)
                    {
                        if (heroUnitPanes.Find(pane => pane.unit == unit) == null)
                        {
                            heroUnitPanes.Add(CreateTowerUnitPane(contents[(int)tabSelected], unit));
                            break;
                        }
                    }
                    break;

                case UnitType.Monster:
                    foreach (Unit unit in monsters)
                    {
                        if (monsterUnitPanes.Find(pane => pane.unit == unit) == null)
                        {
                            monsterUnitPanes.Add(CreateTowerUnitPane(contents[(int)tabSelected], unit));
                            break;
                        }
                    }
                    break;

                case UnitType.Defense:
                    foreach (Unit unit in defences)
                    {
                        if (defenceUnitPanes.Find(pane => pane.unit == unit) == null)
                        {
                            defenceUnitPanes.Add(CreateTowerUnitPane(contents[(int)tabSelected], unit));
                            break;
                        }
                    }
                    break;
            }
            yield return null;
        }

    }

    private UnitPane CreateTowerUnitPane(GameObject content, Unit unit)
    {
        UnitPane instance = Instantiate<UnitPane>(unitPanePrefab);

        instance.transform.SetParent(content.transform, false);
  
        instance.gameObject.SetActive(true);
        instance.Init(250f, false);


        instance.ShowStatus(true);

        instance.ShowNotification(true);

        instance.SetUnit(unit);
        // Every pane's drag and click events route through this panel, which decides whether to
        // scroll or pass them on.
        instance.OnBeginDragEvent += PaneBeginDrag;
        instance.OnEndDragEvent += PaneEndDrag;
        instance.OnDragEvent += PaneDrag;
        instance.ClickedEvent += PaneClicked;

        // Same visibility rule as UpdateVis: units already defending are hidden, and the others
        // are shown and disabled when the tower menu does not allow them to defend.
        if (Secure.PlayerProfile.Instance.tower.IsDefendingTower(unit.unitCode, unit.uid))
        {
            // ignore defending units
            instance.unit.defendingTower = true;
            instance.gameObject.SetActive(false);
        }
        else 
        {
            instance.unit.defendingTower = false;
            instance.gameObject.SetActive(true);
          
            if (!Menus.Instance.towerMenu.UnitAllowedToDefend(instance.unit))
            {
                instance.SetDisabled(true);
            }
            else
            {
                instance.SetDisabled(false);
            }
        }

        return instance;
    }

    private void TabToggled(bool isOn)
    {
        
        // Every toggle change lands here. Switching on plays a click and lays out the newly chosen
        // tab. Switching off marks as seen the panes of whatever tab tabSelected names at that
        // moment.
        if (isOn)
        {
            SoundManager.PlaySFX(AudioEffectType.UI_CLICK1);
            UpdateTabMenu();
        }
        else
        {
            ViewedTab();
        }
    }

    /// <summary>
    /// Setting isOn fires the toggle's listener, so the tab switch runs through TabToggled. If that
    /// toggle is already on, nothing changes.
    /// </summary>
    public void ShowPage(UnitType tab)
    {
        // autoselect the target tab
        tabToggles[(int)tab].isOn = true;
    }


    private void UpdateTabMenu()
    {
        // Hides every content, then shows the one whose toggle is on and makes it the scroll
        // view's content. If no toggle is on, all contents stay hidden and tabSelected keeps its
        // value.
        int i = 0;
        
        foreach (Toggle toggle in tabToggles)
        {
            contents[i].SetActive(false);

            if (toggle.isOn)
            {
                tabSelected = (UnitType)i;
                contents[i].SetActive(true);
                scrollContainer.content = contents[i].GetComponent<RectTransform>();
            }
            ++i;
        }
        
        UpdateVis();
    }
    
    /// <summary>
    /// Only units that already have a pane in the selected tab are marked seen.
    /// </summary>
    public void ViewedTab()
    {
        List<UnitPane> curPanes = GetCurrPanes();

        foreach (UnitPane pane in curPanes)
        {
            pane.unit.SetSeen();
        }
    }
    public void UpdateVis()
    {
        // Resets the tower menu's sell mode each time the visible tab is refreshed.
        Menus.Instance.towerMenu.ResetSellMode();
        Menus.Instance.towerMenu.UpdateSellVis();

        List<UnitPane> curPanes = GetCurrPanes();

        foreach (UnitPane pane in curPanes)
        {
            // Re-reads the defending state for every pane, because GetAvailableUnits and the
            // message text below depend on these cached flags.
            if (Secure.PlayerProfile.Instance.tower.IsDefendingTower(pane.unit.unitCode, pane.unit.uid))
            {
                // ignore defending units
                pane.unit.defendingTower = true;
                pane.gameObject.SetActive(false);
            }
            else
            {
                pane.unit.defendingTower = false;
                pane.gameObject.SetActive(true);
                pane.UpdateVis();

                if (!Menus.Instance.towerMenu.UnitAllowedToDefend(pane.unit))
                {
                    pane.SetDisabled(true);
                }
                else {
                    pane.SetDisabled(false);
                }
            }
        }

        SortSwitcher();

        UpdateCurrentMenuTxt();
    }
    private void UpdateCurrentMenuTxt()
    {
        // The text starts enabled and empty, with the craft button hidden, and each case then
        // either writes a message or disables the text. When no defences are owned at all, the
        // craft button is shown instead of a message.
        noUnitsTxt.enabled = true;
        noUnitsTxt.text = string.Empty;
        Menus.Instance.towerMenu.ShowCraftMachinesBtn(false);

        switch (tabSelected)
        {
            case UnitType.Hero:
                if (Secure.PlayerProfile.Instance.heroes.Count == 0)
                {
                    noUnitsTxt.text = Localization.Instance.GetText("Tower.MainDlg.Units.NoHeroes");
                }
                else if (GetAvailableUnits().Count == 0){
                    noUnitsTxt.text = Localization.Instance.GetText("Tower.MainDlg.Units.NoAvailableHeroes");
                }
                else {
                    noUnitsTxt.enabled = false;
                }
                break;

            case UnitType.Monster:
                if (Secure.PlayerProfile.Instance.monsters.Count == 0)
                {
                    noUnitsTxt.text = Localization.Instance.GetText("Tower.MainDlg.Units.NoMonsters");
                }
                else if (GetAvailableUnits().Count == 0){
                    noUnitsTxt.text = Localization.Instance.GetText("Tower.MainDlg.Units.NoAvailableMonsters");
                }
                else {
                    noUnitsTxt.enabled = false;
                }
                break;

            case UnitType.Defense:
                if (Secure.PlayerProfile.Instance.towerDefenses.Count == 0)
                {
                    noUnitsTxt.enabled = false;
                    Menus.Instance.towerMenu.ShowCraftMachinesBtn(true);
                }
                else if (GetAvailableUnits().Count == 0){
                    noUnitsTxt.text = Localization.Instance.GetText("Tower.MainDlg.Units.NoAvailableMachines");
                }
                else {
                    noUnitsTxt.enabled = false;
                }
                break;
        }
    }

    public List<Unit> GetAvailableUnits()
    {
        // Reads the cached defendingTower flags, which only UpdateVis and CreateTowerUnitPane
        // refresh, and only for units that have panes.
        return GetCurrUnits().FindAll((Unit unit) => { return !unit.defendingTower; }).ToList();
    }

    //Returns the active units list
    private List<UnitPane> GetCurrPanes()
    {
        // Any tab other than Hero or Monster maps to the defence list.
        if (tabSelected == UnitType.Hero)
        {
            return heroUnitPanes;
        }
        else if (tabSelected == UnitType.Monster)
        {
            return monsterUnitPanes;
        }
        else
        {
            return defenceUnitPanes;
        }
    }

    //Returns the list of actual units
    private List<Unit> GetCurrUnits()
    {
        // Returns the stored list itself, so SortBy's in-place sort reorders it.
        if (tabSelected == UnitType.Hero)
        {
            return heroes;
        }
        else if (tabSelected == UnitType.Monster)
        {
            return monsters;
        }
        else
        {
            return defences;
        }
    }

    /// <summary>
    /// First appends profile units missing from the local lists. Then, where a count still differs,
    /// it drops local units no longer in the profile together with their panes. For example, local
    /// A, B, C against profile A, C, D becomes A, B, C, D; the counts 4 and 3 differ, so B is
    /// removed and its pane destroyed.
    /// </summary>
    public void CheckForRemovedUnits()
    {
        List<Unit> profileHeroes = Secure.PlayerProfile.Instance.heroes.ConvertAll<Unit>((hero) => { return hero; });
        // Except compares with the unit type's equality and returns distinct items only.
        heroes.AddRange(profileHeroes.Except(heroes).ToList());
        monsters.AddRange(Secure.PlayerProfile.Instance.monsters.Except(monsters).ToList());
        defences.AddRange(Secure.PlayerProfile.Instance.towerDefenses.Except(defences).ToList());

        if (heroes.Count != profileHeroes.Count)
        {
            List<Unit> difference = heroes.Except(profileHeroes).ToList();
            foreach (Unit removedUnit in difference)
            {
                heroes.Remove(removedUnit);

                UnitPane removedPane = heroUnitPanes.Find(pane => pane.unit == removedUnit);
                if (removedPane != null)
                {
                    heroUnitPanes.Remove(removedPane);
                    Destroy(removedPane.gameObject);
                }
            }
        }

        if (monsters.Count != Secure.PlayerProfile.Instance.monsters.Count)
        {
            List<Unit> difference = monsters.Except(Secure.PlayerProfile.Instance.monsters).ToList();
            foreach (Unit removedUnit in difference)
            {
                monsters.Remove(removedUnit);

                UnitPane removedPane = monsterUnitPanes.Find(pane => pane.unit == removedUnit);
                if (removedPane != null)
                {
                    monsterUnitPanes.Remove(removedPane);
                    Destroy(removedPane.gameObject);
                }
            }
        }

        if (defences.Count != Secure.PlayerProfile.Instance.towerDefenses.Count)
        {
            List<Unit> difference = defences.Except(Secure.PlayerProfile.Instance.towerDefenses).ToList();
            foreach (Unit removedUnit in difference)
            {
                defences.Remove(removedUnit);

                UnitPane removedPane = defenceUnitPanes.Find(pane => pane.unit == removedUnit);
                if (removedPane != null)
                {
                    defenceUnitPanes.Remove(removedPane);
                    Destroy(removedPane.gameObject);
                }
            }
        }
    }

    private void SortBy(System.Comparison<Unit> compareFunc)
    {
        // Sorts the selected tab's unit list in place, then moves each unit's pane to the end of
        // its siblings in that order, so the on-screen order follows the sort. Units without a
        // pane are skipped.
        List<Unit> originalOrdered = GetCurrUnits();
        originalOrdered.Sort(compareFunc);
        List<UnitPane> currentPanes = GetCurrPanes();

        foreach (Unit unit in originalOrdered)
        {
            UnitPane currPaneContainingUnit = currentPanes.Find(o => o.unit == unit);
            if (currPaneContainingUnit != null)
            {
                currPaneContainingUnit.transform.SetAsLastSibling();
            }
        }
    }

    private void SortSwitcher()
    {
        // Non-hero tabs always sort by level. Heroes use the profile's sort setting, and a value
        // outside 0 to 4 leaves the current order.
        if (tabSelected != UnitType.Hero)
        {
            SortBy(CompareLevel);
        }
        else
        {
            switch (Secure.PlayerProfile.Instance.heroSortType)
            {
                case 0:
                    SortBy(CompareLevel);
                    break;
                case 1:
                    SortBy(CompareRarity);
                    break;
                case 2:
                    SortBy(CompareSoul);
                    break;
                case 3:
                    SortBy(CompareAttack);
                    break;
                case 4:
                    SortBy(CompareDefense);
                    break;
            }
        }
    }

    /// <summary>
    /// Each comparer puts new units first, then the higher stat, then names in ascending order. For
    /// levels 5 and 3 this returns -1, so the level 5 unit comes first.
    /// </summary>
    private int CompareLevel(Unit hpa, Unit hpb)
    {
        int compare = CompareNew(hpa, hpb);
        if (compare != 0) return compare;

        if (hpa.level > hpb.level)
        {
            return -1;
        }
        else if (hpa.level < hpb.level)
        {
            return 1;
        }
        else
        {
            return hpa.Name.CompareTo(hpb.Name);
        }
    }

    private int CompareRarity(Unit hpa, Unit hpb)
    {
        int compare = CompareNew(hpa, hpb);
        if (compare != 0) return compare;

        if (hpa.Rarity > hpb.Rarity)
        {
            return -1;
        }
        else if (hpa.Rarity < hpb.Rarity)
        {
            return 1;
        }
        else
        {
            return hpa.Name.CompareTo(hpb.Name);
        }
    }

    private int CompareSoul(Unit hpa, Unit hpb)
    {
        int compare = CompareNew(hpa, hpb);
        if (compare != 0) return compare;

        // Heroes compare by soul level, then by soul experience, both descending, then by name.
        // Other units fall back to CompareLevel.
        if (hpa is Hero)
        {
            if (((Hero)hpa).soulLevel > ((Hero)hpb).soulLevel)
            {
                return -1;
            }
            else if (((Hero)hpa).soulLevel < ((Hero)hpb).soulLevel)
            {
                return 1;
            }
            else if (((Hero)hpa).soulExperience > ((Hero)hpb).soulExperience)
            {
                return -1;
            }
            else if (((Hero)hpa).soulExperience < ((Hero)hpb).soulExperience)
            {
                return 1;
            }
            else
            {
                return hpa.Name.CompareTo(hpb.Name);
            }
        }
        else {
            compare = CompareLevel(hpa, hpb);
            return compare;
        }
    }

    private int CompareAttack(Unit hpa, Unit hpb)
    {
        int compare = CompareNew(hpa, hpb);
        if (compare != 0) return compare;

        if (hpa.Attack() > hpb.Attack())
        {
            return -1;
        }
        else if (hpa.Attack() < hpb.Attack())
        {
            return 1;
        }
        else
        {
            return hpa.Name.CompareTo(hpb.Name);
        }
    }

    private int CompareDefense(Unit hpa, Unit hpb)
    {
        int compare = CompareNew(hpa, hpb);
        if (compare != 0) return compare;

        if (hpa.Defence() > hpb.Defence())
        {
            return -1;
        }
        else if (hpa.Defence() < hpb.Defence())
        {
            return 1;
        }
        else
        {
            return hpa.Name.CompareTo(hpb.Name);
        }
    }

    private int CompareNew(Unit hpa, Unit hpb)
    {
        // Returns -1 when only hpa is new, 1 when only hpb is new, and 0 when both or neither are,
        // leaving the caller's stat comparison to decide.
        if (hpa.isNew && !hpb.isNew)
        {
            return -1;
        }
        else if (!hpa.isNew && hpb.isNew)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }

    public delegate void OnBeginPaneDragEventHandler(UnitPane pane, PointerEventData eventData);
    public event OnBeginPaneDragEventHandler OnBeginPaneDragEvent;
    void PaneBeginDrag(UnitPane pane, PointerEventData eventData)
    {
        // The choice is made once per drag, from the total movement since the press. With the
        // threshold at 2, a move of (10, 30) gives ratio 3 and scrolls, while (20, 30) gives 1.5
        // and raises OnBeginPaneDragEvent.
        if (InParentScrollDirection(eventData.position - eventData.pressPosition))
        {
            scrollingParent = true;
            scrollContainer.OnBeginDrag(eventData);
        }
        else
        {
            scrollingParent = false;
            if (OnBeginPaneDragEvent != null)
            {
                OnBeginPaneDragEvent(pane, eventData);
            }
        }
    }

    public delegate void OnEndPaneDragEventHandler(UnitPane pane, PointerEventData eventData);
    public event OnEndPaneDragEventHandler OnEndPaneDragEvent;
    void PaneEndDrag(UnitPane pane, PointerEventData eventData)
    {
        if (scrollingParent)
        {
            // Clearing the flag here lets clicks through again for later presses.
            scrollingParent = false;
            scrollContainer.OnEndDrag(eventData);
        }
        else
        {
            if (OnEndPaneDragEvent != null)
            {
                OnEndPaneDragEvent(pane, eventData);
            }
        }
    }

    void PaneDrag(UnitPane pane, PointerEventData eventData)
    {
        // Non-scrolling moves are not re-raised; only begin and end reach this panel's listeners.
        if (scrollingParent)
        {
            scrollContainer.OnDrag(eventData);
        }
    }

    private bool InParentScrollDirection(Vector2 scrollDelta)
    {
        // This is float division: a purely vertical move gives infinity and scrolls. No movement
        // at all gives NaN, which fails the comparison and keeps the drag on the pane.
        float ratio = Mathf.Abs(scrollDelta.y / scrollDelta.x);
        if (ratio >= scrollDirectionThreashold)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public delegate void PaneClickedEventHandler(UnitPane pane);
    public event PaneClickedEventHandler PaneClickedEvent;
    void PaneClicked(UnitPane pane)
    {
        if (scrollingParent)
        {
            return;
        }

        if (PaneClickedEvent != null)
        {
            PaneClickedEvent(pane);
        }
    }

    public UnitType GetTabSelected()
    {
        return tabSelected;
    }
}
