/*
 * Drives a tutorial step that animates a drag hint from the Pirate's inventory pane to a party
 * formation slot and waits until the Pirate is in the party. Entering the state disables the party
 * menu's back and play buttons and spawns the hint under the party menu. Each update re-reads both
 * endpoints, because the panes can be rebuilt or removed, and moves the hint along a looping path.
 * Once the party panel reports the Pirate, the buttons are re-enabled, the hint is destroyed and
 * the next-state trigger fires.
 */
using UnityEngine;
using UnityEngine.UI;
using Secure;
using UnityEngine.SceneManagement;

    public class ACDragDropTutorialBehaviour : StateMachineBehaviour
    {
        private Transform from;
        private Transform to;
        private Transform dragObject;

        public Transform dragPrefab;

        public int targetFormationIndex;

        private float animateTime;
        private Hero pirate;


        /// <summary>
        /// True once the hint has been toggled off and on to restart its fade-in; it is reset on
        /// every state entry.
        /// </summary>
        private bool tappyHandIsOn;
        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateEnter(animator,stateInfo,layerIndex);
            animateTime = 0f;
            tappyHandIsOn = false;
            // disable back and play button
            Menus.Instance.partyMenu.backBtn.interactable = false;
            Menus.Instance.partyMenu.playBtn.interactable = false;

            // targetFormationIndex must be a valid index into partyPanes.
            to = Menus.Instance.partyMenu.partyPanel.partyPanes[targetFormationIndex].transform;
            from = Menus.Instance.partyMenu.inventoryPanel.GetHeroPane(UnitCode.Pirate).transform;
            // The second SetParent argument is false, so the hint keeps its prefab's local layout
            // rather than its spawn world position.
            dragObject = Transform.Instantiate(dragPrefab);
            dragObject.SetParent(Menus.Instance.partyMenu.transform, false);

            pirate = PlayerProfile.Instance.GetHero(UnitCode.Pirate);
            

        }

        override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if(dragObject != null && tappyHandIsOn == false) 
            {
                // let tappy hand activate fadein
                dragObject.gameObject.SetActive(false);
                dragObject.gameObject.SetActive(true);
                tappyHandIsOn = true;
            }

            to = Menus.Instance.partyMenu.partyPanel.partyPanes[targetFormationIndex].transform;
            var from2 = Menus.Instance.partyMenu.inventoryPanel.GetHeroPane(UnitCode.Pirate);
            if(from2 == null)
            {
                from = null;
            }else{
                from = from2.transform;
            }
            // Time advances at half speed, so one trip takes two seconds. The loop wraps the value
            // back into 0..1; for example, 0.98 plus a 0.05 step gives 1.03, which becomes 0.03
            // and restarts the hint at the inventory pane.
            animateTime += Time.deltaTime*0.5f;

            while(animateTime>1f)
            {
                animateTime --;
            }

            // When the Pirate's inventory pane is not found, the hint is hidden instead of moved.
            if(from != null && from.transform != null)
            {
                var pos = Vector3.Lerp(from.transform.position,to.position,animateTime);
                dragObject.transform.position = pos;
                dragObject.gameObject.SetActive(true);
            }else{
                dragObject.gameObject.SetActive(false);
            }
            // Any non-negative result from IsInParty counts as the Pirate being in the party.
            if(Menus.Instance.partyMenu.partyPanel.IsInParty(pirate) >=0)
            {
                Menus.Instance.partyMenu.backBtn.interactable = true;
                Menus.Instance.partyMenu.playBtn.interactable = true;
                
                GameObject.Destroy(dragObject.gameObject);
                dragObject = null;
                to = null;
                from = null;
                animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
            }
        }
    }
