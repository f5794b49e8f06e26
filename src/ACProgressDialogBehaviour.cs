/*
 * Shows the tutorial progress dialog for progressIndex for about three seconds, or until its skip
 * button is clicked, and then advances the tutorial. Entering the state records whether the
 * click-blocking button was already active, forces it on and hooks SkipDialog to the skip button.
 * Updates count the timer down by frame time. At zero, the dialog and skip button are hidden, the
 * blocker returns to its recorded state and the next-state trigger fires once, guarded by hiding.
 */
using UnityEngine;
using UnityEngine.Assertions;

	public class ACProgressDialogBehaviour : StateMachineBehaviour
    {
		public int progressIndex;
		private bool hiding;
		private bool prevTransparentBlockActive;
		private float countdown = 3f;
		
		override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			hiding = false;
			countdown = 3f;
			BNewTutorialManager.Instance.tutorialProgressDialog.ShowProgress(progressIndex);
			// This is read through activeInHierarchy, so the blocker is restored to whether it was
			// effectively visible, including its parents' state.
			prevTransparentBlockActive = BNewTutorialManager.Instance.btnBlockClicks.gameObject.activeInHierarchy;
			BNewTutorialManager.Instance.btnBlockClicks.gameObject.SetActive(true);


			// Removing before adding stops a re-entered state from attaching SkipDialog twice to
			// the shared button.
			BNewTutorialManager.Instance.tutorialProgressDialog.skipDialogBtn.onClick.RemoveListener(SkipDialog);
			BNewTutorialManager.Instance.tutorialProgressDialog.skipDialogBtn.onClick.AddListener(SkipDialog);
			BNewTutorialManager.Instance.tutorialProgressDialog.skipDialogBtn.gameObject.SetActive(true);
		}


		override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			if(hiding)
			{
				return;
			}
			if(countdown <=0)
			{
                BNewTutorialManager.Instance.tutorialProgressDialog.HideProgress();
                BNewTutorialManager.Instance.tutorialProgressDialog.skipDialogBtn.onClick.RemoveListener(SkipDialog);
                BNewTutorialManager.Instance.tutorialProgressDialog.skipDialogBtn.gameObject.SetActive(false);
                hiding = true;
                // Puts the blocker back to its state from before this step, rather than simply
                // turning it off.
                BNewTutorialManager.Instance.btnBlockClicks.gameObject.SetActive(prevTransparentBlockActive);
				animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
				animator = null;
            }else{
                countdown -= Time.deltaTime;
            }
		}

        private void SkipDialog()
        {
            BNewTutorialManager.Instance.tutorialProgressDialog.skipDialogBtn.onClick.RemoveListener(SkipDialog);
            BNewTutorialManager.Instance.tutorialProgressDialog.skipDialogBtn.gameObject.SetActive(false);
            // Zeroing the countdown leaves completion to the next update, so the hide-and-trigger
            // steps run in one place for both the timeout and the skip.
            countdown = 0;
        }
    }
