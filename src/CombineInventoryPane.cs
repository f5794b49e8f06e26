/*
 * Shows one inventory item as a clickable pane: Awake spawns an object pane child to draw the
 * item, SetItem fills that child and a bonus badge, and a click raises ClickedEvent with the pane
 * itself so the owner can read its item.
 */
using UnityEngine;
using UnityEngine.UI;
using Secure;
using Beebyte.Obfuscator;

public class CombineInventoryPane : MonoBehaviour
{
	public Button myBtn;
	
	public GameObject objectPanePrefab;
	public float objectPaneScale = 0.7575f;
	
	public GameObject bonusObj;
	public TMPro.TextMeshProUGUI bonusLabel;
	
	public delegate void PaneClickedEventHandler(CombineInventoryPane pane);
	public event PaneClickedEventHandler ClickedEvent;

	private ObjectPaneVis objectPaneVis;

	[HideInInspector]
	public CombineItem item;
	
	private void Awake()
	{
		myBtn.onClick.AddListener(PaneClicked);
		
		GameObject objectPane = Instantiate(objectPanePrefab);
		objectPane.transform.SetParent(transform, false);
		
		objectPaneVis = objectPane.GetComponent<ObjectPaneVis>();
		objectPaneVis.scale = objectPaneScale;

        // Moved last so the badge draws above the object pane just added as a child.
        bonusObj.transform.SetAsLastSibling();
	}
	
	public void SetItem(CombineItem item, CombineItem combineItem)
	{
		this.item = item;
		
		// A null item hides both the picture and the badge.
		if(item == null)
		{
			objectPaneVis.gameObject.SetActive(false);
			bonusObj.SetActive(false);
		}
		else
		{
			objectPaneVis.gameObject.SetActive(true);
			objectPaneVis.SetObject(item);
            // The badge shows only for a positive bonus against the target; "0%" formats a
            // fraction, so 0.25 becomes +25%.
            bonusObj.SetActive(item.GetBonusMultiplier(combineItem) > 0);
            bonusLabel.text = "+" + item.GetBonusMultiplier(combineItem).ToString("0%");
        }
	}
	
	public ObjectPaneVis GetObjectPaneVis()
	{
		return objectPaneVis;
	}
	
	public void PaneClicked()
	{
		if (ClickedEvent != null)
			ClickedEvent(this);
	}

}
