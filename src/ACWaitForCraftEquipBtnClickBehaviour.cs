/*
 * Waits for the equip button of the crafted-item menu. On entry it hooks OnClick, places a marker
 * at the button's local origin and hands the button to the click blocker. The click removes the
 * listener, destroys the marker and fires the next-state trigger on the animator cached at entry.
 */
using UnityEngine;

public class ACWaitForCraftEquipBtnClickBehaviour : StateMachineBehaviour 
{

    private UnityEngine.UI.Button btn;

    private Animator animator = null;

    public Transform clickHerePrefab;
    private Transform instance = null;

    public override void OnStateEnter( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
    {
        this.animator = animator;

        btn = Menus.Instance.craftedItemMenu.equipBtn;
        btn.onClick.AddListener (OnClick);
        instance = GameObject.Instantiate (clickHerePrefab);
        instance.transform.SetParent (btn.transform, false);
        instance.transform.localPosition = new Vector3(0,0,0);
        BNewTutorialManager.Instance.clickBlocker.Block(btn, btn.transform, true);
    }

    private void OnClick()
    {
        // Unhooking keeps the next entry's AddListener from stacking a second handler on the same
        // button.
        btn.onClick.RemoveListener (OnClick);

        if( instance != null )
        {
            GameObject.Destroy( instance.gameObject );
            instance = null;
        }

        animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);

        animator = null;
    }

}
