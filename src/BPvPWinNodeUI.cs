/*
 * Marks one PvP round node as won or lost by firing the matching Animator trigger.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BPvPWinNodeUI : MonoBehaviour
{
	public Animator animator;
	
	public void ShowWon()
	{
		animator.SetTrigger("ShowWon");
	}
	
	public void ShowLost()
	{
		animator.SetTrigger("ShowLost");
	}
}
