/*
 * Waits for a click on the map icon chosen by mapNum. Each update, until set up, it finds all
 * MapIcon objects and, when mapNum is in range, counts back from the end of that array. It hooks
 * the icon's Button, hands it to the click blocker and optionally places a marker 100 units above
 * it. The click unhooks, removes the marker and fires the next-state trigger.
 */
using UnityEngine;

public class ACWaitForSelectMapIconBehaviour : StateMachineBehaviour 
{
	public Transform clickHerePrefab;
	/// <summary>
	/// One-based position counted from the end of the found array; 0, or a value above the icon
	/// count, makes setup wait.
	/// </summary>
	public int mapNum;

	private Transform instance = null;
	private MapIcon selected;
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
		
		MapIcon[] icons = GameObject.FindObjectsOfType<MapIcon>();
		// Setup is skipped and retried on later updates while no icons exist or mapNum is out of
		// range.
		if( icons.Length < 1 || mapNum < 1 || mapNum > icons.Length )
			return;
		
		// With five icons, mapNum 1 gives index 4 and mapNum 5 gives index 0.
		selected = icons[icons.Length - mapNum];

		btn = selected.GetComponent<UnityEngine.UI.Button> ();
		btn.onClick.AddListener (OnClick);
		BNewTutorialManager.Instance.clickBlocker.Block(btn, selected.transform, true);
			
		if( clickHerePrefab != null )		
		{
			if( btn == null )
			{
				return;
			}
			instance = GameObject.Instantiate (clickHerePrefab);
			instance.transform.SetParent (btn.transform, false);
			instance.transform.localPosition = new Vector3(0,100,0);
			
		}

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
