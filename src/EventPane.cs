/*
 * Older animated event pane base driven by an Animator through the IsShowing and IsMaximized
 * bools. Show and Hide set the showing flag. isHidden becomes true only through
 * HideAnimationFinished, so EventPanel can wait for the hide to end before destroying a completed
 * pane. A maximized pane minimizes itself after autoMinimizeTime seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class EventPane : MonoBehaviour
{
    public Animator animator;
    public Button thumbBtn;
    [HideInInspector]
    public bool isShowing;
    [HideInInspector]
    protected bool isMaximized;
    private float autoMinimizeTimer;
    public float autoMinimizeTime = 5;

    [HideInInspector]
    public bool isHidden = true;

    /// <summary>
    /// Copies the stored flags into the animator and fires the trigger for the matching state, so a
    /// re-enabled pane starts in the right pose.
    /// </summary>
    private void OnEnable()
    {
        animator.SetBool("IsShowing", isShowing);
        animator.SetBool("IsMaximized", isMaximized);
        if(isShowing)
        {
            if(isMaximized)
            {
                animator.SetTrigger("ShowingMaximized");
            }
            else
            {
                animator.SetTrigger("ShowingMinimized");
            }
        }
        else
        {
            animator.SetTrigger("Hidden");
        }
    }

    /// <summary>
    /// Show clears isHidden at once, but Hide leaves it set. A hidden pane therefore counts as not
    /// hidden until HideAnimationFinished is called.
    /// </summary>
    protected void Show()
    {
        isShowing = true;
        isHidden = false;
        animator.SetBool("IsShowing", isShowing);
    }

    protected void Hide()
    {
        isShowing = false;
        animator.SetBool("IsShowing", isShowing);
    }

    public void HideAnimationFinished()
    {
        isHidden = true;
    }

    public virtual bool IsCompleted()
    {
        return false;
    }

    private void Update()
    {
        // The timer only runs while maximized and resets when the pane minimizes. With the default
        // of 5, a pane maximized at time 0 minimizes at about 5 seconds.
        if (isMaximized)
        {
            autoMinimizeTimer += Time.deltaTime;
            if (autoMinimizeTimer >= autoMinimizeTime)
            {
                isMaximized = !isMaximized;
                animator.SetBool("IsMaximized", isMaximized);
                autoMinimizeTimer = 0;
            }
        }
    }

    protected void MaximizePane()
    {
        // The sound plays even when the pane is already maximized.
        SoundManager.PlaySFX(AudioEffectType.UI_UNSELECT1, 1f);
        if (!isMaximized)
        {
            animator.SetBool("IsMaximized", true);
            isMaximized = true;
        }
    }

    public virtual void UpdateEvent()
    {

    }
}
