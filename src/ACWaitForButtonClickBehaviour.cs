/*
 * Runs a tutorial state that waits for the player to click a UI button named buttonName. On entry
 * it shows the click blocker's button. Each update, until a match is found, it scans every Button
 * that has a Canvas above it and takes the btnIndex-th one with that name. It then hooks OnClick,
 * passes the button to clickBlocker.Block and, if a prefab is set, parents a marker under it. The
 * click unhooks the listener, destroys the marker and fires the next-state trigger on the animator
 * cached at entry.
 */
using UnityEngine;

public class ACWaitForButtonClickBehaviour : StateMachineBehaviour 
{
    public string buttonName;
    /// <summary>
    /// Zero-based count among matching buttons in FindObjectsOfType order, so 1 picks the second
    /// button that has this name.
    /// </summary>
    public int btnIndex;
    private UnityEngine.UI.Button btn;

    private Animator animator = null;

    public Transform clickHerePrefab;
    private Transform instance = null;
    public Vector3 clickHereOffset;

    public override void OnStateEnter( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
    {
        this.animator = animator;
        BNewTutorialManager.Instance.clickBlocker.ShowBlockBtn();
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // The search repeats on every update until a button is found, so a button that appears
        // after the state is entered is still caught.
        if( btn == null )
        {
            UnityEngine.UI.Button[] btns = GameObject.FindObjectsOfType<UnityEngine.UI.Button>();
            int ctr = 0;
            foreach( UnityEngine.UI.Button buton in btns )
            {
                Canvas canvas = buton.transform.GetComponentInParent<Canvas>();
                // Buttons with no Canvas ancestor are skipped and are not counted toward btnIndex.
                if( canvas == null )
                    continue;

                if( buton.name == buttonName )
                {
                    // Earlier same-named buttons only advance ctr; with btnIndex 2, the first two
                    // matches raise ctr to 1 and then 2, and the third match is taken.
                    if( ctr == btnIndex )
                    {
                        btn = buton;
                        btn.onClick.AddListener (OnClick);
                        BNewTutorialManager.Instance.clickBlocker.Block(btn, btn.transform, true);
                        break;
                    }
                    else
                        ctr += 1;
                }
             }

        

            if( clickHerePrefab != null )        
            {
                if( btn == null ) 
                {
                    return;
                }
                instance = GameObject.Instantiate (clickHerePrefab);
                instance.transform.SetParent (btn.transform, false);
                // clickHereOffset is added to the prefab's own local position rather than
                // replacing it.
                instance.transform.localPosition += clickHereOffset;

            }

        }

    }

    public void OnClick()
    {
        btn.onClick.RemoveListener (OnClick);

        if( instance != null )
        {
            GameObject.Destroy( instance.gameObject );
            instance = null;
        }
        // Uses the animator stored in OnStateEnter, which is then cleared.
        animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);

        animator = null;
    }

}
