/*
 * Waits for the player to pick the first mode pane. Each update, until set up, it finds every
 * ModePane2 and, once at least three exist, sorts them by sibling index and takes the lowest. It
 * hooks that pane's selectModeBtn, optionally adds a marker 100 units to its right and hands the
 * button with the pane's transform to the click blocker. The click unhooks, removes the marker and
 * fires the next-state trigger.
 */
using UnityEngine;

public class ACWaitForModeClickBehaviour : StateMachineBehaviour 
{
	public Transform clickHerePrefab;
	private Transform instance = null;
	private ModePane2 selected;
	private UnityEngine.UI.Button btn;
	private Animator animator = null;

	public override void OnStateEnter( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		this.animator = animator;
	}

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if( btn != null )
			return;

		ModePane2[] modepanes = GameObject.FindObjectsOfType<ModePane2>();
		// With fewer than three panes, setup is skipped and retried on the next update.
		if( modepanes.Length < 3 )
			return;
		// Sorting by sibling index makes element 0 the pane earliest under its parent, whatever
		// order FindObjectsOfType returns; sibling indices 2, 0, 1 yield the pane at 0.
		System.Array.Sort( modepanes, (a, b) => a.transform.GetSiblingIndex().CompareTo( b.transform.GetSiblingIndex() ) );
		selected = modepanes [0];
		btn = selected.selectModeBtn;
		btn.onClick.AddListener (OnClick);
		
		if( clickHerePrefab != null )		
		{
			if( btn == null )
			{
				return;
			}
			instance = GameObject.Instantiate (clickHerePrefab);
			instance.transform.SetParent (btn.transform, false);
			instance.transform.localPosition = new Vector3(100,0,0);
			
		}
		
		// The blocker receives the whole pane's transform, not the button's.
		BNewTutorialManager.Instance.clickBlocker.Block(btn, selected.transform, true);
		
	}

	private void OnClick()
	{
		btn.onClick.RemoveListener (OnClick);

		if( instance != null )
		{
			GameObject.Destroy( instance.gameObject );
			instance = null;
		}

		animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);

		animator = null;
	}

}
