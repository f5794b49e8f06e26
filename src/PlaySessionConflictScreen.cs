/*
 * Shows a blocking full-screen notice, either for a play-session conflict or for no connection. It
 * is created from a Resources prefab and kept across scene loads. The menu is made non-interactive
 * and time is frozen, so the player cannot continue from the current state.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PlaySessionConflictScreen : MonoBehaviour
{
    /// <summary>
    /// This static flag makes Create a no-op after the first call, so at most one screen exists.
    /// Nothing here resets it.
    /// </summary>
    public static bool created = false;
	public TextMeshProUGUI titleTxt;
    public TextMeshProUGUI messageTxt;

    public static void Create(bool forSessionConflict = true)
    {
        if(created){
            return;
        }
		GameObject popupPrefab = Resources.Load<GameObject>("Menus/Global/PlaySessionConflictScreen");
		GameObject newPopup = GameObject.Instantiate(popupPrefab);
        // The screen is kept across scene loads, so a scene change cannot dismiss it.
        DontDestroyOnLoad(newPopup);
        PlaySessionConflictScreen window = newPopup.GetComponent<PlaySessionConflictScreen>();
        window.Init(forSessionConflict);
        created = true;

    }

    private void Init(bool forSessionConflict)
    {
        if (forSessionConflict)
        {
            // The second argument is the fallback text used when the key has no translation.
            titleTxt.text = Localization.Instance.GetText("PlaySessionConflictDlg.Title", "Play Session Conflict");
            messageTxt.text = Localization.Instance.GetText("PlaySessionConflictDlg.Message", "This Account is active on another browser, tab or window.\nTo continue play please close the other instances of Tower Keepers and refresh the page.");
        } else {
            titleTxt.text = Localization.Instance.GetText("PlaySessionConflictDlg.Offline", "Offline");
            messageTxt.text = Localization.Instance.GetText("PlaySessionConflictDlg.NoInternetConnection", "No Internet connection detected.\nTo continue play check your connection to the Internet and refresh the page.");
        }
        if (Menus.Instance != null)
        {
            Menus.Instance.SetCurrentMenuInteractable(false);
        }
        
        // A time scale of 0 stops scaled time, which halts gameplay driven by deltaTime and by
        // animations that use scaled time.
        Time.timeScale = 0f;
    }
}
