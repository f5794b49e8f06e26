/*
 * Sets the tutorial manager's processingTutorial flag to this state's configured value on entry,
 * then moves straight to the next state.
 */
using UnityEngine;

using UnityEngine.Assertions;

    public class ACTutorialActiveBehaviour : StateMachineBehaviour
    {
        public bool processingTutorial;
        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            BNewTutorialManager.Instance.processingTutorial = processingTutorial;
            animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
        }
    }
