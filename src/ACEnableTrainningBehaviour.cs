/*
 * Passes straight through its tutorial state: the next-state trigger fires as soon as the state is
 * entered, and no other UI is touched.
 */
using UnityEngine;
using UnityEngine.UI;
using Secure;
using UnityEngine.SceneManagement;

    public class ACEnableTrainningBehaviour : StateMachineBehaviour
    {
        public bool interactable = false;
        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);


        }

        override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }


    }
