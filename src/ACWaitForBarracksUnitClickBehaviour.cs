/*
 * Waits for the barracks pane of clickUnit to exist, then marks it with a click-here prefab,
 * blocks clicks elsewhere and advances the tutorial when the pane's button is clicked. Updates
 * poll the barracks menu until the pane is found. Once btn is set, polling stops, so the hook-up
 * happens once. OnClick removes its listener, destroys the marker and fires the next-state trigger
 * through the animator saved on entry.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;


using Secure;

    public class ACWaitForBarracksUnitClickBehaviour : StateMachineBehaviour
    {
        public UnitCode clickUnit;
        private BarracksPaneMob lockPane;

        private Button btn;
        private Animator animator;

        public Transform clickHerePrefab;
        Transform instance;

        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            this.animator = animator;
        }

        override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if(btn != null)
                return;
            // Get the lock pane
            var bPane = Menus.Instance.barracksMenu.GetSpecificBarracksPane(clickUnit);
            // A null pane means it is not available yet; the lookup is retried on the next update.
            if(bPane == null)
            {
                return;
            }
            lockPane = bPane;

            // Listen for a click to the lock pane
            btn = lockPane.GetComponent<Button>();
            btn.onClick.AddListener(OnClick);
            instance = Transform.Instantiate(clickHerePrefab);
            instance.SetParent(btn.transform, false);
            // Places the marker 50 units below the button's pivot in its local space.
            instance.transform.localPosition = new Vector3(0,-50,0);
            // Block off the area outside of the lock pane
            BNewTutorialManager.Instance.clickBlocker.Block(btn, lockPane.transform, true);
        }

        private void OnClick()
        {

            btn.onClick.RemoveListener(OnClick);

            // Get rid of the click here prefab
            if(instance != null)
            {
                GameObject.Destroy(instance.gameObject);
                instance = null;
            }
            animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
            animator = null;
        }
    }
