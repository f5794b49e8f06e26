/*
 * Waits for the lord level dialogs to close before resuming the tutorial. Entry caches the
 * animator, the active state of btnBlockClicks and the current lord level, and sets a three-tick
 * countdown. If the level has changed since entry, updates count down first. On the tick that
 * finds zero, it disables btnBlockClicks, places a marker on the level-up dialog and returns.
 * After that, or while the level is unchanged, each update resumes the tutorial when no level
 * dialog is present.
 */
using UnityEngine;

public class ACWaitForLevelUpDialogClosedBehaviour : StateMachineBehaviour {
    public Transform clickHerePrefab;

    private Transform instance = null;
    private Animator animator;
    private bool dialogFound;
    private bool triggeredDebugLevelUp;
    private bool willTriggerLevelUp;
    private int tickCountdown;
    private bool prevTransparentBlockActive;
    private int prevLordLevel;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        this.animator = animator;

        prevTransparentBlockActive = BNewTutorialManager.Instance.btnBlockClicks.gameObject.activeInHierarchy;
        
        // Traced with a changed level: the first three updates take the countdown from 3 to 0 and
        // return, the fourth shows the marker and sets it to -1, and from the fifth on the dialog
        // checks run.
        tickCountdown = 3;

        prevLordLevel = Secure.PlayerProfile.Instance.lordLevel;
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (prevLordLevel != Secure.PlayerProfile.Instance.lordLevel)
        {
            if (tickCountdown > 0)
            {
                tickCountdown -= 1;
                return;
            }
            else if (tickCountdown == 0)
            {
                tickCountdown -= 1;
                if (clickHerePrefab != null)
                {
                    BNewTutorialManager.Instance.btnBlockClicks.gameObject.SetActive(false);
                    instance = GameObject.Instantiate(clickHerePrefab);
                    instance.transform.SetParent(Menus.Instance.lordLevelUpDialog.transform, false);
                    instance.transform.localPosition = new Vector3(675, -305, 0);
                    instance.gameObject.SetActive(true);
                }

                return;
            }
        }


        // Resumes only when neither dialog is anywhere in the menu stack and LordLevelUpDialog is
        // not on top.
        if (!Menus.Instance.IsMenuInStack("LordLevelProgressDialog")
            && !Menus.Instance.IsMenuInStack("LordLevelUpDialog")
            && !Menus.Instance.IsMenuOnTop("LordLevelUpDialog"))
        {
            // level dialogs are closed. continue the tutorial
            ResumeTutorial();
        }




    }

    private void ResumeTutorial()
    {
        if (instance != null)
        {
            GameObject.Destroy(instance.gameObject);
        }

        // Puts btnBlockClicks back to its state at entry, undoing the deactivation done when the
        // marker appeared.
        BNewTutorialManager.Instance.btnBlockClicks.gameObject.SetActive(prevTransparentBlockActive);
        animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
    }


}
