/*
 * Tutorial step that waits for the crafting menu's recipe button for weaponCode. Entry only stores
 * the animator. The first update with no button yet fetches it, hooks OnClick, places a marker and
 * isolates the button with the click blocker. OnClick unhooks, destroys the marker and fires
 * nextStateTrigger.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ACWaitForWeaponRecipeClickBehaviour : StateMachineBehaviour {

    Button btn;
    Animator animator;
    public Transform clickHerePrefab;
    public WeaponCode weaponCode;
    Transform instance;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        this.animator = animator;
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // btn is not cleared on click, so this setup runs once per behaviour instance.
        if (btn == null) {
            btn = Menus.Instance.craftListMenuNew.GetSpecificWeaponRecipePane(weaponCode);
            btn.onClick.AddListener(OnClick);
            instance = Transform.Instantiate(clickHerePrefab);
            instance.SetParent(btn.transform, false);
            instance.transform.localPosition = new Vector3(0, -50, 0);
            BNewTutorialManager.Instance.clickBlocker.Block(btn, btn.transform);
        }
    }

    void OnClick() {
        btn.onClick.RemoveListener(OnClick);
        if (instance != null) {
            GameObject.Destroy(instance.gameObject);
            instance = null;
        }
        animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
        animator = null;
    }

}
