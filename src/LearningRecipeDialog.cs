/*
 * Dialog for a recipe that is being learnt. It shows the time remaining and the gem cost to finish
 * now, and offers a video that cuts time and a way to stop learning. ShowForRecipe stores the
 * recipe that every handler then uses. Update refreshes the time and cost about once a second.
 * Finishing goes through the shared buy dialog, and stopping goes through the shared yes/no
 * dialog, whose handlers are attached before it opens and detached on either answer. Profile
 * events hide the dialog when its recipe completes and refresh the video button when the daily
 * count resets.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using Renromex.Framework.Utils;
using Secure;
using Renromex.Framework.LiNK.SKU;
using Renromex.Framework.LiNK;

public class LearningRecipeDialog : Menu
{
    public Button backBtn;

    public TMPro.TextMeshProUGUI titleTxt;
    public TMPro.TextMeshProUGUI descTxt;
    public TMPro.TextMeshProUGUI learningTimeTxt;

    public Image recipeBgImg;
    public Image recipeBorderImg;
    public Image recipeItemImg;

    public Button finishNowBtn;
    public TMPro.TextMeshProUGUI finishNowCostTxt;

    public Button watchVideoBtn;
    public TMPro.TextMeshProUGUI watchVideoBtnTxt;
    public TMPro.TextMeshProUGUI watchVideoBtnLabel;

    public Button stopLearningBtn;

    public TMPro.TextMeshProUGUI lblTimeRemaining;
    public TMPro.TextMeshProUGUI lblStopLearningRecipe;
    public TMPro.TextMeshProUGUI lblFinishNow;


    private Recipe recipe;
    /// <summary>
    /// Seconds since the last refresh. Subtracting 1 instead of zeroing keeps the remainder, so the
    /// once-a-second rhythm doesn't drift.
    /// </summary>
    private float timer;

    private void Awake()
    {
        lblTimeRemaining.text = Localization.Instance.GetText("LearningRecipeDlg.TimeRemaining");
        lblStopLearningRecipe.text = Localization.Instance.GetText("LearningRecipeDlg.StopLearningRecipe");
        lblFinishNow.text = Localization.Instance.GetText("RecipeDlg.FinishNow");

        backBtn.onClick.AddListener(BackClicked);
        finishNowBtn.onClick.AddListener(FinishNowClicked);
        watchVideoBtn.onClick.AddListener(WatchVideoClicked);
        stopLearningBtn.onClick.AddListener(StopLearningClicked);
    }

    private void OnEnable()
    {
        // The subscriptions are paired with OnDisable, so a hidden dialog doesn't react to
        // completions or resets.
        PlayerProfile.Instance.crafting.RecipeLearningCompleteEvent += RecipeLearningComplete;
        PlayerProfile.Instance.crafting.VideosWatchedResetEvent += VideosWatchedReset;
    }

    private void OnDisable()
    {
        PlayerProfile.Instance.crafting.RecipeLearningCompleteEvent -= RecipeLearningComplete;
        PlayerProfile.Instance.crafting.VideosWatchedResetEvent -= VideosWatchedReset;
    }
    public override void BackClicked()
    {
        Hide();
    }

    public void ShowForRecipe(Recipe recipe)
    {
        Show();
        this.recipe = recipe;

        titleTxt.text = Localization.Instance.GetFormatedText("LearningRecipeDlg.LearningRecipe", "RecipeName", recipe.Name);

        // The recipe's crafting type goes into the message that only one recipe of that type can
        // be learnt at a time.
        CraftingType craftingType = PlayerProfile.Instance.crafting.RecipeToType(recipe);

        string str = CraftingTypeParser.ToString(craftingType);
        descTxt.text = Localization.Instance.GetFormatedText("LearningRecipeDlg.CanOnlyLearnOneAtATime", "RecipeType", str);

        recipeItemImg.sprite = recipe.Image;
        // Rarity, cast to int, indexes both rarity arrays, so each needs an entry for every
        // rarity.
        recipeBorderImg.sprite = DataAsset.Instance.def.globalAssets.rarityIconBorders[(int)recipe.Rarity];
        recipeBgImg.sprite = DataAsset.Instance.def.globalAssets.rarityIconBGSprites[(int)recipe.Rarity];


        UpdateWatchVideoVis();
        UpdateTimeVis();
    }

    private void UpdateTimeVis()
    {
        learningTimeTxt.text = LearningRecipeDisplay.FormatRecipeLearningTimeRemaining(recipe);

        // The cost is recomputed with the time text on each refresh, so the button shows the
        // current price.
        finishNowCostTxt.text = PlayerProfile.Instance.crafting.GetGemCostToFinishLearningRecipe(recipe).ToString();
    }

    protected override void Update()
    {
        timer += Time.deltaTime;
        if (timer > 1f)
        {
            timer -= 1;

            UpdateTimeVis();
        }
    }

    private void FinishNowClicked()
    {
        SoundManager.PlaySFX(AudioEffectType.UI_CLICK2);

        // The cost is read again at click time, matching what the label shows.
        int cost = PlayerProfile.Instance.crafting.GetGemCostToFinishLearningRecipe(recipe);

        string text = Localization.Instance.GetFormatedText("LearningRecipeDlg.FinishNow", "RecipeName", recipe.Name);

        Menus.Instance.buyConfirmDialog.AddPurchaseSuccessEvent(ConfirmFinishNow);
        Menus.Instance.buyConfirmDialog.ShowPurchase(text, cost, CurrencyType.Metal, false, AnalyticsManager.VideoRewardType.Interstitial, 15, ShopTab.None);
    }

    private void ConfirmFinishNow()
    {
        // The recipe is forced to finish, the profile is saved, and then the dialog closes.
        PlayerProfile.Instance.crafting.ForceFinishLearningRecipe(recipe);
        PlayerProfile.Instance.Save(false);
        Hide();
    }

    private void WatchVideoClicked()
    {
        // The callback reports success or an error text. On success, time is cut by the configured
        // minutes per video, the day's count goes up, and the profile is saved. The remaining-time
        // label catches up on the next one-second refresh.
        NKDontDestroySingleton<AdsHelper>.getSingleton().ShowRewardedIfReady((result, errorMsg) =>
        {
            if (result)
            {
                PlayerProfile.Instance.crafting.TakeTimeOffRecipeLearning(recipe, NKDontDestroySingleton<SKUSettingsManager>.getSingleton().AdsSettings.reduceMinsPerVideo);
                PlayerProfile.Instance.crafting.WatchRecipeLearningVideo();
                PlayerProfile.Instance.Save(false);

                UpdateWatchVideoVis();
            }
            else
            {
                Menus.Instance.confirmDialog.ShowOk(errorMsg);
            }
        }, AnalyticsManager.VideoRewardType.RecipeLearnTime.ToString());
    }

    private void UpdateWatchVideoVis()
    {
        watchVideoBtnTxt.text = Localization.Instance.GetFormatedText("LearningRecipeDlg.WatchVideo", "Time", NKDontDestroySingleton<SKUSettingsManager>.getSingleton().AdsSettings.reduceMinsPerVideo.ToString());
        watchVideoBtnLabel.text = Localization.Instance.GetText("LearningRecipeDlg.WatchVideoCaption");

        // The button stays enabled while today's count is below the daily limit. For example, a
        // limit of 3 with 3 watched disables it and greys both texts.
        watchVideoBtn.interactable = PlayerProfile.Instance.crafting.learningRecipeVideosWatchedToday < NKDontDestroySingleton<SKUSettingsManager>.getSingleton().AdsSettings.rewardedLimitPerDay;
        watchVideoBtnLabel.color = watchVideoBtn.interactable ? Color.white : Color.grey;
        watchVideoBtnTxt.color= watchVideoBtn.interactable ? Color.white : Color.grey;
    }

    private void VideosWatchedReset()
    {
        UpdateWatchVideoVis();
    }

    private void StopLearningClicked()
    {
        SoundManager.PlaySFX(AudioEffectType.UI_CLICK2);

        string text = Localization.Instance.GetFormatedText("LearningRecipeDlg.ConfirmStopLearning", "RecipeName", recipe.Name);
        // Both handlers detach both events, so neither stays attached to the shared dialog after
        // an answer.
        Menus.Instance.confirmDialog.YesClickedEvent += ConfirmStopLearning;
        Menus.Instance.confirmDialog.NoClickedEvent += CancelStopLearning;

        Menus.Instance.confirmDialog.ShowYesNo(text);
    }

    private void ConfirmStopLearning()
    {
        Menus.Instance.confirmDialog.YesClickedEvent -= ConfirmStopLearning;
        Menus.Instance.confirmDialog.NoClickedEvent -= CancelStopLearning;

        PlayerProfile.Instance.crafting.StopLearningRecipe(recipe);
        PlayerProfile.Instance.Save(false);
        Hide();
    }

    private void CancelStopLearning()
    {
        Menus.Instance.confirmDialog.YesClickedEvent -= ConfirmStopLearning;
        Menus.Instance.confirmDialog.NoClickedEvent -= CancelStopLearning;
    }

    private void RecipeLearningComplete(Recipe recipeCompleted, CraftingType craftingType)
    {
        // The dialog closes only when the completed recipe is the same object this dialog shows.
        if (recipe == recipeCompleted)
        {
            Hide();
        }
    }
}
