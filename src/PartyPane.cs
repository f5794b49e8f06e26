/*
 * Represents one party slot. Awake creates the slot's child UnitPane and points that pane's
 * extraData back at the slot. Drags on the child and drops on the slot are raised as the slot's
 * own events, with the slot as sender. While the slot is locked, it raises no drag, drop or click
 * events.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class PartyPane : MonoBehaviour, IDropHandler
{
	public TextMeshProUGUI slotText;
	public UnitPane unitPanePrefab;
	public GameObject lockedObj;
	public TextMeshProUGUI lockedTxt;
	
	[HideInInspector]
	public UnitPane unitPane;
	[HideInInspector]
	public int slotNumber;
	
	bool locked;
	
	void Awake()
	{
		unitPane = Instantiate(unitPanePrefab);
		unitPane.transform.SetParent(transform, false);
		unitPane.gameObject.SetActive(true);
		unitPane.Init(192.0F, false);
		unitPane.ShowNotification(true);
		unitPane.OnBeginDragEvent += PaneBeginDrag;
		unitPane.OnEndDragEvent += PaneEndDrag;
		unitPane.extraData = this;
		// The child's Button is turned off so that clicks reach the slot's own Button and
		// PaneClicked.
		unitPane.GetComponent<Button>().enabled = false;
		GetComponent<Button>().onClick.AddListener(PaneClicked);
		
		lockedTxt.text = Localization.Instance.GetText("PartyDlg.SlotLocked");
	}

	public Unit Unit 
	{
		get 
		{
			return unitPane.unit;
		}
	}
	
	public void Init(int slotNumber)
	{
		this.slotNumber = slotNumber;
	}
	
	public void SetUnit(Unit unit)
	{
		unitPane.SetUnit(unit);
	}
	
	public void UpdateVis()
	{
		unitPane.UpdateVis();
	}
	
	/// <summary>
	/// Shows or hides the lock overlay and turns event forwarding off or back on.
	/// </summary>
	public void SetLocked(bool value)
	{
		locked = value;
		lockedObj.SetActive(value);
	}
	
	public event PartyPaneEventHandler OnDropEvent;
	public void OnDrop(PointerEventData eventData)
	{
		if (locked) return;
		
		if (OnDropEvent != null)
		{
			OnDropEvent(this, eventData);
		}
	}
	
	public event PartyPaneEventHandler OnBeginDragEvent;
	void PaneBeginDrag(UnitPane pane, PointerEventData eventData)
	{
		if (locked) return;
		if (OnBeginDragEvent != null)
		{
			OnBeginDragEvent(this, eventData);
		}
	}
	
	public event PartyPaneEventHandler OnEndDragEvent;
	void PaneEndDrag(UnitPane pane, PointerEventData eventData)
	{
		if (locked) return;
		if (OnEndDragEvent != null)
		{
			OnEndDragEvent(this, eventData);
		}
	}
	
	public delegate void PartyPaneEventHandler(PartyPane pane, PointerEventData eventData);
	
	public event ClickedEventHandler ClickedEvent;
	public delegate void ClickedEventHandler(PartyPane pane);
	/// <summary>
	/// Clicks on locked or empty slots are ignored; otherwise the unit is marked as seen before
	/// ClickedEvent is raised.
	/// </summary>
	void PaneClicked()
	{
		if (locked || unitPane.unit == null) return;
		
		unitPane.unit.SetSeen(null);
		if (ClickedEvent != null)
		{
			ClickedEvent(this);
		}
	}
}
