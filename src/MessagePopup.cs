/*
 * Shows a tooltip panel by activating it and filling in its message and optional title.
 * HideMessage just deactivates the whole panel.
 */
using UnityEngine;
using TMPro;

public class MessagePopup : MonoBehaviour 
{
	public TextMeshProUGUI titleTxt;
	public TextMeshProUGUI msgTxt;

	public void ShowMessage(string msg, string title=null,float stayTime = 2f,float fadeTime = 2f)
	{
		gameObject.SetActive(true);
        msgTxt.text = msg;

        // A null or empty title hides the title object, so only the message shows.
        if (title == null || title == string.Empty) {
			titleTxt.gameObject.SetActive (false);
		} else {
			titleTxt.gameObject.SetActive (true); 
            titleTxt.text = title;
        }
	}
	
	public void HideMessage()
	{
		gameObject.SetActive (false);
	}
}
