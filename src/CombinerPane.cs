/*
 * Shows one combining slot. Awake creates an object pane as a child of this slot. SetItem then
 * fills that pane, the glow and the bonus badge, or hides them all when given null. A click is
 * passed on through ClickedEvent, with this pane as the argument.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using Secure;
using DG.Tweening;

public class CombinerPane : MonoBehaviour 
{
	public Button myBtn;
	public GameObject glowThings;
	public float objectPaneScale = .57f;
	public GameObject objectPanePrefab;	
	public GameObject bonusObj;
	public TMPro.TextMeshProUGUI bonusLabel;

	private ObjectPaneVis objectPaneVis;
	private CombineItem item;
	
	public delegate void PaneClickedEventHandler(CombinerPane pane);
	public event PaneClickedEventHandler ClickedEvent;

	//-------
	private void Awake()
	{
		
		myBtn.onClick.AddListener(PaneClicked);

		GameObject go = Instantiate(objectPanePrefab);
		go.transform.SetParent(this.transform, false);
		objectPaneVis = go.GetComponent<ObjectPaneVis>();
		objectPaneVis.scale = objectPaneScale;
		
		// Moved to last sibling so the badge draws over the object pane created just above it.
		bonusObj.transform.SetAsLastSibling();
	}
	//-------
	public void SetItem(CombineItem item, CombineItem combineItem)
	{
		this.item = item;
		
		if (item == null)
		{
			objectPaneVis.gameObject.SetActive(false);
			glowThings.SetActive(false);
			bonusObj.SetActive(false);
		}
		else
		{
			objectPaneVis.gameObject.SetActive(true);
			objectPaneVis.SetObject(item);
			glowThings.SetActive( true );

			// The badge shows only for a positive multiplier. The "0%" format turns 0.25 into
			// "+25%".
			bonusObj.SetActive(item.GetBonusMultiplier(combineItem) > 0);
			bonusLabel.text = "+" + item.GetBonusMultiplier(combineItem).ToString("0%") ;
		}
	}
	//-------
	public CombineItem GetItem()
	{
		return item;
	}
	//--------
	public void PaneClicked()
	{
		if (ClickedEvent != null)
			ClickedEvent(this);
			
	}

}
