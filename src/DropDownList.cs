using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class DropDownList : MonoBehaviour {

	public Text selectedItemTxt;
	public GameObject list; // The actual list object that contains the listItems.
	public Transform upperLayer; // basically the canvas
	public GameObject listItemPrefab;
	private string selectedTitle;
	private object selectedData;

	// Callback when a list item is clicked.  Use this to do something.
	public delegate void ListItemClickCallback(string itemTitle, object callbackData);

	void Awake () {
		list.SetActive(false);
		list.transform.parent = upperLayer;
		GetComponent<Button>().onClick.AddListener(ListBtnClicked);
		// destroy all children
		foreach(Transform child in list.transform) {
			Destroy(child.gameObject);
		}
	}

	private void ListBtnClicked() {
		// show/hide the list
		list.gameObject.SetActive(!list.gameObject.activeSelf);
		list.transform.position = this.transform.position;
		ActivateScrollRect();
	}

	// Add a new list item
	public void AddListItem(string itemTitle, object callbackData) {
		// Create the panel for the list item
		GameObject go = Instantiate(listItemPrefab);
		go.transform.SetParent(list.transform, false);
		go.SetActive(true);
		go.GetComponent<Button>().onClick.AddListener(() => {
			ListItemClicked(itemTitle, callbackData);
		});
		go.GetComponentsInChildren<Text>(true)[0].text = itemTitle;
	}

	// List item clicked
	private void ListItemClicked(string itemTitle, object itemData) {
		this.selectedTitle = itemTitle;
		this.selectedData = itemData;
		selectedItemTxt.text = itemTitle;
		list.SetActive(false);
		DeactivateScrollRect();
	}

	// The title of the selected item
	public string GetSelectedTitle() {
		return selectedTitle;
	}

	// The data of the selected item
	public object GetSelectedData() {
		return selectedData;
	}

	// Enable the scroll rect and point it at the list
	private void ActivateScrollRect() {
		upperLayer.gameObject.GetComponent<ScrollRect>().enabled = true;
		upperLayer.gameObject.GetComponent<ScrollRect>().content = list.gameObject.GetComponent<RectTransform>();
		upperLayer.gameObject.GetComponent<Text>().enabled = true;
	}

	// Disable the scroll rect once the list is closed
	private void DeactivateScrollRect() {
		upperLayer.gameObject.GetComponent<ScrollRect>().enabled = false;
		upperLayer.gameObject.GetComponent<Text>().enabled = false;
	}
}
