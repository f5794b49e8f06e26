/*
 * Tutorial step that waits for the train button on the skill info dialog's train slot. Entry hooks
 * OnClick, places a click-here marker offset inside the button, and has the click blocker show
 * itself and isolate the button. OnClick removes the hook, fires nextStateTrigger and destroys the
 * marker.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ACWaitForSkillScrollClickBehaviour : StateMachineBehaviour {
    public Transform clickHerePrefab;
    public Transform costObjPrefab;

    /// <summary>
    /// Kept from entry so OnClick can unhook and advance the right objects.
    /// </summary>
    SkillScrollBtn slot;
    Button btn;
    Animator animator;
    Transform instance;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        this.animator = animator;
        slot = Menus.Instance.skillInfoDialog.skillTrainBtn;
        btn = slot.trainBtn;
        btn.onClick.AddListener(OnClick);
        instance = Transform.Instantiate(clickHerePrefab);
        instance.SetParent(btn.transform, false);
        instance.transform.localPosition = new Vector3(100, -20, 0);

        // highlight
        BNewTutorialManager.Instance.clickBlocker.ShowBlockBtn();
        BNewTutorialManager.Instance.clickBlocker.Block(btn, btn.transform);
    }

    public void OnClick() {
        btn.onClick.RemoveListener(OnClick);
        animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
        animator = null;
        if (instance != null) {
            GameObject.Destroy(instance.gameObject);
            instance = null;
        }
    }
}
