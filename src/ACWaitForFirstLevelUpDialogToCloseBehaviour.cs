/*
 * Guides the player through closing the lord level-up dialog. Entry records whether the click
 * blocker is active, optionally places a marker on the dialog at posX and posY, and hooks the
 * dialog's wholeMenuBtn. Clicking that button unhooks the handler and re-shows the blocker button
 * if the blocker had been active. Each update hides the blocker button while pendingLordXP is
 * zero. Once the tutorial can show, it destroys the marker, unhooks and fires the next-state
 * trigger.
 */
using UnityEngine;

public class ACWaitForFirstLevelUpDialogToCloseBehaviour : StateMachineBehaviour {
    public Transform clickHerePrefab;

    private Transform instance = null;
    private UnityEngine.UI.Button btn;
    private bool prevBlockState;
    /// <summary>
    /// Marker position in the dialog's local space.
    /// </summary>
    public float posX = 675f;
    public float posY = -305f;
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        prevBlockState = BNewTutorialManager.Instance.clickBlocker.gameObject.activeInHierarchy;

        if( clickHerePrefab != null )
        {
            instance = GameObject.Instantiate (clickHerePrefab);

            instance.transform.SetParent (Menus.Instance.lordLevelUpDialog.transform, false);
            instance.transform.localPosition = new Vector3(posX,posY,0);
            instance.gameObject.SetActive( true );
        }

        btn = Menus.Instance.lordLevelUpDialog.wholeMenuBtn;
        btn.onClick.AddListener (OnClick);
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Runs on every update, so if OnClick re-showed the blocker button while pending XP is
        // zero, the next update hides it again.
        if( Secure.PlayerProfile.Instance.pendingLordXP == 0 )
            BNewTutorialManager.Instance.clickBlocker.HideBlockBtn();

        if( Menus.Instance.CanShowTutorial() )
        {
            if( instance != null )
                GameObject.Destroy( instance.gameObject );
            // Also unhooks here for the case where OnClick never ran; removing an absent listener
            // does nothing.
            btn.onClick.RemoveListener (OnClick);
			animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
        } 
    }

    private void OnClick()
    {
        btn.onClick.RemoveListener (OnClick);
        if( prevBlockState )
        {
            BNewTutorialManager.Instance.clickBlocker.ShowBlockBtn();
        }
    }




}
