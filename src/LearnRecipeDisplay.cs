/*
 * Shows a recipe's learn time and gold learn cost, and handles the learn button. A click takes one
 * of three paths: it opens the recipe of the same type that is already being learnt, it reports
 * that artisan levels are too low, or it asks for a gold purchase. When that purchase succeeds,
 * its callback ConfirmLearn starts learning, saves the profile and refreshes the recipe dialog.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LearnRecipeDisplay : MonoBehaviour
{
    // Object References
    public ArtisanReqDisplay artisanReqDisplay;
    public TextMeshProUGUI learnTimeTxt;
    public Button learnBtn;
    public TextMeshProUGUI learnCostTxt;

    // Current recipe
    private Recipe recipe;

    private void Awake()
    {
        learnBtn.onClick.AddListener( LearnClicked );
    }

    public void ShowForRecipe(Recipe recipe)
    {
        this.recipe = recipe;

        artisanReqDisplay.SetRecipe(recipe);
        // The recipe's learn time goes through the same formatter that the learning display uses
        // for the time remaining.
        learnTimeTxt.text = TimeUtils.TimeRemainingToTKFormat(recipe.GetLearnTime());
        learnCostTxt.text = recipe.GetLearnCost().ToString();
    }

    void LearnClicked()
    {
        SoundManager.PlaySFX(AudioEffectType.UI_CLICK2);

        // This check runs before the artisan check, so when a recipe of this type is already being
        // learnt, its learning dialog opens instead of a new purchase being offered.
        if (Secure.PlayerProfile.Instance.crafting.IsLearningRecipeOfType(recipe))
        {
            Recipe learningRecipe = Secure.PlayerProfile.Instance.crafting.GetLearningRecipeOfType(recipe);
            Menus.Instance.learningRecipeDialog.ShowForRecipe(learningRecipe);
        }
        else if (!Secure.PlayerProfile.Instance.crafting.CanArtisansCraft(recipe))
        {
            Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetText("RecipeDlg.HigherArtisanLevelsRequired"));
        }
        else
        {
            string purchaseString = Localization.Instance.GetFormatedText("RecipeDlg.StartLearning", "RecipeName", recipe.Name);
            // The callback is registered before ShowPurchase opens the dialog. ConfirmLearn uses
            // the recipe field as it stands when the purchase succeeds.
            Menus.Instance.buyConfirmDialog.AddPurchaseSuccessEvent( ConfirmLearn );
            Menus.Instance.buyConfirmDialog.ShowPurchase(purchaseString, recipe.GetLearnCost(), CurrencyType.Gold, false, AnalyticsManager.VideoRewardType.Interstitial, 15);
        }
    }

    void ConfirmLearn()
    {
        Secure.PlayerProfile.Instance.crafting.LearnRecipe(recipe);
        Secure.PlayerProfile.Instance.Save(false);

        // The recipe's status has changed, so the parent dialog switches to the panel that matches
        // it.
        Menus.Instance.recipeDialog.ShowDisplayForCurrentRecipe();
    }
}
