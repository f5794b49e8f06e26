/*
 * Animator state behaviour declared with no members, so it changes nothing.
 */
using UnityEngine;

public class ACShowTrainUntilLevelBehaviour : StateMachineBehaviour 
{
}
