/*
 * Click-here setup for a tab. Entering the state calls SearchForButton, whose body is empty. The
 * toggle handler and the per-frame update are empty as well, so the state itself changes nothing.
 */
using UnityEngine;

public class ACShowClickHereTabBehaviour : StateMachineBehaviour
{
	public string buttonName;
	public Vector2 size = new Vector2(100f,100f);
	public bool skipOnNotFound;
	public bool waitUntilFound;
	public int btnIndex;
	public bool reverseButtonOrder;
	
	/// <summary>
	/// Walks up through the parents to build a dotted path, for example Canvas.Panel.OK.
	/// </summary>
	private string GetTransformPath(Transform path)
	{
		if (path.parent == null)
		{
			return path.name;
		}
		
		return GetTransformPath(path.parent) + "." + path.name;
	}
	


	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
        SearchForButton();
	}
	
	private void SearchForButton()
	{
	}
	
	private void SelectedButton_ToggleEvent(bool isSelected)
	{
	}

	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
	}
}
