/*
 * Waits for a click on the shop menu's heroes button. Entry hooks shopBtnClicked, puts a marker at
 * the button's origin and hands the button to the click blocker. The handler reads the same button
 * from the shop menu again to unhook itself, then destroys the marker and fires the next-state
 * trigger.
 */
using UnityEngine;

public class ACWaitForShopHeroesClickBehaviour : StateMachineBehaviour 
{
	public Transform clickHerePrefab;
	private Transform instance = null;
	private Animator animator;

	private void shopBtnClicked()
	{
		// The button is looked up again rather than stored, so unhooking depends on
		// shopMenu.heroesBtn still being the button hooked at entry.
		UnityEngine.UI.Button btnParent = Menus.Instance.shopMenu.heroesBtn;
		btnParent.onClick.RemoveListener (shopBtnClicked);

		GameObject.Destroy( instance.gameObject );
		instance = null;
		animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
		animator = null;
	}

	public override void OnStateEnter( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		this.animator = animator;

		UnityEngine.UI.Button btnParent = Menus.Instance.shopMenu.heroesBtn;
		btnParent.onClick.AddListener (shopBtnClicked);
		instance = GameObject.Instantiate (clickHerePrefab);
		instance.transform.SetParent (btnParent.transform, false);
		instance.transform.localPosition = new Vector3(0,0,0);
        BNewTutorialManager.Instance.clickBlocker.Block(btnParent, btnParent.transform, true);

    }
}
