/*
 * Tutorial step that waits for the button of the character menu's skill slot at skillSlotIndex.
 * Entry hooks OnClick, places a marker at (offSetX, offSetY) inside the button and isolates the
 * slot with the click blocker, relying on Block itself to activate the blocker. OnClick unhooks,
 * fires nextStateTrigger and removes the marker.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ACWaitForSkillSlotClickBehaviour : StateMachineBehaviour {
    public int skillSlotIndex;
    public Transform clickHerePrefab;

    SkillSlot slot;
    Button btn;
    Animator animator;
    Transform instance;
	public float offSetX = 50;
	public float offSetY = -20;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        this.animator = animator;
        slot = Menus.Instance.characterMenu.skillSlotManager.GetSpecificSkillSlot(skillSlotIndex);
        btn = slot.skillBtn;
        btn.onClick.AddListener(OnClick);
        instance = Transform.Instantiate(clickHerePrefab);
        instance.SetParent(btn.transform, false);
		instance.transform.localPosition = new Vector3(offSetX, offSetY, 0);
        
        // highlight
        BNewTutorialManager.Instance.clickBlocker.Block(btn, slot.transform);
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
