/*
 * Marks a tutorial state complete in the profile, saves it and advances. The manager's
 * processingTutorial flag is forced to false only around the save, then set back to its earlier
 * value, so the flag reads the same after this step as before it.
 */
using UnityEngine;
using Secure;

public class ACCompleteTutorialStateBehaviour : StateMachineBehaviour
{
    public TutorialState state;

    
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        PlayerProfile.Instance.CompleteTutorialState(state);
        bool previouslyProccesing = BNewTutorialManager.Instance.processingTutorial;
        BNewTutorialManager.Instance.processingTutorial = false;
        PlayerProfile.Instance.Save(true);
        BNewTutorialManager.Instance.processingTutorial = previouslyProccesing;
        animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
    }
}
