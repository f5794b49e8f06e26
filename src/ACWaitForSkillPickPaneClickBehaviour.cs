/*
 * Tutorial step that waits for the pick button of the skill pick pane matching skillCode. Entry
 * hooks the button, places a click-here marker at (offSetX, offSetY) inside it, shows the blocker
 * and isolates the pane. OnClick unhooks itself, fires nextStateTrigger and destroys the marker.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ACWaitForSkillPickPaneClickBehaviour : StateMachineBehaviour {
    public SkillCode skillCode;
    public Transform clickHerePrefab;

    /// <summary>
    /// References kept from entry so OnClick can unhook the same button and advance the same
    /// animator.
    /// </summary>
    SkillPickPane skillPickPane;
    Button btn;
    Animator animator;
    Transform instance;
	public float offSetX = 50;
	public float offSetY = -20;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        this.animator = animator;
        skillPickPane = Menus.Instance.skillPickDialog.GetSpecificSkillPickPane(skillCode);
        btn = skillPickPane.pickBtn;
        btn.onClick.AddListener(OnClick);
        instance = Transform.Instantiate(clickHerePrefab);
        instance.SetParent(btn.transform, false);
		instance.transform.localPosition = new Vector3(offSetX, offSetY, 0);

        // highlight
        BNewTutorialManager.Instance.clickBlocker.ShowBlockBtn();
        BNewTutorialManager.Instance.clickBlocker.Block(btn, skillPickPane.transform);
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
    }

    public void OnClick() {
        btn.onClick.RemoveListener(OnClick);
        animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
        animator = null;
        // The null check skips destroying the marker if it is already gone.
        if (instance != null) {
            GameObject.Destroy(instance.gameObject);
            instance = null;
        }
    }
}
