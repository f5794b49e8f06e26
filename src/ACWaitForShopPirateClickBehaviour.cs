/*
 * Tutorial step that waits for a click on the purchase button of the second shop hero pane, so at
 * least two panes must exist. Entry disables the shop's back button, relabels that pane's cost as
 * free, hooks the click, places a click-here marker and has the tutorial click blocker isolate the
 * pane. The click handler undoes the hook and the back-button lock, destroys the marker and fires
 * nextStateTrigger.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ACWaitForShopPirateClickBehaviour : StateMachineBehaviour {

    public Transform clickHerePrefab;

    Transform instance;
    Animator animator;
    Button purchaseBtn;



    void shopBtnClicked() {
        Menus.Instance.shopItemMenu.backBtn.interactable = true;
        purchaseBtn.onClick.RemoveListener(shopBtnClicked);
        GameObject.Destroy(instance.gameObject);
        instance = null;
        animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
        animator = null;
    }

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        this.animator = animator;
        // show only pirate btn
        Menus.Instance.shopItemMenu.backBtn.interactable = false;
        ShopHeroPane[] pane = Menus.Instance.shopItemMenu.itemParent.GetComponentsInChildren<ShopHeroPane>();
        purchaseBtn = pane[1].purchaseBtn;
        pane[1].costTxt.text = Localization.Instance.GetText("Tutorial.FreePirate");
        purchaseBtn.onClick.AddListener(shopBtnClicked);
        instance = Transform.Instantiate(clickHerePrefab);
        instance.SetParent(purchaseBtn.transform, false);
        instance.transform.localPosition = new Vector3(90, 40, 0);

        BNewTutorialManager.Instance.clickBlocker.Block(purchaseBtn, pane[1].transform);
        // The marker is first placed relative to the button, then moved two levels up the
        // hierarchy while keeping its world position.
        instance.SetParent(purchaseBtn.transform.parent.parent, true);
    }

}
