/*
 * Entering this tutorial state fires the animator's next-state trigger immediately, so control
 * passes on in the frame the state is entered.
 */
using UnityEngine;
using UnityEngine.UI;
using Secure;
using UnityEngine.SceneManagement;

    public class ACHideSpeechBubbleBehaviour : StateMachineBehaviour
    {
        public ShowSpeechBubbleAt showSpeechBubbleAt;
        public int index;
        
        
        
        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {

             animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);

        }


    }
