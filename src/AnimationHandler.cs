/*
 * Relays animator state changes to gameplay code. A state machine behaviour on an animation state
 * looks up a receiver component on the animator's GameObject at each enter and exit and forwards
 * the call, or logs a warning when there is none. The generic receiver turns those calls into
 * parameterless C# events that other scripts subscribe to.
 */
using UnityEngine;

public class AnimationHandler : StateMachineBehaviour
{
    //This script will be placed in all the animations that we want to get feedback from.

    //You need to attach this component to a gameObject, and drag it onto the Animator Component
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // The lookup runs on every state entry rather than being cached, so a receiver added or
        // removed at runtime takes effect on the next transition.
        var animReceiver = animator.gameObject.GetComponent<AnimationReciever>();
        if (animReceiver != null)
        {
            animReceiver.OnAnimStateEnter(animator, stateInfo);
        }
        else
        {
            Debug.LogWarning("You have attached a GenericAnimationHandler to an Animation without attaching a script that implements AnimationReciever on the Animator " + animator);
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        var animReceiver = animator.gameObject.GetComponent<AnimationReciever>();
        if (animReceiver != null)
        {
            animReceiver.OnAnimStateExit(animator, stateInfo);
        }
        else
        {
            Debug.LogWarning("You have attached a GenericAnimationHandler to an Animation without attaching a script that implements AnimationReciever on the Animator " + animator);
        }
    }
}


/// <summary>
/// Drops the animator and state info, so subscribers learn only that an enter or exit happened, not
/// which state it was.
/// </summary>
public class GenericAnimationReciever : MonoBehaviour, AnimationReciever
{
    public delegate void OnAnimStateEnterEventHandler();
    public delegate void OnAnimStateExitEventHandler();

    public event OnAnimStateEnterEventHandler OnAnimStateEnterEvent;
    public void OnAnimStateEnter(Animator animator, AnimatorStateInfo stateInfo)
    {
        // Raising an event with no subscribers would throw NullReferenceException, so the null
        // check makes a receiver with no subscribers do nothing.
        if (OnAnimStateEnterEvent != null)
        {
            OnAnimStateEnterEvent();
        }
    }

    public event OnAnimStateExitEventHandler OnAnimStateExitEvent;
    public void OnAnimStateExit(Animator animator, AnimatorStateInfo stateInfo)
    {
        if (OnAnimStateExitEvent != null)
        {
            OnAnimStateExitEvent();
        }
    }
}
