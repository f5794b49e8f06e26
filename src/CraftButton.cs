/// <summary>
/// Opens the crafting list menu for its category when either of its two buttons is clicked. While
/// enabled, it listens to the profile's crafting events: its category's recipe-improved event plays
/// an animator trigger, and the shared learning-complete event refreshes the learning display.
/// OnEnable subscribes and OnDisable removes the same handlers through matching switches on
/// craftingType, so a new category must be added to both. The recipe being learned is cached and
/// its remaining-time text is refreshed about once a second. Only the Defence category can be
/// locked, depending on the tower feature unlock.
/// </summary>
public class CraftButton : UnityEngine.MonoBehaviour
{
    public CraftingType craftingType;
    public UnityEngine.UI.Button bigPictureBtn;
    public UnityEngine.UI.Button regularBtn;
    public UnityEngine.Animator recipeImprovedAnim;
    public UnityEngine.GameObject learningObj;
    public TMPro.TextMeshProUGUI learningTimeTxt;
    public TMPro.TextMeshProUGUI improvedRecipeTxt;
    public MessagePopupDisplayer msgPopupDisplayerBig;
    public MessagePopupDisplayer msgPopupDisplayerRegs;

    /// <summary>
    /// Set only by UpdateLearningRecipeVis and null when nothing of this type is learning; Update
    /// reads it only while learningObj is active, and learningObj is shown only when this is
    /// non-null.
    /// </summary>
    Recipe recipe;
    float timer;

    void Awake()
    {
        // Listen for button clicks.
        bigPictureBtn.onClick.AddListener(CraftBtnClicked);
        regularBtn.onClick.AddListener(CraftBtnClicked);

        // Display localized string.
        improvedRecipeTxt.text = Localization.Instance.GetText("CraftingMenu.CraftButton.ImprovedRecipeTxt", null);

        // Set tips text.
        if ( msgPopupDisplayerBig != null ) {
            msgPopupDisplayerBig.messageStr = Localization.Instance.GetText("CraftingMenu.CraftButton.CraftMachinesLocked", null);
        }
        if ( msgPopupDisplayerRegs != null ) {
            msgPopupDisplayerRegs.messageStr = Localization.Instance.GetText("CraftingMenu.CraftButton.CraftMachinesLocked", null);
        }
    }

    void OnEnable()
    {         
        // Starting at 1 makes the first frame with any positive deltaTime refresh the text, e.g. 1
        // + 0.016 = 1.016 > 1.
        timer = 1f; // Set initial time to update recipe learning amount to 1 sec.

        // Register for crafting events.
        switch (craftingType) {
        case CraftingType.Weapon:
            Secure.PlayerProfile.Instance.crafting.WeaponRecipeImprovedEvent += RecipeImproved;
            break;
        case CraftingType.Armor:
            Secure.PlayerProfile.Instance.crafting.ArmorRecipeImprovedEvent += RecipeImproved;
            break;
        case CraftingType.Defence:
            Secure.PlayerProfile.Instance.crafting.DefenceRecipeImprovedEvent += RecipeImproved;

            // Lock the button if necessary.
            SetLocked( !Secure.PlayerProfile.Instance.GetFeatureUnlock(FeatureUnlockType.Tower, 1).unlocked );
            break;
        }

        // Listen for recipe learning events
        Secure.PlayerProfile.Instance.crafting.RecipeLearningCompleteEvent += RecipeLearningComplete;

        // Learning may have started or finished while this was disabled and not listening, so the
        // display is rebuilt here.
        UpdateLearningRecipeVis();
    }

    void OnDisable()
    {
        // Unregister for events.
        switch (craftingType) {
        case CraftingType.Weapon:
            Secure.PlayerProfile.Instance.crafting.WeaponRecipeImprovedEvent -= RecipeImproved;
            break;
        case CraftingType.Armor:
            Secure.PlayerProfile.Instance.crafting.ArmorRecipeImprovedEvent -= RecipeImproved;
            break;
        case CraftingType.Defence:
            Secure.PlayerProfile.Instance.crafting.DefenceRecipeImprovedEvent -= RecipeImproved;
            break;
        }
        Secure.PlayerProfile.Instance.crafting.RecipeLearningCompleteEvent -= RecipeLearningComplete;
    }

    //  ===============================================
    // Update is called once per frame
    void Update()
    {
        if ( learningObj.activeInHierarchy ) { // Only if recipe visible and learning is occuring.
            // Update every second (rather than every frame).
            timer += UnityEngine.Time.deltaTime;
            if ( timer > 1f ) {
                // Subtracting keeps the overshoot instead of discarding it, e.g. 1.02 becomes
                // 0.02, so updates stay close to one-second spacing.
                timer -= 1f;
                // Update remaining learning time.
                learningTimeTxt.text = LearningRecipeDisplay.FormatRecipeLearningTimeRemaining(recipe);
            }
        }
    }

    void RecipeLearningComplete(Recipe recipeCompleted, CraftingType craftingType)
    {
        // The completion event fires for every category, so only matching types refresh; the
        // parameter shadows the field, hence this.
        if ( this.craftingType == craftingType ) {
            UpdateLearningRecipeVis();
        }
    }

    void UpdateLearningRecipeVis()
    {
        recipe = Secure.PlayerProfile.Instance.crafting.GetLearningRecipeOfType(craftingType);

        // Display/hide recipe(s) that are learning.
        learningObj.SetActive(recipe != null);

        if ( recipe != null ) {
            learningTimeTxt.text = LearningRecipeDisplay.FormatRecipeLearningTimeRemaining(recipe);
        }
    }

    void CraftBtnClicked()
    {
        // Show the craft menu.
        Menus.Instance.craftListMenuNew.Open(craftingType);
    }

    //  ===============================================
    // CALLBACKS

    /// When a recipe improved callback happens...
	void RecipeImproved()
    {
        // Toggle little popup showing recipe improved.
        recipeImprovedAnim.SetTrigger("Show");
    }


    /// <summary>
    /// Locking disables both buttons, greys the visuals, and activates the popups so they show the
    /// locked tip text set in Awake.
    /// </summary>
    void SetLocked(bool locked)
    {
        bigPictureBtn.interactable = !locked;
        regularBtn.interactable = !locked;
        SetDisabledColors(locked);
        msgPopupDisplayerBig.active = locked;
        msgPopupDisplayerRegs.active = locked;
    }

    void SetDisabledColors(bool yes)
    {
        // THIS VERSION ADJUSTS THE COLOR OF THE GAMEOBJECT AND ANY ADJUSTABLE CHILDREN.
        StateColor topStateColor = GetComponent<StateColor>();
        if (topStateColor != null) {
            topStateColor.SetOn(yes);
        }
        // Passing true includes inactive children, and Unity's GetComponentsInChildren also
        // returns this GameObject's own StateColor, so the top one receives SetOn twice.
        StateColor[] stateColors = GetComponentsInChildren<StateColor>(true);
        foreach (StateColor stateColor in stateColors) {
            stateColor.SetOn(yes);
        }
    }
}
