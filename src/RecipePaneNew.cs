/*
 * Drives one recipe tile on the crafting overview. SetRecipe stores the recipe, sets its rarity
 * art and hides the info, learning and glow elements. UpdateVis reads the recipe's current status
 * from the player profile and switches the tile to the matching look. Each look starts from a
 * shared reset and then turns on its own parts. While a recipe is being learnt, Update refreshes
 * the remaining-time text once a second. Clicking the tile opens the recipe dialog unless the
 * recipe is hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using Location = Secure.Client.Location;
using TMPro;

//Controls UI for one of the elements on the Crafting Overview Screen
public class RecipePaneNew : MonoBehaviour
{
    //for Recipes
    public GameObject glow;
    public Image bgImg;
    public Image borderImg;
    public Image itemImg;
    public Sprite hiddenSprite;

    public GameObject infoObj;
    public TextMeshProUGUI infoTxt;

    public GameObject learningObj;
    public TextMeshProUGUI learningTimeTxt;

    public GameObject lockedObj;
    public Image nextArrow;
    public Sprite[] nextArrowSprites;
    public GameObject newItemObj;
    public TextMeshProUGUI newItemTxt;

    private Recipe recipe;
    private float timer;

    private void Awake()
    {
        GetComponent<Button>().onClick.AddListener(PaneClicked);
    }

    /// <summary>
    /// The rarity enum's integer value is used directly as an index into the border and background
    /// sprite arrays, so those arrays need an entry for every rarity. The arrow that links to the
    /// next tile is hidden on the last tile.
    /// </summary>
    public void SetRecipe(Recipe recipe, bool isLast)
    {
        this.recipe = recipe;

        borderImg.sprite = DataAsset.Instance.def.globalAssets.rarityIconBorders[(int)recipe.Rarity];
        bgImg.sprite = DataAsset.Instance.def.globalAssets.rarityIconBGSprites[(int)recipe.Rarity];

        infoObj.SetActive(false);
        learningObj.SetActive(false);

        glow.SetActive(false);

        nextArrow.gameObject.SetActive(!isLast);
    }

    public Recipe GetRecipe()
    {
        return recipe;
    }

    /// <summary>
    /// Locked and Undiscovered share one look. A status not listed here leaves the tile exactly as
    /// it was.
    /// </summary>
    public void UpdateVis()
    {
        RecipeStatus status = Secure.PlayerProfile.Instance.crafting.GetRecipeStatus(recipe);
        switch (status)
        {
            case RecipeStatus.Learnt:
                ShowLearntVis();
                break;
            case RecipeStatus.LearningInProgress:
                ShowLearningInProgressVis();
                break;
            case RecipeStatus.OtherLearningInProgress:
                ShowOtherLearningInProgressVis();
                break;
            case RecipeStatus.CanLearn:
                ShowCanLearnVis();
                break;
            case RecipeStatus.Locked:
            case RecipeStatus.Undiscovered:
                ShowLockedVis();
                break;
            case RecipeStatus.Hidden:
                ShowHiddenVis();
                break;

        }
    }

    /// <summary>
    /// Turns every element that any other look switches on back off, so a tile reused after a
    /// status change shows nothing left over from its earlier state.
    /// </summary>
    private void ShowDefaultVis()
    {
        itemImg.sprite = recipe.Image;
        infoObj.SetActive(false);
        learningObj.SetActive(false);

        glow.SetActive(false);

        lockedObj.SetActive(false);

        SetDisabledColors(false);

        newItemObj.SetActive(false);

        nextArrow.sprite = nextArrowSprites[0];
    }

    private void ShowLearntVis()
    {
        ShowDefaultVis();
        // Only learnt recipes use the second arrow sprite; every other look keeps the first from
        // the reset.
        nextArrow.sprite = nextArrowSprites[1];

        // When a recipe is both new and improved, it shows only the "new" tag.
        if (recipe.isNew)
        {
            newItemObj.SetActive(true);
            newItemTxt.text = Localization.Instance.GetText("CraftListDlg.Item.New");
        } else if (recipe.isImproved)
        {
            newItemObj.SetActive(true);
            newItemTxt.text = Localization.Instance.GetText("CraftListDlg.Item.Improved");
        }
    }

    private void ShowCanLearnVis()
    {
        ShowDefaultVis();

        infoObj.SetActive(true);
        infoTxt.text = Localization.Instance.GetText("CraftListDlg.Item.Learn");

        glow.SetActive(true);
    }

    private void ShowLearningInProgressVis()
    {
        ShowDefaultVis();

        infoObj.SetActive(true);
        infoTxt.text = Localization.Instance.GetText("CraftListDlg.Item.Learning");

        learningObj.SetActive(true);
        learningTimeTxt.text = LearningRecipeDisplay.FormatRecipeLearningTimeRemaining(recipe);
    }
    
    void Update()
    {
        if (learningObj.activeInHierarchy)
        {
            timer += Time.deltaTime;
            // Subtracting one second instead of zeroing the timer carries the overshoot forward.
            // For example, 1.02 leaves 0.02, so refreshes stay on an even one-second rhythm.
            if (timer > 1)
            {
                timer -= 1f;
                learningTimeTxt.text = LearningRecipeDisplay.FormatRecipeLearningTimeRemaining(recipe);
            }
        }
    }

    private void ShowOtherLearningInProgressVis()
    {
        ShowDefaultVis();

        infoObj.SetActive(true);
        infoTxt.text = Localization.Instance.GetText("CraftListDlg.Item.Learn");

        SetDisabledColors(true);
    }

    private void ShowLockedVis()
    {
        ShowDefaultVis();

        lockedObj.SetActive(true);

        SetDisabledColors(true);
    }
    
    private void ShowHiddenVis()
    {
        ShowDefaultVis();

        itemImg.sprite = hiddenSprite;

        lockedObj.SetActive(true);

        SetDisabledColors(true);
    }

    /// <summary>
    /// Applies the on/off state to the StateColor on this object and to every one beneath it.
    /// Inactive children are included, so hidden parts match once they are shown.
    /// </summary>
    private void SetDisabledColors(bool yes)
    {
        StateColor sc = GetComponent<StateColor>();
        if (sc != null)
        {
            sc.SetOn(yes);
        }

        StateColor[] colors = GetComponentsInChildren<StateColor>(true);
        foreach (StateColor color in colors)
        {
            color.SetOn(yes);
        }
    }

    private void PaneClicked()
    {
        // The status is checked again at click time rather than taken from the last UpdateVis, so
        // a hidden recipe never opens its dialog.
        if (Secure.PlayerProfile.Instance.crafting.GetRecipeStatus(recipe) == RecipeStatus.Hidden)
        {
            return;
        }
        SoundManager.PlaySFX(AudioEffectType.UI_CLICK2, 1f);
        Menus.Instance.recipeDialog.ShowForRecipe(recipe);
    }
}
