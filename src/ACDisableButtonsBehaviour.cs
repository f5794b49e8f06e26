using UnityEngine;
using System.Collections.Generic;

public class ACDisableButtonsBehaviour : StateMachineBehaviour {
    public List<string> enabledButtonNames;
    
    
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        //create an empty gameobject as a child of the Animator component's game object
        GameObject child = new GameObject();
        child.name = "BDisabledButtonsController";
        child.transform.parent = animator.gameObject.transform;
        
        //attatch the BDisabledButtonsController to the newly-created game object 
        BDisabledButtonsController dbc = child.AddComponent<BDisabledButtonsController>();
        dbc.Init(enabledButtonNames);
        
        animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
    }
}
