/*
 * Shows a text dialog split into pages at newline characters, drawing each page through one of two
 * shared layouts chosen by location. Show stores the icons, pages and button label, shows the
 * first page and returns the layout in use. Next walks the remaining pages, and once past the last
 * page it asks the layout to close and advances the owning animator. Clicks are ignored while the
 * layout is in transition or while a 0.75 second lock is running; the lock restarts on every page
 * and drains in Update. Hide closes the dialog through the same layout call.
 */
using UnityEngine;
using UnityEngine.UI;

public class BDialogPanel : MonoBehaviour {
    public BSharedDialogPanel baseLayout,topLayout;
    public Animator animator;
    public string[] textPages;
    public int pageIndex;
    private BSharedDialogPanel activeLayout;
    private string buttonMsg;
    float lockClickCountdown;
    float lockClickDuration=0.75F;

    bool displayingSharedDialog;
    BDialogIcon dlgLeftIcon;
    BDialogIcon dlgRightIcon;

    public void OnUseGems() {
        SoundManager.PlaySFX(AudioEffectType.UI_CLICK1);
        var gems=DataAsset.Instance.def.formulas.barbarianJoinNowGemCost;

        Menus.Instance.buyConfirmDialog.AddPurchaseSuccessEvent(PurchaseSuccess);

        Menus.Instance.buyConfirmDialog.ShowPurchase("Barbarian: Ready now!", gems,
            CurrencyType.Metal,false,AnalyticsManager.VideoRewardType.Interstitial,15);

        lockClickCountdown=0;



        animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
        activeLayout.BuyNowClicked();
    }
    void PurchaseSuccess() {

    }

    public void Awake() {

    }

    public void Update() {
        lockClickCountdown -= Time.deltaTime;
    }

    public void Next() {
        // A click during a layout transition is dropped without touching the lock or the page.
        if(activeLayout!=null&&activeLayout.inTransition)
            return;

        // A zero time scale makes Time.deltaTime zero, so the lock would never run out; clicks
        // while paused bypass it.
        bool timePaused=Time.timeScale==0;

        if(!timePaused&&lockClickCountdown>0)
            return;

        // With text "A\nB", Show displays A and sets pageIndex to 1, and a click displays B and
        // sets it to 2. The next click finds 2 >= 2 and closes the dialog, but only once the
        // layout's close countdown has run out.
        if(pageIndex>=textPages.Length) {
            if(activeLayout.closeCountdown<=0) {
                activeLayout.Next();
                animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);

                Debug.Log("should call once");
            }
        }
        else {
            lockClickCountdown=lockClickDuration;
            ShowActiveLayout();
            pageIndex++;
        }
    }

    /// <summary>
    /// text and buttonMsg must be non-null; text with no newline gives a single page.
    /// </summary>
    public BSharedDialogPanel Show(BDialogIcon dlgLeftIcon, BDialogIcon dlgRightIcon, string text,
        string buttonMsg,DialogLocation location, bool showGemPurchase=false) {
        lockClickCountdown=lockClickDuration;

        this.dlgLeftIcon=dlgLeftIcon;
        this.dlgRightIcon=dlgRightIcon;
        this.textPages=text.Split("\n".ToCharArray());
        this.pageIndex=0;

        // The top location never shows icons, whatever the caller passed in.
        if(location==DialogLocation.Top) {
            this.dlgLeftIcon=BDialogIcon.None;
            this.dlgRightIcon=BDialogIcon.None;
        }

        var layout=location==DialogLocation.Top ? topLayout : baseLayout;
        activeLayout=layout;


        topLayout.panel.gameObject.SetActive(topLayout==activeLayout);
        baseLayout.panel.gameObject.SetActive(baseLayout==activeLayout);

        // An empty label becomes "Next", and every label then gets "..." appended, so "Continue"
        // shows as "Continue...".
        if(buttonMsg.Length==0) {
            buttonMsg="Next";
        }
        buttonMsg+="...";
        this.buttonMsg=buttonMsg;

        ShowActiveLayout();
        // pageIndex counts the pages already shown, so it is 1 after the first page.
        pageIndex++;

        if(layout.btnUseGems!=null)
            layout.btnUseGems.gameObject.SetActive(showGemPurchase);

        gameObject.SetActive(true);
        layout.panel.gameObject.SetActive(true);

        return activeLayout;
    }

    /// <summary>
    /// Reads the page at pageIndex, so callers increment the index only after calling this.
    /// </summary>
    void ShowActiveLayout() {
        activeLayout.Show(dlgLeftIcon,dlgRightIcon,textPages[pageIndex],this.buttonMsg);
    }

    /// <summary>
    /// activeLayout is set only by Show, so Show must run first.
    /// </summary>
    public void Hide() {
        activeLayout.Next();
    }
}
