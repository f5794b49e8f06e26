/*
 * Shows a tutorial speech bubble at one main-menu or top-bar button and waits for the player to
 * click that button. On entry, the bubble at index shows either the raw message or, when
 * locMessage is set, its localized text. The bubble's container is then moved under the chosen
 * button, the click blocker leaves only that button usable, and OnClick is added to the button.
 * OnClick undoes the hook-up and advances the tutorial.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

    public class ACShowSpeechBubbleBehaviour : StateMachineBehaviour
    {
        public string message;
        public string locMessage;

        public ShowSpeechBubbleAt showSpeechBubbleAt;
        public int index;

        public Transform clickHerePrefab;
        Transform instance;

        public float offSetX;
        public float offSetY;
        Button btnEnable;

        /// <summary>
        /// Saved on entry because OnClick is a button callback with no animator argument.
        /// </summary>
        Animator animator;
        
        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            this.animator = animator;
            // Set the message then show the speech bubble    
            if(string.IsNullOrEmpty(locMessage))
            {
                BNewTutorialManager.Instance.speechBubbles[index].ShowSpeechBubble(message);
            }
            else
            {
                BNewTutorialManager.Instance.speechBubbles[index].ShowSpeechBubble(Localization.Instance.GetText(locMessage));
            }


            // Starts at the heroes button; every case in the switch replaces both this and
            // btnEnable with the chosen button.
            var rkBtnTr = Menus.Instance.mainMenu.heroesBtn.transform as RectTransform;

            var su = BNewTutorialManager.Instance.speechBubbles[index].container.transform as RectTransform;
            btnEnable = null;
            switch(showSpeechBubbleAt)
            {
                case ShowSpeechBubbleAt.Heroes:
                    btnEnable = Menus.Instance.mainMenu.heroesBtn.btn;
                    rkBtnTr = Menus.Instance.mainMenu.heroesBtn.transform as RectTransform;
                    break;
                case ShowSpeechBubbleAt.Shop:
                    btnEnable = Menus.Instance.topBar.shopBtn;
                    rkBtnTr= Menus.Instance.topBar.shopBtn.transform as RectTransform;
                    break;
                case ShowSpeechBubbleAt.Battle:
                    btnEnable = Menus.Instance.mainMenu.battleBtn.btn;
                    rkBtnTr= Menus.Instance.mainMenu.battleBtn.transform as RectTransform;
                    break;
                case ShowSpeechBubbleAt.Campaign:
                    btnEnable = Menus.Instance.mainMenu.campaignBtn.btn;
                    rkBtnTr= Menus.Instance.mainMenu.campaignBtn.transform as RectTransform;
                    break;
                case ShowSpeechBubbleAt.Crafting:
                    btnEnable = Menus.Instance.mainMenu.artisansBtn.btn;
                    rkBtnTr= Menus.Instance.mainMenu.artisansBtn.transform as RectTransform;
                    break;
            }
            // Restricts clicks to btnEnable, using rkBtnTr as the allowed area.
            BNewTutorialManager.Instance.clickBlocker.Block(btnEnable,rkBtnTr, true);
            // worldPositionStays is false, and the anchored position is reset, so the bubble sits
            // at its anchors inside the button's rect wherever the button is on screen.
            su.SetParent(rkBtnTr,false);
            su.anchoredPosition = new Vector2(0f,0f);
            btnEnable.onClick.AddListener(OnClick);
            // Make sure the click here prefab is not null
            if (clickHerePrefab != null) {
            instance = Transform.Instantiate (clickHerePrefab);
            instance.SetParent (btnEnable.transform, false);
            // The offsets are in the button's local space, so the marker follows the button's
            // layout.
            instance.transform.localPosition = new Vector3 (offSetX, offSetY, 0.0f);
        }
        
        }

        /// <summary>
        /// Runs when the highlighted button is clicked; the button's own click handlers still run
        /// too.
        /// </summary>
        public void OnClick()
        {

            BNewTutorialManager.Instance.speechBubbles[index].HideSpeechBubble();

            
            // Get rid of the click here prefab
			if (instance != null) {
				GameObject.Destroy (instance.gameObject);
				instance = null;
			}
			
            // Removing the listener stops later clicks on the same button from driving this step.
            // Clearing animator marks the step as done.
            btnEnable.onClick.RemoveListener(OnClick);
            animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
            animator = null;
        }
    }
