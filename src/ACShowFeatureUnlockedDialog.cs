/*
 * Opens the feature-unlocked dialog and waits for it to leave the menu stack before advancing the
 * tutorial. The manager's processingTutorial flag is saved and cleared on entry and restored on
 * exit, so it is off only while the dialog is up. The triggered field makes the next-state trigger
 * fire once.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

public class ACShowFeatureUnlockedDialog : StateMachineBehaviour {
	bool prevState;
	bool triggered;
	override public void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		prevState = BNewTutorialManager.Instance.processingTutorial;
		triggered = false;
		BNewTutorialManager.Instance.processingTutorial = false;

		Menus.Instance.featureUnlockedDialog.Open();
	}

	override public void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		BNewTutorialManager.Instance.processingTutorial = prevState;
	}

	// This function is called every frame during the state.
	override public void OnStateUpdate (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// Polls every frame by menu name; the dialog counts as closed as soon as it is no longer
		// anywhere in the stack.
		if(!triggered && !Menus.Instance.IsMenuInStack("FeatureUnlockedDialog"))
		{
			triggered = true;
			animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
			animator = null;
        }
	}
}
