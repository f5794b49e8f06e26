/*
 * Tutorial step that shows a marker on the character menu's train button and advances once the
 * player's training point total changes. Entry records the total as an int, and each update
 * compares against it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ACWaitForTrainClickBehaviour : StateMachineBehaviour {

    int initTP;
    public Transform clickHerePrefab;

    Transform instance;

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // The instance check makes the trigger fire once per visit, because the marker is cleared
        // when it fires.
        if (instance != null && initTP != (int)Secure.PlayerProfile.Instance.trainingPoints) {
            GameObject.Destroy(instance.gameObject);
            instance = null;
            animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
        }
    }

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        initTP = (int)Secure.PlayerProfile.Instance.trainingPoints;
        Button btn = Menus.Instance.characterMenu.trainingPanel.trainBtn;
        instance = Transform.Instantiate(clickHerePrefab);
        instance.SetParent(btn.transform, false);
        instance.transform.localPosition = new Vector3(0, 100, 0);
    }
}
