/*
 * Opens the welcome info dialog with the click blocker hidden so the dialog can be used, then
 * advances the tutorial once that dialog is no longer the top menu. The animator saved on entry
 * also acts as a once-only flag.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using Secure;


    public class ACShowTKInfoBehaviour : StateMachineBehaviour
    {
        public Transform clickHerePrefab;
        private Transform instance;
        
        public float offSetX;
        public float offSetY;

        private Animator animator;
        private UnityEngine.UI.Button okBtn;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            this.animator = animator;
            var menu = Menus.Instance;
            okBtn = menu.welcomeTKInfoDialog.okBtn;
            
            menu.welcomeTKInfoDialog.Open();
            BNewTutorialManager.Instance.clickBlocker.HideBlockBtn();

            
        }

		public override void OnStateUpdate (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			// The first update that finds the dialog off the top restores the blocker and fires
			// the trigger. Clearing this.animator keeps later updates in the same state from
			// firing it again.
			if(this.animator != null && !Menus.Instance.IsMenuOnTop("WelcomeTKInfoDialog"))
            {
                BNewTutorialManager.Instance.clickBlocker.ShowBlockBtn();
                animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
                this.animator = null;
            }
		}
    }
