/*
 * Spawns a one-button message box from a Resources prefab. Pressing OK invokes OnComplete, if it
 * is set, and then destroys the popup.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class NativePopup : MonoBehaviour 
{
	public TextMeshProUGUI titleTxt;
	public TextMeshProUGUI messageTxt;
	public Button okBtn;
	public TextMeshProUGUI okBtnTxt;

	public System.Action OnComplete;

	public static NativePopup Create(string title, string message, string ok)
	{
		// The prefab is loaded from the Resources path "Menus/Global/NativePopup" on every call.
		GameObject popupPrefab = Resources.Load<GameObject>("Menus/Global/NativePopup");
		GameObject newPopup = GameObject.Instantiate(popupPrefab);
		NativePopup popup = newPopup.GetComponent<NativePopup>();
		popup.titleTxt.text=title;
		popup.messageTxt.text = message;
		popup.okBtnTxt.text = ok;
		return popup;
	}

	void Awake()
	{
		okBtn.onClick.AddListener (OkBtnClicked);
	}

	void OkBtnClicked()
	{
		if (OnComplete != null) 
		{
			OnComplete.Invoke ();
		}
		// The popup removes itself after the callback, so each instance can be confirmed only
		// once.
		Destroy (gameObject);
	}

}
