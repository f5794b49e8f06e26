using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


//unitpane is simply a shell containing a unitpanevis
//the unitpane handles off click, drag, and interaction stuff
//the unitpane vis handles the visual stuff, text, images, etc
public class UnitPane : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler{
    public delegate void UnitPaneClickedEventHandler(UnitPane pane);
    public delegate void UnitPaneEventHandler(UnitPane pane, PointerEventData eventData);

    const float defaultVisSize = 330f;   //default size of the vis

    public UnitPaneVis unitPaneVisPrefab;

    [HideInInspector]
    public Unit unit;
    [HideInInspector]
    public UnitPaneVis unitPaneVis = null;

    [HideInInspector]
    public bool disabled = false;

    [HideInInspector]
    public object extraData;//can be used to store temporary data

    public event UnitPaneEventHandler OnBeginDragEvent; 
    public event UnitPaneEventHandler OnEndDragEvent; 
    public event UnitPaneEventHandler OnDragEvent;
    public event UnitPaneClickedEventHandler ClickedEvent;

    void Awake()
    {
        GetComponent<Button>().onClick.AddListener(PaneClicked);

        //create the panevis
        unitPaneVis = Instantiate<UnitPaneVis>(unitPaneVisPrefab);
        unitPaneVis.transform.SetParent(this.transform, false);
    }

    public void Init(float size = defaultVisSize, bool flipX = false)
    {
        GetComponent<RectTransform>().sizeDelta = new Vector2(size, size);
        unitPaneVis.Init(flipX, size / defaultVisSize);
    }

    public void ShowStatus(bool value)  //whether to show extra info like the level and exp stuff
    {
        unitPaneVis.ShowStatus(value);
    }

    public void ShowNotification(bool value)    //shows the new and promote status
    {
        unitPaneVis.ShowNotification(value);
    }

    public void SetUnit(Unit unit)
    {
        this.unit = unit;
        unitPaneVis.SetUnit(unit);
    }

    public void UpdateVis()
    {
        unitPaneVis.UpdateVis();
    }

    #region TowerPane stuff without Drag
    public void SetDisabled(bool value)
    {
        if (disabled == value)
            return;

        disabled = value;

        unitPaneVis.SetDisabledView(value);
    }
    #endregion
    #region Drag Stuff
    public void OnBeginDrag(PointerEventData eventData)
    {
        if (OnBeginDragEvent != null)
            OnBeginDragEvent(this, eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (OnEndDragEvent != null)
            OnEndDragEvent(this, eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (OnDragEvent != null)
            OnDragEvent(this, eventData);
    }
    #endregion

    void PaneClicked()
    {
        unitPaneVis.SetUnitSeen();

        if (ClickedEvent != null)
            ClickedEvent(this);
    }
}
