/*
 * Turns a UI element into a tooltip source for the shared popup held by Menus. Pressing the
 * element shows the popup, and releasing it or leaving it hides the popup. Localization keys are
 * resolved once in Awake and replace the plain strings.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class MessagePopupDisplayer : MonoBehaviour, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler {

	public Vector3 messagePopupOffset;
	public string titleStr;
	public string messageStr;
	public string titleLocStr; //if set it will override hard coded von titleStr 
	public string messageLocStr;//if set it will override hard coded von messageStr
	public bool active = true;

	/// <summary>
	/// A localization key that is set replaces the serialized string. This runs only once, so later
	/// changes to a key have no effect.
	/// </summary>
	void Awake()
	{
		if(!string.IsNullOrEmpty(messageLocStr))
		{
			messageStr = Localization.Instance.GetText (messageLocStr);
		}
		if(!string.IsNullOrEmpty(titleLocStr))
		{
			titleStr = Localization.Instance.GetText (titleLocStr);
		}
	}

	/// <summary>
	/// Leaving the element is handled like a release, so the tooltip cannot stay open after the
	/// pointer moves away.
	/// </summary>
	public void OnPointerExit(PointerEventData data)
    {
		OnPointerUp (data);
    }

	public void OnPointerDown(PointerEventData data)
	{
		ShowMsg ();
	}

	public void OnPointerUp(PointerEventData data)
	{
		HideMsg ();
	}

	public void ShowMsg()
	{
		// Tooltips are shown only in the scene named "MenusScene".
		if(SceneManager.GetActiveScene().name != "MenusScene"){
			return;
		}
		
		if(!active)return;
		// Nothing is shown when both the title and the message are null or empty.
		if(titleStr == null || titleStr == string.Empty){
			if(messageStr == null || messageStr == string.Empty){
				return;
			}
		}
		// The popup is placed at this element's x and y plus the offset. The offset's z is ignored
		// and the element's own z is kept.
		Menus.Instance.messagePopup.gameObject.transform.position = new Vector3( gameObject.transform.position.x + messagePopupOffset.x, gameObject.transform.position.y + messagePopupOffset.y, gameObject.transform.position.z);
		Menus.Instance.messagePopup.ShowMessage(messageStr,titleStr,2f,2f);
    }

	public void HideMsg()
	{
		//to fix error when end play mode while button in tooltip down
		if(SceneManager.GetActiveScene().name == "NewBattle"){
			return;
		}
		// Menus.Instance may already be gone, for example during teardown, so it is checked before
		// hiding.
		if (Menus.Instance != null) {
			Menus.Instance.messagePopup.HideMessage ();
		}
    }
}
