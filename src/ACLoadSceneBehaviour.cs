/*
 * Makes sure a named scene is loaded before advancing. If it is already the loaded level, the
 * animator advances at once and checker stays null, so OnStateUpdate does nothing. Otherwise a
 * load starts and each update polls its progress, advancing once progress reaches 1.0.
 */
using UnityEngine;
using Renromex.Framework.Utils;

public class ACLoadSceneBehaviour : StateMachineBehaviour
{
    public string sceneName;

    private SceneLoadProgressChecker checker;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (Application.loadedLevelName == sceneName) {
            animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
        } else {
            checker = SceneLoadHelper.getSingleton().LoadLevel(sceneName, true, false);
        }
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (checker != null && checker.getProgress() >= 1.0f) {
            animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
        }
    }
}
