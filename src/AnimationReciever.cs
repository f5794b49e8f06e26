using UnityEngine;

/// <summary>
/// Gets the animator state changes an AnimationHandler on the same object's animator passes on.
/// </summary>
public interface AnimationReciever
{
    void OnAnimStateEnter(Animator animator, AnimatorStateInfo stateInfo);
    void OnAnimStateExit(Animator animator, AnimatorStateInfo stateInfo);
}
