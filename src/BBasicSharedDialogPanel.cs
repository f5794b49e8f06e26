/*
 * Displays one page of a tutorial dialog with optional left and right icons, and drives an
 * Animator through start, swap and end transitions. Show records the page and compares the new
 * icons with the stored ones. On the first page it refreshes at once and plays the start
 * animation. When the icons changed, it plays the swap animation and leaves the refresh to
 * OnSwapImages. Otherwise only the text is updated. OnEndComplete clears the stored state, hides
 * the panel and advances the tutorial animator.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class BBasicSharedDialogPanel : MonoBehaviour {
    public Animator animator,tutorialAnimator;
    public RectTransform panel;
    public Image        imgIconLeft,imgIconRight;
    public TextMeshProUGUI lblText;
    public TextMeshProUGUI lblNextMsg;
    public Button        btnUseGems;
    public Button        btnNext;
    int pageIndex,pageCount;
    /// <summary>
    /// Icons currently on screen; Show compares incoming icons with these to decide whether a swap
    /// animation is needed.
    /// </summary>
    BDialogIcon leftIcon=BDialogIcon.None;
    BDialogIcon rightIcon=BDialogIcon.None;

    /// <summary>
    /// Text is held here so RefreshDialog can apply it later, once a swap reaches OnSwapImages.
    /// </summary>
    string text=string.Empty;
    string nextText=string.Empty;
    /// <summary>
    /// Starts hidden with both icons off until Show activates it.
    /// </summary>
    public void Awake() {
        imgIconLeft.gameObject.SetActive(false);
        imgIconRight.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }

    Sprite GetSprite(BDialogIcon icon) {
        var def=Secure.PlayerProfile.Instance.data.def;
        // None maps to no sprite, and RefreshDialog then hides that image.
        if(icon==BDialogIcon.None)
            return null;
        return def.GetGlobalAssets().GetDialogIconSprite(icon);
    }

    bool IsFirstPage() {
        return pageIndex==0;
    }
    /// <summary>
    /// With pageCount 3, index 2 or higher counts as the last page; with pageCount 0, every index
    /// does.
    /// </summary>
    bool IsLastPage() {
        return pageIndex>=pageCount-1;
    }

    public void Show(BDialogIcon leftIocn,BDialogIcon rightIcon, string text, string nextText,int pageIndex,int pageCount) {
        this.pageIndex=pageIndex;
        this.pageCount=pageCount;

        btnNext.gameObject.SetActive(true);
        gameObject.SetActive(true);

        var isNew=false;
        if(this.leftIcon!=leftIocn) {
            isNew=true;
            this.leftIcon=leftIocn;
        }
        if(this.rightIcon!=rightIcon) {
            isNew=true;
            this.rightIcon=rightIcon;
        }

        this.text=text;
        this.nextText=nextText;

        // The first page refreshes immediately, even when its icons match the previous dialog's.
        if(IsFirstPage()) {
            RefreshDialog();
            animator.SetTrigger("TriggerTutorialStart");
            animator.SetInteger("TestInt",1);
        }
        else if(isNew) {

            // Changed icons leave the old text and icons on screen until OnSwapImages calls
            // RefreshDialog.
            animator.SetTrigger("TriggerTutorialSwap");
            animator.SetInteger("TestInt",2);

        }
        else {
            // With unchanged icons, the new text appears at once and no animation plays.
            lblText.text=text;
            lblNextMsg.text=nextText;

            RefreshDialog();
        }
    }

    public void BuyNowClicked() {
        btnUseGems.gameObject.SetActive(false);
    }

    void RefreshDialog() {
        lblText.text=this.text;
        lblNextMsg.text=nextText;

        imgIconLeft.sprite=GetSprite(this.leftIcon);
        imgIconRight.sprite=GetSprite(this.rightIcon);

        // An image is shown only when its icon resolved to a sprite.
        imgIconLeft.gameObject.SetActive(imgIconLeft.sprite!=null);
        imgIconRight.gameObject.SetActive(imgIconRight.sprite!=null);
    }
    public void OnSwapImages() {
        RefreshDialog();
    }
    public void OnStartComplete() {
    }
    public void OnSwapComplete() {

    }

    /// <summary>
    /// Resetting the icons to None makes the next dialog's icons compare as new, unless those are
    /// None too.
    /// </summary>
    public void OnEndComplete() {
        leftIcon=BDialogIcon.None;
        rightIcon=BDialogIcon.None;
        text=string.Empty;
        nextText=string.Empty;

        imgIconLeft.gameObject.SetActive(false);
        imgIconRight.gameObject.SetActive(false);
        gameObject.SetActive(false);
        // The tutorial animator moves on only after the end animation has finished.
        tutorialAnimator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
    }
}
