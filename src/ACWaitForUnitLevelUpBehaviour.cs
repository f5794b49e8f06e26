/*
 * Tutorial step that waits until the hero for unitCode reaches unitLevel, advancing at once if it
 * already has at entry. Otherwise, each update waits for that unit's barracks pane to appear. Once
 * it does, the update hooks the pane's level-up button, places a marker and isolates the pane
 * without auto-release. It hides the training panel message on mouse presses and, when the level
 * is reached, cleans up, ends the block and fires nextStateTrigger.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ACWaitForUnitLevelUpBehaviour : StateMachineBehaviour {
    public Transform clickHerePrefab;

    Transform instance;
    public UnitCode unitCode;
    BarracksPaneMob barracksPane;
    public int unitLevel = 2;
    /// <summary>
    /// Set once the step has advanced, so later updates in the same visit do nothing.
    /// </summary>
    bool triggered;

    /// <summary>
    /// A click only removes the hook and marker; the level check in OnStateUpdate decides when to
    /// advance.
    /// </summary>
    void BtnClicked() {
        if (barracksPane != null) {
            Button btn = barracksPane.trainingPanel.levelUpBtn;
            btn.onClick.RemoveListener(BtnClicked);
        }
        if (instance != null) {
            GameObject.Destroy(instance.gameObject);
            instance = null;
        }
    }

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        triggered = false;
        int currentUnitLevel = (int)Secure.PlayerProfile.Instance.GetHero(unitCode).level;
        if (currentUnitLevel >= unitLevel) {
            triggered = true;
            BtnClicked();
            animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
        }
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (triggered) {
            return;
        }

        if (barracksPane == null) {
            barracksPane = Menus.Instance.barracksMenu.GetSpecificBarracksPane(unitCode);
            if (barracksPane == null) {
                return;
            }

            Button btn = barracksPane.trainingPanel.levelUpBtn;
            btn.onClick.AddListener(BtnClicked);
            instance = Transform.Instantiate(clickHerePrefab);
            instance.SetParent(btn.transform, false);
            instance.transform.localPosition = new Vector3(0, -50, 0);

            // Passing false keeps the block in place after the click, so EndBlock below releases
            // it instead.
            BNewTutorialManager.Instance.clickBlocker.Block(btn, barracksPane.transform, false);
        }

        if (Input.GetMouseButtonDown(0)) {
            barracksPane.trainingPanel.msgPopup.HideMsg();
        }


        int currentUnitLevel = (int)Secure.PlayerProfile.Instance.GetHero(unitCode).level;
        if (currentUnitLevel >= unitLevel) {
            BtnClicked();
            BNewTutorialManager.Instance.clickBlocker.EndBlock();
            triggered = true;
            animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
        }
    }
}
