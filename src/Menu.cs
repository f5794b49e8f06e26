using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Renromex;

public class Menu : MonoBehaviour
{
    public bool isDialog = false; // if is a dialog, its parent will hide but gameobject stays
    public bool hideBG = false;
    public bool hidesTopBar = false; // Hide topbar on show, can still be changed by other menus
    public bool disablesTopBar = false; // Disable Topbar on show, can still be changed by other menus
    public bool setsDisplayCurrencies = true; // change display currencies on show, if false, doesn't reset to default currencies
    public List<CurrencyType> displayCurrencies;
    [HideInInspector]
    public Menu parentMenu = null;

    #region actions
    protected void Show()
    {
        Menus.Instance.ShowMenu(this);
    }

    protected void Hide()
    {
        SoundManager.PlaySFX(AudioEffectType.UI_CLICK1, 1.0f);
        Menus.Instance.messagePopup.HideMessage();
        Menus.Instance.chestContentsPopup.Hide();
        Menus.Instance.CloseMenu(this);
        Resources.UnloadUnusedAssets();
    }

    public virtual void BackClicked()
    {
    }

    public virtual void ReturnShow(Menu menuReturnedFrom)
    {
    }

    public void SetInteractable(bool yes)
    {
        CanvasGroup canvasgroup = this.GetComponent<CanvasGroup>();
        if (canvasgroup != null)
        {
            canvasgroup.interactable = yes;
        }
    }
    public bool IsInteractable()
    {
        CanvasGroup canvasgroup = this.GetComponent<CanvasGroup>();
        if (canvasgroup != null)
        {
            return canvasgroup.interactable;
        }
        return true;
    }
    #endregion

    protected virtual void Update()
    {
    }
}
