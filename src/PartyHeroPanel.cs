using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Secure;

/// <summary>
/// The party screen's list of the units that can join the party: the heroes, and the monsters
/// and machines when the mode allows them. Units already in the party are hidden; units busy
/// elsewhere (on a mission, defending the tower) are shown disabled. A drag that runs mostly up
/// or down scrolls the list; any other drag of a pane, and a click, go to the party screen
/// through the events.
/// </summary>
public class PartyHeroPanel : MonoBehaviour
{
	public ScrollRect scrollContainer;
	public GameObject content;
	public UnitPane unitPanePrefab;
	public float scrollDirectionThreashold = 2f;

	List<UnitPane> panes = new List<UnitPane>();
	Party party;
	bool scrollingParent;

	public delegate void OnBeginPaneDragEventHandler(UnitPane pane, PointerEventData eventData);
	public event OnBeginPaneDragEventHandler OnBeginPaneDragEvent;
	public delegate void OnEndPaneDragEventHandler(UnitPane pane, PointerEventData eventData);
	public event OnEndPaneDragEventHandler OnEndPaneDragEvent;
	public delegate void PaneClickedEventHandler(UnitPane pane);
	public event PaneClickedEventHandler PaneClickedEvent;

	void Awake()
	{
		foreach (Transform child in content.transform)
		{
			Destroy(child.gameObject);
		}
	}

	public void Init(GameMode gameMode, Party party)
	{
		this.party = party;
		foreach (UnitPane pane in panes)
		{
			Destroy(pane.gameObject);
		}
		panes.Clear();
		CheckAddDeletePanes();
	}

	List<Unit> GetUnits()
	{
		List<Unit> units = new List<Unit>();
		foreach (Hero hero in PlayerProfile.Instance.heroes)
		{
			units.Add(hero);
		}
		if (party.AllowMonsters)
		{
			units.AddRange(PlayerProfile.Instance.monsters);
		}
		if (party.AllowMachines)
		{
			units.AddRange(PlayerProfile.Instance.towerDefenses);
		}
		return units;
	}

	/// <summary>
	/// Adds panes for units the player got and removes those of units that are gone, then shows
	/// the list again.
	/// </summary>
	public void CheckAddDeletePanes()
	{
		List<Unit> units = GetUnits();
		for (int i = panes.Count - 1; i >= 0; i--)
		{
			if (!units.Contains(panes[i].unit))
			{
				Destroy(panes[i].gameObject);
				panes.RemoveAt(i);
			}
		}
		foreach (Unit unit in units)
		{
			if (panes.Find(pane => pane.unit == unit) == null)
			{
				panes.Add(CreatePane(unit));
			}
		}
		HideAndUpdatePanes();
	}

	UnitPane CreatePane(Unit unit)
	{
		UnitPane pane = Instantiate(unitPanePrefab);
		pane.transform.SetParent(content.transform, false);
		pane.gameObject.SetActive(true);
		pane.Init(250f, false);
		pane.ShowStatus(true);
		pane.ShowNotification(true);
		pane.SetUnit(unit);
		pane.OnBeginDragEvent += PaneBeginDrag;
		pane.OnEndDragEvent += PaneEndDrag;
		pane.OnDragEvent += PaneDrag;
		pane.ClickedEvent += PaneClicked;
		return pane;
	}

	/// <summary>
	/// Hides every pane, then shows again those of units not in the party, updated and in order
	/// (new units first, then by level).
	/// </summary>
	public void HideAndUpdatePanes()
	{
		foreach (UnitPane pane in panes)
		{
			pane.gameObject.SetActive(false);
		}
		panes.Sort(Compare);
		foreach (UnitPane pane in panes)
		{
			if (party.IsInParty(pane.unit.uid))
			{
				continue;
			}
			pane.gameObject.SetActive(true);
			pane.UpdateVis();
			pane.SetDisabled(party.ActivityPreventsBeingInParty(pane.unit));
			pane.transform.SetAsLastSibling();
		}
	}

	static int Compare(UnitPane a, UnitPane b)
	{
		if (a.unit.isNew != b.unit.isNew)
		{
			return a.unit.isNew ? -1 : 1;
		}
		if ((int)a.unit.level != (int)b.unit.level)
		{
			return ((int)b.unit.level).CompareTo((int)a.unit.level);
		}
		return a.unit.Name.CompareTo(b.unit.Name);
	}

	/// <summary>
	/// The units in the list, that is, those not in the party.
	/// </summary>
	public List<Unit> GetAvailableUnits()
	{
		List<Unit> units = new List<Unit>();
		foreach (UnitPane pane in panes)
		{
			if (!party.IsInParty(pane.unit.uid))
			{
				units.Add(pane.unit);
			}
		}
		return units;
	}

	/// <summary>
	/// The pane of the hero, or null while the hero isn't in the list.
	/// </summary>
	public UnitPane GetHeroPane(UnitCode unitCode)
	{
		return panes.Find(pane => pane.unit is Hero && pane.unit.unitCode == unitCode && pane.gameObject.activeSelf);
	}

	void PaneBeginDrag(UnitPane pane, PointerEventData eventData)
	{
		Vector2 delta = eventData.position - eventData.pressPosition;
		if (Mathf.Abs(delta.y / delta.x) >= scrollDirectionThreashold)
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

	void PaneDrag(UnitPane pane, PointerEventData eventData)
	{
		if (scrollingParent)
		{
			scrollContainer.OnDrag(eventData);
		}
	}

	void PaneEndDrag(UnitPane pane, PointerEventData eventData)
	{
		if (scrollingParent)
		{
			scrollingParent = false;
			scrollContainer.OnEndDrag(eventData);
		}
		else if (OnEndPaneDragEvent != null)
		{
			OnEndPaneDragEvent(pane, eventData);
		}
	}

	void PaneClicked(UnitPane pane)
	{
		if (!scrollingParent && PaneClickedEvent != null)
		{
			PaneClickedEvent(pane);
		}
	}
}
