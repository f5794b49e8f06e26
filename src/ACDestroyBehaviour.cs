/*
 * Destroys the animator's own GameObject on entry, so no next-state trigger is fired.
 */
using UnityEngine;

public class ACDestroyBehaviour : StateMachineBehaviour {
    
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        GameObject.Destroy(animator.gameObject);
    }
}
