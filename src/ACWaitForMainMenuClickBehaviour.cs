/*
 * Waits for a click on the main-menu button chosen by the button field. On entry it maps the enum
 * value to one of four main-menu buttons, hooks shopBtnClicked and places a marker 100 units above
 * it in the button's local space. The handler unhooks itself from that same stored button, clears
 * it, destroys the marker and fires the next-state trigger on the cached animator.
 */
using UnityEngine;

public class ACWaitForMainMenuClickBehaviour : StateMachineBehaviour 
{

	public Transform clickHerePrefab;
	private Transform instance = null;
	private Animator animator;
    public WaitForMainMenuButton button;
    private UnityEngine.UI.Button btnParent;
    public bool attachToParent;

	private void shopBtnClicked()
	{
		// Uses the stored btnParent so the listener is removed from the button it was added to.
		btnParent.onClick.RemoveListener (shopBtnClicked);
        btnParent = null;
		GameObject.Destroy( instance.gameObject );
		instance = null;
		animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
		animator = null;
	}

    public override void OnStateEnter( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
    {
        this.animator = animator;
        // Cleared first so a button chosen on an earlier entry is not reused.
        btnParent = null;
        
        switch( button )
        {
        case WaitForMainMenuButton.Heroes:
            btnParent = Menus.Instance.mainMenu.heroesBtn.btn;
            break;
        case WaitForMainMenuButton.Battle:
            btnParent = Menus.Instance.mainMenu.battleBtn.btn;
            break;
        case WaitForMainMenuButton.Campaign:
            btnParent = Menus.Instance.mainMenu.campaignBtn.btn;
            break;
        // The Crafting choice maps to the artisans button.
        case WaitForMainMenuButton.Crafting:
            btnParent = Menus.Instance.mainMenu.artisansBtn.btn;
            break;
        }


        btnParent.onClick.AddListener (shopBtnClicked);
        instance = GameObject.Instantiate (clickHerePrefab);
        instance.transform.SetParent (btnParent.transform, false);
        instance.transform.localPosition = new Vector3(0,100,0);
    }
}
