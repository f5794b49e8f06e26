/*
 * Switches the session into tutorial mode for a given adventure, empties its stage list and
 * advances.
 */
using UnityEngine;

public class ACCombatTutorialBehaviour : StateMachineBehaviour
{
    public int tutorialAdventureID = 1;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        SessionData.Instance.tutorial = true;
        SessionData.Instance.adventureID = tutorialAdventureID;
		SessionData.Instance.gameMode = GameMode.Tutorial;
        // After clearing, the session enters this tutorial with no stage entries.
        SessionData.Instance.stages.Clear();
        animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
    }
}
