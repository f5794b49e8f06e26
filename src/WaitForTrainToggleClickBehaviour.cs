/*
 * Tutorial step that waits for a click on the barracks menu's training-mode-off button. Entry
 * isolates the button through the click blocker, hooks BtnClicked and places a marker inside it.
 * The handler unhooks, destroys the marker and fires nextStateTrigger.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class WaitForTrainToggleClickBehaviour : StateMachineBehaviour {
	public Transform clickHerePrefab;

	Transform instance;
	Animator animator;

	void BtnClicked () {
		Button toggle = Menus.Instance.barracksMenu.trainingModeOffBtn;
		toggle.onClick.RemoveListener (BtnClicked);
		GameObject.Destroy (instance.gameObject);
		instance = null;
		animator.SetTrigger (BUnitAnimationHashID.nextStateTrigger);
		animator = null;
	}

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		this.animator = animator;
        Button btn = Menus.Instance.barracksMenu.trainingModeOffBtn;
        // Because Block gets autoRemoveOnClick set to true, the blocker releases itself on the
        // same click.
        BNewTutorialManager.Instance.clickBlocker.Block(btn, btn.transform, true);
        btn.onClick.AddListener(BtnClicked);

        instance = Transform.Instantiate(clickHerePrefab);
        instance.SetParent(btn.transform, false);
        instance.transform.localPosition = new Vector3(150, -50, 0);

    }

}
