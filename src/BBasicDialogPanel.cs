/*
 * Runs a paged tutorial dialog from a list of localization keys and shows one key per page through
 * one of two shared layouts. Show picks the layout from the first key, resets the page counter and
 * shows the first page. Each Next call then shows the following key until the list runs out, and
 * after that it triggers the layout's end animation once. A 0.75 second countdown is restarted on
 * every page and drained in Update, and clicks that arrive before it runs out are ignored.
 * OnUseGems opens the purchase confirmation and moves the owning animator on.
 */
using UnityEngine;
using System.Collections.Generic;


public class BBasicDialogPanel : MonoBehaviour {
    public BBasicSharedDialogPanel baseLayout,topLayout;
    public Animator animator;
    public List<string> localizationKeys;
    public int pageIndex;
    private BBasicSharedDialogPanel activeLayout;
    /// <summary>
    /// Seconds left before Next accepts another click. ShowNextPage resets it, OnUseGems clears it,
    /// and while idle it keeps falling below zero, which just means unlocked.
    /// </summary>
    float lockClickCountdown;
    float lockClickDuration=0.75F;

    /// <summary>
    /// True while either layout's object is active in the hierarchy, whichever one Show chose.
    /// </summary>
    public bool IsDisplaying() {
        return baseLayout.gameObject.activeInHierarchy||topLayout.gameObject.activeInHierarchy;
    }

    public void OnUseGems() {
        SoundManager.PlaySFX(AudioEffectType.UI_CLICK1);
        var gems=DataAsset.Instance.def.formulas.barbarianJoinNowGemCost;

        // The confirm dialog is given PurchaseSuccess as its success callback before it is shown.
        Menus.Instance.buyConfirmDialog.AddPurchaseSuccessEvent(PurchaseSuccess);

        Menus.Instance.buyConfirmDialog.ShowPurchase("Barbarian: Ready now!", gems,
            CurrencyType.Metal,false,AnalyticsManager.VideoRewardType.Interstitial,15);

        // Zeroing the lock lets the very next click through after the purchase prompt.
        lockClickCountdown=0;

        animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
        activeLayout.animator.SetTrigger("TriggerTutorialEnd");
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

        // With a time scale of zero, Time.deltaTime is zero and Update never drains the lock, so
        // while paused the lock is ignored and the dialog can still advance.
        bool timePaused=Time.timeScale==0;

        if(!timePaused&&lockClickCountdown>0)
            return;

        // pageIndex already points past the page on screen. With three keys, Show shows key 0 and
        // leaves the index at 1, and two clicks show keys 1 and 2 and leave it at 3. The next
        // click finds 3 equal to Count, triggers the end animation and sets the index to 4. After
        // that neither branch matches and clicks do nothing.
        if(pageIndex==localizationKeys.Count) {
            pageIndex++;
            activeLayout.animator.SetTrigger("TriggerTutorialEnd");
        }
        else if(pageIndex<localizationKeys.Count) {

            ShowNextPage();
        }
    }

    /// <summary>
    /// The list needs at least one entry, because element 0 is read to choose the layout.
    /// </summary>
    public void Show(List<string> localizationKeys, Animator tutorialAnimator) {
        this.localizationKeys=localizationKeys;

        pageIndex=0;
        var key=localizationKeys[0];
        // Only this one key puts the dialog in the top layout; any other first key uses the base
        // layout.
        var showRight=key=="FirstTimeEventDialog.FighterCanUseSoulSkill";
        var layout=showRight ? topLayout : baseLayout;
        activeLayout=layout;


        // Only the chosen layout's panel stays active, which hides whichever panel a previous
        // dialog used.
        topLayout.panel.gameObject.SetActive(topLayout==activeLayout);
        baseLayout.panel.gameObject.SetActive(baseLayout==activeLayout);



        ShowNextPage();

        gameObject.SetActive(true);
        layout.panel.gameObject.SetActive(true);
    }
    void ShowNextPage() {
        // Each page restarts the click lock, so a quick double click can't skip the page that was
        // just shown.
        lockClickCountdown=lockClickDuration;
        var baseKey=localizationKeys[pageIndex];
        // A null or empty key is only logged, and the lookups below still run with it.
        if(string.IsNullOrEmpty(baseKey)) {
            Debug.LogError("Missing key "+baseKey);
        }
        var text=Localization.Instance.GetText(baseKey+"");
        // A per-key label, the key followed by ".NextText", comes first; when that lookup gives
        // empty text, the generic tutorial label is used.
        var buttonMsg=Localization.Instance.GetText(baseKey+".NextText",string.Empty);
        if(buttonMsg.Length==0) {
            buttonMsg=Localization.Instance.GetText("TutorialDlg.Next");
        }
        var iconDef=Secure.PlayerProfile.Instance.data.def.tutorial.GetDialogIcons(baseKey);
        var leftIcon=iconDef.leftIcon;
        var rightIcon=iconDef.rightIcon;
        // When the layout has a gem button, it is visible only on the page for this key and hidden
        // on every other page.
        var showGemPurchase=(baseKey=="TutorialDialog.BarbarianClickedWaiting");
        if(activeLayout.btnUseGems!=null)
            activeLayout.btnUseGems.gameObject.SetActive(showGemPurchase);

        // The layout gets the index before it is incremented, so the first page arrives as index
        // 0, which the layout treats as the start of the dialog.
        activeLayout.Show(leftIcon,rightIcon,text,buttonMsg,pageIndex,localizationKeys.Count);

        pageIndex++;
    }
}
