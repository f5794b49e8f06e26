/*
 * Animator state behaviour with no members, so it adds nothing to its state.
 */
using UnityEngine;

public class ACShowNewHeroDialogBehaviour : StateMachineBehaviour 
{
}
