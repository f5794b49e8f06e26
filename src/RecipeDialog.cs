/*
 * A menu that shows one recipe: its name, its level, its rarity art, a preview of the crafted
 * weapon, armor or defence unit, and the heroes that can use it. ShowForRecipe fills in this fixed
 * part and then calls ShowDisplayForCurrentRecipe. That method turns on one of the craft, learn,
 * learning or locked panels, chosen by the recipe's status in the player's crafting data. The
 * status-based refresh runs again when a menu returns here, when a learn or finish-now purchase
 * succeeds in a child display, and when learning of the shown recipe completes while the dialog is
 * enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using TMPro;

public class RecipeDialog : Menu
{
    // Object References
	public Button backBtn;
    public TextMeshProUGUI nameTxt;
    public TextMeshProUGUI recipeLevelTxt;
    public Image recipeBgImg;
    public Image recipeBorderImg;
    public Image recipeItemImg;

    public CraftableItemDisplayPanel itemDisplayPanel;

    public GameObject usedByParent;
    public GameObject usedByPrefab;
    public GameObject usedByPanel;

    public CraftRecipeDisplay craftRecipeDisplay;
    public LearnRecipeDisplay learnRecipeDisplay;
    public LearningRecipeDisplay learningRecipeDisplay;

    public GameObject lockedDisplay;
    public TextMeshProUGUI lockedTxt;
    public TextMeshProUGUI lblAttack;
    public TextMeshProUGUI lblDefense;
    public TextMeshProUGUI lblCraftingComponents;
    public TextMeshProUGUI lblCanBeUsedBy;
    public TextMeshProUGUI lblTimeToLearn;
    public TextMeshProUGUI lblLearn;
    public TextMeshProUGUI lblComponentsNeeded;
    public TextMeshProUGUI lblCraft;
    public TextMeshProUGUI lblLearningRecipe;
    public TextMeshProUGUI lblTimeLeftUntilLearned;
    public TextMeshProUGUI lblFinishNow;
    public TextMeshProUGUI lblWatchVideo;
    public GameObject componentInventoryObj;

    // Current recipe
    private Recipe recipe;

    private void Awake()
    {
        // All static labels get their localized text once, when the component first wakes.
        lblAttack.text = Localization.Instance.GetText("RecipeDlg.Attack");
        lblDefense.text = Localization.Instance.GetText("RecipeDlg.Defense");
        lblCraftingComponents.text = Localization.Instance.GetText("RecipeDlg.CraftingComponents");
        lblCanBeUsedBy.text = Localization.Instance.GetText("RecipeDlg.CanBeUsedBy");
        lblTimeToLearn.text = Localization.Instance.GetText("RecipeDlg.TimeToLearn");
        lblLearn.text = Localization.Instance.GetText("RecipeDlg.Learn");
        lblComponentsNeeded.text = Localization.Instance.GetText("RecipeDlg.ComponentsNeeded");
        lblCraft.text = Localization.Instance.GetText("RecipeDlg.CraftBtn");
        lblLearningRecipe.text = Localization.Instance.GetText("RecipeDlg.LearningRecipe");
        lblTimeLeftUntilLearned.text = Localization.Instance.GetText("RecipeDlg.TimeLeftUntilLearned");
        lblFinishNow.text = Localization.Instance.GetText("RecipeDlg.FinishNow");
        lblWatchVideo.text = Localization.Instance.GetText("RecipeDlg.WatchVideo");

        backBtn.onClick.AddListener( BackClicked );
    }

    private void OnEnable()
    {
        // Subscribed while enabled and removed in OnDisable, so the handler is not left on the
        // profile's crafting data once the dialog is disabled.
        Secure.PlayerProfile.Instance.crafting.RecipeLearningCompleteEvent += RecipeLearningComplete;
    }

    private void OnDisable()
    {
        Secure.PlayerProfile.Instance.crafting.RecipeLearningCompleteEvent -= RecipeLearningComplete;
    }

    public override void BackClicked()
    {
        Hide();
    }

    public void ShowForRecipe(Recipe recipe)
    {
        Show();

        this.recipe = recipe;
        // Opening the recipe clears its improved flag and marks it as seen before anything is
        // drawn.
        recipe.isImproved = false;
        recipe.SetSeen();

        nameTxt.text = Localization.Instance.GetFormatedText("RecipeDlg.Title", "ItemName", recipe.Name);

        // The minimum and maximum craft levels pick the texts. When both are 5, no "+" is added to
        // the stats and the ItemLevel text shows 5. When they are 5 and 8, the stats get a "+" and
        // the ItemLevelMax text is used, still filled with the minimum, 5.
        int minCraftLevel = Secure.PlayerProfile.Instance.crafting.GetMinCraftLevel(recipe, recipe.baseLevel);
        int maxCraftLevel = Secure.PlayerProfile.Instance.crafting.GetMaxCraftLevel(recipe, recipe.baseLevel);

        if (minCraftLevel == maxCraftLevel)
            itemDisplayPanel.addToStat = string.Empty;
        else
            itemDisplayPanel.addToStat = "+";

        if (minCraftLevel == maxCraftLevel)
            recipeLevelTxt.text = Localization.Instance.GetFormatedText("RecipeDlg.ItemLevel", "Level", minCraftLevel.ToString()); 
        else
            recipeLevelTxt.text = Localization.Instance.GetFormatedText("RecipeDlg.ItemLevelMax", "Level", minCraftLevel.ToString()); 


        recipeItemImg.sprite = recipe.Image;
        // The rarity's enum value is the index into both sprite arrays, so each array needs an
        // entry for every rarity value.
        recipeBorderImg.sprite = DataAsset.Instance.def.globalAssets.rarityIconBorders[(int)recipe.Rarity];
        recipeBgImg.sprite = DataAsset.Instance.def.globalAssets.rarityIconBGSprites[(int)recipe.Rarity];

        List<UnitAsset> usedBy = null;
        // Weapons and armor get a preview item at the minimum craft level plus a list of heroes
        // that can equip them. Any other recipe takes the else branch, which reads it as a
        // DefenceRecipe.
        if ( recipe is WeaponRecipe || recipe is ArmorRecipe  )
        {
            if ( recipe is WeaponRecipe  )
            {
                WeaponRecipe weaponRecipe = recipe as WeaponRecipe;
                WeaponAsset weaponAsset = weaponRecipe.weaponDef;
                Weapon weapon = new Weapon();
                weapon.InitDataDef( weaponAsset );
                weapon.level = minCraftLevel;
                itemDisplayPanel.SetItem( weapon );
                usedBy = weaponAsset.GetHeroesEquippableBy();
            }
            else if( recipe is ArmorRecipe  )
            {
                ArmorRecipe armorRecipe = recipe as ArmorRecipe;
                ArmorSetAsset armorAsset = armorRecipe.armorDef;
                Armor armor = new Armor();
                armor.InitDataDef( armorAsset );
                armor.level = minCraftLevel;
                itemDisplayPanel.SetItem( armor );
                usedBy = armorAsset.GetHeroesEquippableBy();
            }
            
            usedByPanel.SetActive(true);
        }
        else
        {
            // The defence preview unit uses the asset's own minimum level, not the craft levels
            // computed above, and the used-by panel is hidden.
            DefenceRecipe defenceRecipe = recipe as DefenceRecipe;
            UnitAsset unitAsset = defenceRecipe.unitAsset;
            Unit unit = new Unit();
            unit.InitNew ( UnitType.Defense, unitAsset.unitCode, unitAsset );
            unit.level = unitAsset.minLevel;
            unit.SetMonsterDefenceSkillLevels();
            itemDisplayPanel.SetUnit( unit );
            usedByPanel.SetActive(false);
        }

        // Removes the icons of the previously shown recipe. For a defence recipe usedBy stays
        // null, so the list is left empty.
        foreach (Transform child in usedByParent.transform)
            GameObject.Destroy(child.gameObject);

        if ( usedBy != null )
        {
            foreach ( UnitAsset asset in usedBy )
            {
                GameObject anObj = Instantiate(usedByPrefab);
                // Passing false keeps the prefab's local layout relative to the new parent.
                anObj.transform.SetParent(usedByParent.transform, false);
                // The prefab must have a child named Image with an Image component, or this line
                // throws.
                anObj.transform.Find("Image").gameObject.GetComponent<Image>().sprite = asset.icon;
            }
        }

        ShowDisplayForCurrentRecipe();
    }

    /// <summary>
    /// All five objects are hidden first, so only the ones for the current status are shown
    /// afterwards. A status with no matching case leaves everything hidden.
    /// </summary>
    public void ShowDisplayForCurrentRecipe()
    {
        craftRecipeDisplay.gameObject.SetActive(false);
        learnRecipeDisplay.gameObject.SetActive(false);
        learningRecipeDisplay.gameObject.SetActive(false);
        lockedDisplay.SetActive(false);
        componentInventoryObj.SetActive(false);

        RecipeStatus recipeStatus = Secure.PlayerProfile.Instance.crafting.GetRecipeStatus(recipe);
        switch (recipeStatus)
        {
            case RecipeStatus.Learnt:
                craftRecipeDisplay.gameObject.SetActive(true);
                craftRecipeDisplay.ShowForRecipe(recipe);
                // The component inventory is shown only with the craft panel, where components are
                // spent.
                componentInventoryObj.SetActive(true);
                break;
            case RecipeStatus.LearningInProgress:
                learningRecipeDisplay.gameObject.SetActive(true);
                learningRecipeDisplay.ShowForRecipe(recipe);
                break;
            // A recipe whose type is already being learnt shares the learn panel with CanLearn,
            // and the learn button's own checks decide what a click does.
            case RecipeStatus.OtherLearningInProgress:
            case RecipeStatus.CanLearn:
                learnRecipeDisplay.gameObject.SetActive(true);
                learnRecipeDisplay.ShowForRecipe(recipe);
                break;
            case RecipeStatus.Locked:
                lockedDisplay.SetActive(true);
                lockedTxt.text = Localization.Instance.GetText("RecipeDlg.Locked");
                break;
            case RecipeStatus.Undiscovered:
                lockedDisplay.SetActive(true);
                lockedTxt.text = Localization.Instance.GetText("RecipeDlg.Undiscovered");
                break;
        }
    }

    public override void ReturnShow(Menu menuReturnedFrom)
    {
        // Coming back from another menu, for example a purchase or crafting dialog, may have
        // changed the status, so the panel is chosen again.
        ShowDisplayForCurrentRecipe();
    }

    /// <summary>
    /// Called by the craft panel after a successful craft, before the crafting dialog opens.
    /// </summary>
    public void Close()
    {
        Hide();
    }

    void RecipeLearningComplete(Recipe recipeCompleted, CraftingType craftingType)
    {
        // Ignores the completion of any other recipe.
        if (recipe == recipeCompleted)
        {
            ShowDisplayForCurrentRecipe();
        }
    }
}
