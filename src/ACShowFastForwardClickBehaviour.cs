/*
 * Puts a click-here marker on the battle HUD's speed button while the state is active and destroys
 * it when the state exits. The marker is first placed on the button's centre, then moved under the
 * HUD canvas while keeping its world position. This state does not fire the next-state trigger
 * itself.
 */
using UnityEngine;
using UnityEngine.Assertions;


    public class ACShowFastForwardClickBehaviour : StateMachineBehaviour
    {
        public Transform clickHerePrefab;
        Transform instance;
        Animator animator;

        BGameControllerView gc;
        UnityEngine.UI.Button btnSpeed;
        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            this.animator = animator;
            gc = GameObject.FindObjectOfType<BGameControllerView>();
            btnSpeed = gc.uiController.hud.btnSpeed;

            instance = Transform.Instantiate(clickHerePrefab);
            instance.SetParent(btnSpeed.transform, false);
            instance.transform.localPosition= new Vector3(0f,0f,0f);
            // With the default worldPositionStays, the marker keeps the position it just took on
            // the button, but it is no longer the button's child.
            instance.SetParent(gc.uiController.canvas.transform);
            
        }

        override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            
            GameObject.Destroy(instance.gameObject);
            
        }

    }
