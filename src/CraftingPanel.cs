/*
 * Runs a timed progress bar for a crafted item. ShowForItem stores the item, resets the elapsed
 * time and opens the panel. Update then fills the slider each frame. Once timeToTake seconds have
 * passed, it hides the panel, plays a sound and opens the crafted-item menu with the stored item.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


//Controls the progress UI shown while an item is being crafted
public class CraftingPanel : Menu
{
    public Slider progressSlider;
    
    private CombineItem createdItem;
    public float timeToTake = 4f;
    private float timePassed;

    public TextMeshProUGUI lblTitle;

    private void Awake()
    {
        lblTitle.text = Localization.Instance.GetText("CraftDlg.Crafting");
    }

    public void ShowForItem( CombineItem createdItem )
    {
        this.createdItem = createdItem;
        timePassed = 0;
        Show();
    }

    protected override void Update()
    {
        base.Update();

        // Time only advances while this panel is the top menu, so any menu opened over it pauses
        // the progress instead of letting it finish unseen.
        if (Menus.Instance.IsMenuOnTop("CraftingPanel"))
        {
            timePassed += Time.deltaTime;

            if (timePassed >= timeToTake)
            {
                progressSlider.value = 1;

                Hide();

                SoundManager.PlaySFX(AudioEffectType.UI_EQUIPWEAPON, 1f);

                Menus.Instance.craftedItemMenu.Open();
                Menus.Instance.craftedItemMenu.SetObject(createdItem);
            }
            else
            {
                // For example, with timeToTake at 4 and 1 second elapsed, the slider shows 0.25.
                progressSlider.value = timePassed / timeToTake;
            }
        }
    }
}
