/*
 * Tutorial animator step that writes a fixed level onto the profile unit looked up by the integer
 * value of heroCode, then advances.
 */
using UnityEngine;

public class ACSetHeroLevel : StateMachineBehaviour
{
	public UnitCode heroCode;
	public int level;
	
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Secure.PlayerProfile.Instance.GetUnit((int)heroCode).level = level;
		
		animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
	}
}
