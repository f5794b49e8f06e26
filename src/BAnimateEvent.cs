/*
 * Animation-event receiver that marks the controller as playing a transition while a clip runs. It
 * can optionally hold the controller at normal speed for the length of that transition, and it
 * hides its own object when the clip ends.
 */
using UnityEngine;

public class BAnimateEvent : MonoBehaviour
{
    public BGameControllerView gameControllerView;

    /// <summary>
    /// Read in both BeginAnimation and EndAnimation, so each LockNormalSpeed call is paired with
    /// one UnlockNormalSpeed as long as the flag does not change between them.
    /// </summary>
    public bool normalSpeedLockOnTransition;

    public void BeginAnimation()
    {
        gameControllerView.playingTransitionAnimation = true;

        if (normalSpeedLockOnTransition)
        {
            gameControllerView.LockNormalSpeed();
        }

    }

    public void EndAnimation()
    {
        gameControllerView.playingTransitionAnimation = false;
        // Deactivating the object stops the animation that raised this event.
        gameObject.SetActive(false);

        if (normalSpeedLockOnTransition)
        {
            gameControllerView.UnlockNormalSpeed();
        }
    }

    public void PlaySound(AudioEffectType soundType)
    {
        SoundManager.PlaySFX(soundType);
    }
}
