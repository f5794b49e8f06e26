/*
 * Tutorial animator step that sets the battle speed on the HUD and shows or hides the speed-change
 * button, then advances.
 */
using UnityEngine;

public class ACSetBattleSpeedBehaviour : StateMachineBehaviour {
	
	public float speed;
	public bool showChangeSpeedButton;
	
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		BGameControllerView gcv = GameObject.FindObjectOfType(typeof(BGameControllerView)) as BGameControllerView;
		// With no controller view in the scene the speed is left as it was, but the state still
		// advances.
		if (gcv != null)
		{
			gcv.uiController.hud.SetSpeed(speed, false);
			gcv.uiController.hud.SetSpeedButtonVisible(showChangeSpeedButton);
		}

		
		animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
	}
}
