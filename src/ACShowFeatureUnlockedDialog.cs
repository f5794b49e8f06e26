using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

public class ACShowFeatureUnlockedDialog : StateMachineBehaviour {
	bool prevState;
	override public void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		prevState = BNewTutorialManager.Instance.processingTutorial;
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
		if(!Menus.Instance.IsMenuInStack("FeatureUnlockedDialog"))
		{
			animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
			animator = null;
        }
	}
}
