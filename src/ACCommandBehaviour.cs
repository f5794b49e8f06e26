/*
 * Applies one configured command to the tagged GameController, then advances. A command can pause
 * or resume the AI, input or stage movement, or hide and show HUD buttons. The controller is
 * looked up again on every entry and kept in a field.
 */
using UnityEngine;

public class ACCommandBehaviour : StateMachineBehaviour {
    public BCommandAC command;

    BGameControllerView gc;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // The scene must hold an object tagged GameController, or this lookup throws before any
        // command runs.
        gc = GameObject.FindGameObjectWithTag("GameController").GetComponent<BGameControllerView>();

        switch(command) {
            case BCommandAC.PauseAI:
                gc.aiPaused = true;
                break;
            case BCommandAC.UnpauseAI:
                gc.aiPaused = false;
                break;
            case BCommandAC.DisableInput:
                gc.EnableClicks(false);
                break;
            case BCommandAC.EnableInput:
                gc.EnableClicks(true);
                break;
            // PauseGame and ResumeGame each set the AI flag and click input in one step.
            case BCommandAC.PauseGame:
                gc.aiPaused = true;
                gc.EnableClicks(false);
                break;
            case BCommandAC.ResumeGame:
                gc.aiPaused = false;
                gc.EnableClicks(true);
                break;
            case BCommandAC.PauseStageMovement:
                gc.stageMovementPaused = true;
                break;
            case BCommandAC.UnpauseStageMovement:
                gc.stageMovementPaused = false;
                break;
            case BCommandAC.HideSoulSkillBar:
                gc.uiController.hud.HideSoulBar();
                break;
            case BCommandAC.HideQuitButton:
                gc.uiController.pauseDialog.btnQuit.gameObject.SetActive(false);
                break;
            case BCommandAC.HidePauseButton:
                gc.uiController.hud.btnPause.gameObject.SetActive(false);
                break;
            case BCommandAC.ShowQuitButton:
                gc.uiController.pauseDialog.btnQuit.gameObject.SetActive(true);
                break;
        }

        // A command that matches no case changes nothing, but the animator still advances.
        animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
    }
}
