/*
 * Marks the unit as hurt and turns on the BShake component on its armature object for as long as
 * the state lasts. Exit turns the shake off again.
 */
using UnityEngine;

using DragonBones;

public class ACUnitStateHurtBehaviour : StateMachineBehaviour {
    
	public ACUnitStateHurtBehaviour() {
	}

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        BUnitView unitView = animator.gameObject.GetComponent<BUnitView>();
        unitView.state = BUnitState.Hurt;
        BShake bShake = unitView.armature.gameObject.GetComponent<BShake>();
        bShake.enabled = true;
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
    }

    /// <summary>
    /// Exit fetches the view again instead of caching it, so the behaviour holds no per-unit fields
    /// between entry and exit.
    /// </summary>
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        BUnitView unitView = animator.gameObject.GetComponent<BUnitView>();
        BShake bShake = unitView.armature.gameObject.GetComponent<BShake>();
        bShake.enabled = false;
    }
}
