/*
 * A defence slot in the UI that creates its own unit pane child on wake and re-raises drop, drag
 * and click input as its own events. Each event passes this slot, so listeners can tell which slot
 * fired. Awake must finish before drags can arrive, because it is where the child's drag events
 * are wired to PaneBeginDrag and PaneEndDrag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class TowerDefencePane : MonoBehaviour, UnityEngine.EventSystems.IDropHandler
{
    public delegate void TowerDefencePaneEventHandler(TowerDefencePane pane, PointerEventData eventData);

    public delegate void ClickedEventHandler(TowerDefencePane pane);

    public UnitPane unitPanePrefab;

    [HideInInspector]
    public UnitPane unitPane;

    [HideInInspector]
    public int posIndex;

    public TextMeshProUGUI lblText;

    private void Awake()
    {
        lblText.text = Localization.Instance.GetText("Tower.MainDlg.EmptyDefenseSlot");
        unitPane = Instantiate(unitPanePrefab);
        unitPane.transform.SetParent(this.transform, false);
        unitPane.gameObject.SetActive(true);
        unitPane.OnBeginDragEvent += PaneBeginDrag;
        unitPane.OnEndDragEvent += PaneEndDrag;
        // Lets code that holds only the unit pane find the slot that owns it.
        unitPane.extraData = this;
        // Sizes the child pane to this slot's width.
        unitPane.Init(this.GetComponent<RectTransform>().sizeDelta.x, true);
        unitPane.ShowNotification(true);
        // Turns off the child's own click handling, so clicks are handled only through this slot's
        // Button listener.
        unitPane.GetComponent<Button>().enabled = false;
        this.GetComponent<Button>().onClick.AddListener(PaneClicked);
    }

    public event TowerDefencePaneEventHandler OnDropEvent;

    public void OnDrop(PointerEventData eventData)
    {
        if (OnDropEvent != null)
        {
            OnDropEvent(this, eventData);
        }
    }

    public event TowerDefencePaneEventHandler OnBeginDragEvent;

    void PaneBeginDrag(UnitPane pane, PointerEventData eventData)
    {
        if (OnBeginDragEvent != null)
        {
            OnBeginDragEvent(this, eventData);
        }
    }

    public event TowerDefencePaneEventHandler OnEndDragEvent;

    void PaneEndDrag(UnitPane pane, PointerEventData eventData)
    {
        if (OnEndDragEvent != null)
        {
            OnEndDragEvent(this, eventData);
        }
    }

    public event ClickedEventHandler ClickedEvent;

    private void PaneClicked()
    {
        if (ClickedEvent != null)
        {
            ClickedEvent(this);
        }
    }
}
