/*
 * Declares an Animator state behaviour that overrides no callbacks, so it adds no behaviour of its
 * own.
 */
using UnityEngine;
using UnityEngine.UI;


public class ACShowClickHereTimerBehaviour : StateMachineBehaviour {
}
