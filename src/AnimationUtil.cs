/*
 * On Start, plays the named Animator state on layer 0 from a random normalized time between 0 and
 * 1, so several instances start at different points.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class AnimationUtil : MonoBehaviour 
{
	public string animationName; //Working for Animator only. To Play the right Animation at the start.

    private void Start()
    {
		Animator animator = GetComponent<Animator>();
		animator.Play(animationName, 0, Random.Range(0.0f, 1.0f));
	}
}
