/*
 * Menu root that shows and hides its object and raises ShowEvent and HideEvent. ShowEvent fires
 * only if the object was inactive in the hierarchy, whereas Hide always deactivates and raises
 * HideEvent, even when the menu is already hidden.
 */
using UnityEngine;
using UnityEngine.UI;
#pragma warning disable 0108
using TMPro;
using UnityEngine.EventSystems;

public class BMenu : MonoBehaviour {
    public delegate void ShownEventHandler();
    public event ShownEventHandler ShowEvent;

    public delegate void HideEventHandler();
    public event HideEventHandler HideEvent;

    public void Show() {
        if(!gameObject.activeInHierarchy) {
            gameObject.SetActive(true);
            if(ShowEvent!=null) {
                ShowEvent();
            }
        }
    }
    public void Hide() {

        gameObject.SetActive(false);
        if(HideEvent!=null) {
            HideEvent();
        }
    }
}
