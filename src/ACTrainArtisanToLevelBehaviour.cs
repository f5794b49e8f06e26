/*
 * Animator state behaviour with no overrides, so it has no effect on its state.
 */
using UnityEngine;

public class ACTrainArtisanToLevelBehaviour : StateMachineBehaviour 
{
}
