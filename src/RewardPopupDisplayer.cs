/*
 * Shows a message object only while the pointer is held on this element. It hides the message on
 * release, when the pointer leaves, and at Awake.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class RewardPopupDisplayer : MonoBehaviour, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{
	public GameObject msgObj;
	public void Awake()
    {
		// Hidden at startup so the message only appears after a press.
		HideMsg();
	}

	public void OnPointerExit(PointerEventData data)
    {
		HideMsg();
	}

	public void OnPointerDown(PointerEventData data)
    {
		ShowMsg();
	}

	public void OnPointerUp(PointerEventData data)
    {
		HideMsg();
	}

    private void HideMsg()
    {
        msgObj.SetActive(false);
    }

    private void ShowMsg()
    {
        msgObj.SetActive(true);
    }
}
