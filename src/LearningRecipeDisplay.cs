/*
 * Shows the time left and the finish-now cost for a recipe being learnt, and refreshes both about
 * once a second from Update. It offers two ways to shorten learning. Finish Now asks for a metal
 * purchase of the gem cost; on success it force-finishes learning, saves and refreshes the recipe
 * dialog. Watch Video plays a rewarded ad, then takes the configured minutes off, counts the view
 * and saves. The video button is enabled only while today's count is below the daily limit. While
 * enabled, the display listens for the daily video count reset.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using CodeStage.AntiCheat.ObscuredTypes;
using Renromex.Framework.Utils;
using Renromex.Framework.LiNK.SKU;

public class LearningRecipeDisplay : MonoBehaviour
{
    // Object References
    public TextMeshProUGUI learningTimeTxt;

    public Button finishNowBtn;
    public TextMeshProUGUI finishNowCostTxt;

    public Button watchVideoBtn;
    public TextMeshProUGUI watchVideoBtnTxt;
    public TextMeshProUGUI watchVideoBtnLabel;

    // Current recipe
    private Recipe recipe;

    // Scene view update
    private float timer;

    private void Awake()
    {
        finishNowBtn.onClick.AddListener( FinishNowClicked );
        watchVideoBtn.onClick.AddListener( WatchVideoClicked );
    }

    private void OnEnable()
    {
        // Subscribed only while enabled and removed in OnDisable, so the reset can re-enable the
        // video button only while this panel is showing.
        Secure.PlayerProfile.Instance.crafting.VideosWatchedResetEvent += VideosWatchedReset;
    }

    private void OnDisable()
    {
        Secure.PlayerProfile.Instance.crafting.VideosWatchedResetEvent -= VideosWatchedReset;
    }

    public void ShowForRecipe(Recipe recipe)
    {
        this.recipe = recipe;
        
        UpdateWatchVideoVis();
        UpdateTimeVis();
    }

    void UpdateTimeVis()
    {
        learningTimeTxt.text = FormatRecipeLearningTimeRemaining(recipe);
        finishNowCostTxt.text = Secure.PlayerProfile.Instance.crafting.GetGemCostToFinishLearningRecipe(recipe).ToString();
    }

    private void Update()
    {
        timer += Time.deltaTime;

        if (timer > 1)
        {
            // Subtracting 1 instead of resetting to zero keeps the leftover fraction, so 1.02
            // becomes 0.02 and the refresh rate stays near once per second even when frame times
            // vary.
            timer -= 1;

            UpdateTimeVis();
        }
    }

    void FinishNowClicked()
    {
        SoundManager.PlaySFX(AudioEffectType.UI_CLICK2);

        // Subscribed before the purchase dialog opens, so that if learning finishes by itself
        // while the dialog is up, RecipeLearningComplete closes the dialog. The subscription is
        // removed again in ConfirmFinishNow or ReturnShow.
        Secure.PlayerProfile.Instance.crafting.RecipeLearningCompleteEvent += RecipeLearningComplete;

        int gemCost = Secure.PlayerProfile.Instance.crafting.GetGemCostToFinishLearningRecipe(recipe);
        string purchaseString = Localization.Instance.GetFormatedText("LearningRecipeDlg.FinishNow", "RecipeName", recipe.Name);

        Menus.Instance.buyConfirmDialog.AddPurchaseSuccessEvent( ConfirmFinishNow );
        Menus.Instance.buyConfirmDialog.ShowPurchase(purchaseString, gemCost, CurrencyType.Metal, false, AnalyticsManager.VideoRewardType.Interstitial, 15);
    }

    void ConfirmFinishNow()
    {
        // Removed before ForceFinishLearningRecipe runs, so if that call raises the completion
        // event, this display does not also try to close the purchase dialog.
        Secure.PlayerProfile.Instance.crafting.RecipeLearningCompleteEvent -= RecipeLearningComplete;

        Secure.PlayerProfile.Instance.crafting.ForceFinishLearningRecipe(recipe);
        Secure.PlayerProfile.Instance.Save(false);

        Menus.Instance.recipeDialog.ShowDisplayForCurrentRecipe();
    }

    /// <summary>
    /// Removes the completion handler that FinishNowClicked added.
    /// </summary>
    public void ReturnShow()
    {
        Secure.PlayerProfile.Instance.crafting.RecipeLearningCompleteEvent -= RecipeLearningComplete;
    }

    void RecipeLearningComplete(Recipe recipeCompleted, CraftingType craftingType)
    {
        // Reacts only to the recipe shown here. It closes the purchase dialog through its back
        // action and marks the recipe as seen.
        if (recipe == recipeCompleted)
        {
            Menus.Instance.buyConfirmDialog.BackClicked();

            recipe.SetSeen();
        }
    }
    
    void WatchVideoClicked()
    {
        NKDontDestroySingleton<AdsHelper>.getSingleton().ShowRewardedIfReady((bool result, string errorMsg) => 
        {
            if (result)
            {
                // Increment crafting counter
                Secure.PlayerProfile.Instance.crafting.TakeTimeOffRecipeLearning(recipe, (int)NKDontDestroySingleton<SKUSettingsManager>.getSingleton().AdsSettings.reduceMinsPerVideo);
                Secure.PlayerProfile.Instance.crafting.WatchRecipeLearningVideo();
                Secure.PlayerProfile.Instance.Save(false);

                // The watched count has just risen, so the button state is checked again and may
                // turn grey if the daily limit is now reached.
                UpdateWatchVideoVis();
            }
            else
            {
                Menus.Instance.confirmDialog.ShowOk(errorMsg);
            }

        }, AnalyticsManager.VideoRewardType.RecipeLearnTime.ToString(), default(ObscuredInt));
    }

    void UpdateWatchVideoVis()
    {
        watchVideoBtnTxt.text = Localization.Instance.GetFormatedText("LearningRecipeDlg.WatchVideo", "Time", NKDontDestroySingleton<SKUSettingsManager>.getSingleton().AdsSettings.reduceMinsPerVideo.ToString()); 
        // The button is enabled while today's count is below the daily limit. With a limit of 3,
        // counts 0 to 2 enable it and a count of 3 disables it. The label and text below are
        // greyed to match.
        watchVideoBtn.interactable = Secure.PlayerProfile.Instance.crafting.learningRecipeVideosWatchedToday < NKDontDestroySingleton<SKUSettingsManager>.getSingleton().AdsSettings.rewardedLimitPerDay;
        watchVideoBtnLabel.color = watchVideoBtn.interactable ? Color.white : Color.grey;
        watchVideoBtnTxt.color = watchVideoBtn.interactable ? Color.white : Color.grey;
    }

    /// <summary>
    /// Called by the crafting data when the daily video count resets, so the button can become
    /// usable again while this panel is open.
    /// </summary>
    void VideosWatchedReset() {
        UpdateWatchVideoVis();
    }

    /// <summary>
    /// Static, so it needs no instance; it formats the time left on the learning time stored for
    /// the recipe's type.
    /// </summary>
    public static string FormatRecipeLearningTimeRemaining(Recipe recipe)
    {
        System.TimeSpan elapsedTime = TimeUtils.GetTimeRemainning(Secure.PlayerProfile.Instance.crafting.GetLearningTimeOfType(recipe));
        string learningTimeTxt = TimeUtils.TimeRemainingToTKFormat(elapsedTime);
        return learningTimeTxt;
    }
}
