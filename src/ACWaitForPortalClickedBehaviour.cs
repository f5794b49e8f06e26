/*
 * While in this state, processingTutorial is cleared and btnBlockClicks is deactivated. The
 * next-state trigger fires once, on the first update with HeroPortalDialog absent from the menu
 * stack. Exit restores processingTutorial to its value at entry.
 */
using UnityEngine;

public class ACWaitForPortalClickedBehaviour : StateMachineBehaviour {

    private bool prevState;
    bool triggered;
	public override void OnStateEnter( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		prevState = BNewTutorialManager.Instance.processingTutorial;
		triggered = false;
		BNewTutorialManager.Instance.processingTutorial = false;
		BNewTutorialManager.Instance.btnBlockClicks.gameObject.SetActive (false);
	}

	public override void OnStateExit( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		BNewTutorialManager.Instance.processingTutorial = prevState;
	}

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if( !triggered && !Menus.Instance.IsMenuInStack("HeroPortalDialog") )
		{
			triggered = true;
			animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
			animator = null;
		}
	}

    

}
