/*
 * Puts the message in the label, activates the popup, plays its "Show" animation, and hides itself
 * again when that animation's event calls OnShowComplete.
 */
using UnityEngine;
using UnityEngine.UI;

public class BCantUseSoulSkillDialog : MonoBehaviour
{
	public Text lblMsg;
	public Animator animator;

	public void Show( BUISoulSkillButton btn, string msg )
	{
		lblMsg.text = msg;
		gameObject.SetActive( true );
		animator.SetTrigger( "Show" );
	}

	public void OnShowComplete()
	{
		gameObject.SetActive( false );
	}
}
