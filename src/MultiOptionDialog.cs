/*
 * Builds a modal list of buttons at runtime, one per MultiOption. Each button closes the dialog
 * and then runs the option's action. Old buttons are destroyed each time the dialog is shown and
 * each time it is closed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using TMPro;
using UnityEngine.Events;

/// <summary>
/// Pairs a button label with an optional action to run when that button is pressed.
/// </summary>
public class MultiOption
{
	public string name;
	public UnityAction callFunction;

	public MultiOption(string name, UnityAction callFunction)
	{
		this.name = name;
		this.callFunction = callFunction;
	}
}

public class MultiOptionDialog : Menu {
	
	public Button backBtn;

	public Text descTxt;

	public GameObject btnParent;

	public GameObject btnPrefab;

	void Awake()
	{
		backBtn.onClick.AddListener (BackClicked);
	}

    public void ShowForOptions(string message, List<MultiOption> options){
		Show ();
		descTxt.text = message;
		ClearOld ();

		foreach(MultiOption opt in options)
		{
			GameObject newBtn = GameObject.Instantiate (btnPrefab);
			newBtn.transform.SetParent(btnParent.transform, false);


			Button butn = newBtn.GetComponent<Button> ();
			// Close is registered first, so the dialog clears and hides before the option's own
			// action runs, because onClick calls its listeners in the order they were added.
			butn.onClick.AddListener (BtnClicked);

			if (opt.callFunction != null) {
				butn.onClick.AddListener (opt.callFunction);
			}

			// The prefab must have a child named "Text" with a TextMeshProUGUI component, or this
			// line throws.
			TextMeshProUGUI label = newBtn.transform.Find ("Text").gameObject.GetComponent<TextMeshProUGUI> ();
			label.text = opt.name;
		}
	}
	
	 /// <summary>
	 /// Unity's Destroy is deferred to the end of the frame, so old children are still present
	 /// during the current frame.
	 /// </summary>
	 void ClearOld(){
		foreach(Transform child in btnParent.transform)
        {
			GameObject.Destroy(child.gameObject);
		}
	}

	 void Close(){
		ClearOld ();
		Hide ();
	}
	
	void BtnClicked(){
		Close ();
	}
	
	public override void BackClicked(){
		Close ();
	}    
}
