/*
 * Gives animation events and UI callbacks one-argument entry points to set Animator parameters and
 * play sound effects. SetInt and SetFloat take the parameter name from the event's string value
 * and the value from its int or float field. The audio methods forward to SoundManager.PlaySFX at
 * full volume.
 */
using UnityEngine;

public class AnimatorHelper : MonoBehaviour 
{
	public Animator animator;

	public void Trigger(string name)
	{
		animator.SetTrigger(name);
	}

	public void SetBoolTrue(string name)
	{
		animator.SetBool(name, true);
	}
	
	public void SetBoolFalse(string name)
    {
		animator.SetBool(name, false);
	}
	
	public void SetInt(AnimationEvent animEvent)
    {
		animator.SetInteger(animEvent.stringParameter, animEvent.intParameter);
	}

	public void SetFloat(AnimationEvent animEvent)
    {
		animator.SetFloat(animEvent.stringParameter, animEvent.floatParameter);
	}

    public void PlayAudio(AudioEffectType track)
    {
        // Tracks whose numeric value is 28 or lower are only logged, never played.
        if ((int)track <= 28)
        {
            Debug.Log("shouldn't be playing this track: " + track.ToString());
            return;
        }
        SoundManager.PlaySFX(track, 1f);
    }

    public void PlayRandomAudio(AudioEffectType track)
    {
        if ((int)track <= 28)
        {
            Debug.Log("shouldn't be playing this track: " + track.ToString());
            return;
        }

        // Plays on roughly 1% of calls: only a roll of 0.01 or less passes.
        float chance = Random.Range(0.0f, 1.0f);
        if (chance <= 0.01f)
        {
            SoundManager.PlaySFX(track, 1f);
        }
    }
}
