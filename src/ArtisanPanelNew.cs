/*
 * Shows one crafting artisan's level and experience, and lets the player raise it with artisan
 * points or with gems. Awake binds the panel to the profile's artisan chosen by artisanType.
 * OnEnable subscribes to level and point change events, and those handlers rebuild the buttons and
 * cost texts. Normal training sets a flag that Update reads each frame to turn points into
 * experience, while the crafting menu and top bar stay locked. Gem training opens the shared
 * purchase dialog, and on success it grants the remaining experience at once.
 */
using UnityEngine;
using UnityEngine.UI;
using Secure;

public class ArtisanPanelNew : MonoBehaviour
{
    /// <summary>
    /// Only alchemist, blacksmith and engineer assign artisan in Awake, and every other method
    /// reads artisan.
    /// </summary>
    public ArtisanType artisanType;

    public TMPro.TextMeshProUGUI nameTxt;
    public TMPro.TextMeshProUGUI levelTxt;

    public Button normalTrainBtn;
    public TMPro.TextMeshProUGUI normalCostTxt;

    public Button gemTrainBtn;
    public TMPro.TextMeshProUGUI gemCostTxt;

    public TMPro.TextMeshProUGUI maxLevelTxt;
    public Image experienceBar;
    public TMPro.TextMeshProUGUI experienceTxt;

    public Animator levelUpAnimator;

    public MessagePopupDisplayer msgPopupNorm;
    public MessagePopupDisplayer msgPopupGem;

    private Artisan artisan;
    /// <summary>
    /// Set by StartTraining and cleared by StopTraining; Update moves points into experience only
    /// while this is true.
    /// </summary>
    private bool training;
    /// <summary>
    /// Fractional points earned by training but not yet applied. Whole parts are moved each frame
    /// and the remainder carries over. It is reset on enable, on level change and on stop.
    /// </summary>
    private float tpToAddThisFrame;

    /// <summary>
    /// Fraction of the next level's experience requirement trained per second. For example, 0.25
    /// with a requirement of 200 gives 50 points per second, so a full level takes at least four
    /// seconds.
    /// </summary>
    public float percToTrainPerSecond = 0.25f;

    private void Awake()
    {
        switch (artisanType)
        {
            case ArtisanType.alchemist:
                artisan = PlayerProfile.Instance.crafting.alchemist;
                break;
            case ArtisanType.blacksmith:
                artisan = PlayerProfile.Instance.crafting.blacksmith;
                break;
            case ArtisanType.engineer:
                artisan = PlayerProfile.Instance.crafting.engineer;
                break;
        }

        nameTxt.text = ArtisanTypeR.GetString(artisan.type);

        maxLevelTxt.text = Localization.Instance.GetText("SoulSkillInfoDlg.MaxLevel");

        normalTrainBtn.onClick.AddListener(NormalTrainClicked);
        gemTrainBtn.onClick.AddListener(GemTrainClicked);
    }

    private void OnEnable()
    {
        // The subscriptions are paired with OnDisable, so a hidden panel gets no events. This
        // relies on Awake having set artisan first.
        artisan.LevelChangedEvent += LevelChanged;
        PlayerProfile.Instance.ArtisanPointsChangedEvent += ArtisanPointsChanged;

        tpToAddThisFrame = 0;
        UpdateLevelVis();
        UpdateArtisanPointVis();
    }

    private void OnDisable()
    {
        artisan.LevelChangedEvent -= LevelChanged;
        PlayerProfile.Instance.ArtisanPointsChangedEvent -= ArtisanPointsChanged;
    }

    private void ArtisanPointsChanged(int newAmount, int change)
    {
        UpdateArtisanPointVis();
    }

    private void LevelChanged(int newLevel)
    {
        levelUpAnimator.SetTrigger("SkillUp");
        // Drops any fraction left over from the previous level so it doesn't leak into the new
        // bar.
        tpToAddThisFrame = 0;
        UpdateLevelVis();
        UpdateArtisanPointVis();
    }

    private void UpdateLevelVis()
    {
        levelTxt.text = Localization.Instance.GetFormatedText("Artisan.Level", "Level", artisan.level.ToString());

        // Training is allowed only while the artisan level is strictly below lordLevel. For
        // example, lordLevel 10 with artisan level 10 disables both buttons, and the popups then
        // explain why.
        normalTrainBtn.interactable = artisan.level < PlayerProfile.Instance.lordLevel;
        gemTrainBtn.interactable = artisan.level < PlayerProfile.Instance.lordLevel;

        if (artisan.level >= PlayerProfile.Instance.lordLevel)
        {
            string msg = Localization.Instance.GetFormatedText("Artisan.HigherKeeperLevelRequired", "ArtisanType", ArtisanTypeR.GetString(artisan.type));

            msgPopupNorm.messageStr = msg;
            msgPopupGem.messageStr = msg;
        }
        else
        {
            msgPopupNorm.messageStr = string.Empty;
            msgPopupGem.messageStr = string.Empty;
        }

        // At max level both buttons are hidden. UpdateArtisanPointVis skips this case, so they
        // stay hidden.
        if (artisan.level >= Artisan.MaxLevel())
        {
            gemTrainBtn.gameObject.SetActive(false);
            normalTrainBtn.gameObject.SetActive(false);
        }
    }

    private void UpdateArtisanPointVis()
    {
        if (artisan.level < Artisan.MaxLevel())
        {
            // Only one button is shown at a time: gems when the player has no points, points
            // otherwise.
            if (PlayerProfile.Instance.artisanPoints <= 0)
            {
                gemTrainBtn.gameObject.SetActive(true);
                normalTrainBtn.gameObject.SetActive(false);

                // The gem price comes from the experience still needed to level, the same figure
                // GemTrainClicked charges.
                gemCostTxt.text = DataAsset.Instance.def.formulas.GetGemsNeededToLevelUpHero(artisan.GetExperienceRemainingToLevel()).ToString();
            }
            else
            {
                gemTrainBtn.gameObject.SetActive(false);
                normalTrainBtn.gameObject.SetActive(true);

                // One point buys one experience, since Update adds and subtracts the same amount,
                // so the point cost equals the remaining experience.
                normalCostTxt.text = artisan.GetExperienceRemainingToLevel().ToString();
            }
        }
    }

    private void UpdateVis()
    {
        if (artisan.level >= Artisan.MaxLevel())
        {
            experienceTxt.text = artisan.GetExperienceForLevel().ToString() + "/" + artisan.GetExperienceForLevel().ToString();
            experienceBar.fillAmount = 1;
        }
        else
        {
            experienceTxt.text = artisan.experience.ToString() + "/" + artisan.GetExperienceForNextLevel().ToString();
            // The unapplied fraction is included so the bar fills smoothly between whole
            // transfers. For example, experience 40, accumulator 0.6 and a requirement of 100 give
            // 0.406.
            experienceBar.fillAmount = ((int)artisan.experience + tpToAddThisFrame) / (float)artisan.GetExperienceForNextLevel();
        }
    }

    public void NormalTrainClicked()
    {
        SoundManager.PlaySFX(AudioEffectType.UI_CLICK2);
        SoundManager.PlaySFX(AudioEffectType.UI_SELECT3);
        StartTraining();
    }

    public void StartTraining()
    {
        // Locking the crafting menu and top bar keeps the player on this panel until Update stops
        // training.
        training = true;
        Menus.Instance.craftingMenu.SetInteractable(false);
        Menus.Instance.topBar.SetInteractable(false);
    }

    public void StopTraining()
    {
        tpToAddThisFrame = 0;
        training = false;
        Menus.Instance.craftingMenu.SetInteractable(true);
        Menus.Instance.topBar.SetInteractable(true);

        // The profile is saved once when training ends, not on every frame's transfer.
        PlayerProfile.Instance.Save(false);
    }

    private void Update()
    {
        if (training)
        {
            int tp = (int)PlayerProfile.Instance.artisanPoints;

            // Training ends at once when the player has no points left.
            if (tp <= 0)
            {
                StopTraining();
                return;
            }

            // Example: deltaTime 0.02, rate 0.25 and a requirement of 200 add 1.0 point this
            // frame.
            tpToAddThisFrame += Time.deltaTime * percToTrainPerSecond * artisan.GetExperienceForNextLevel();
            

            // If the accumulated amount covers every remaining point, all of them are spent and
            // training stops.
            if (tpToAddThisFrame >= tp)
            {
                if (tp > 0)
                {
                    artisan.AddExperience(tp);
                    PlayerProfile.Instance.SubtractArtisanPoints(tp);
                }
                StopTraining();
                return;
            }

            int tpNeededToLevel = artisan.GetExperienceRemainingToLevel();

            // Training stops at the level boundary after adding exactly the missing experience, so
            // one click trains at most one level.
            if (tpToAddThisFrame >= tpNeededToLevel)
            {
                artisan.AddExperience(tpNeededToLevel);
                PlayerProfile.Instance.SubtractArtisanPoints(tpNeededToLevel);
                StopTraining();
                return;
            }

            // Only the whole part is applied and the fraction is kept; for example, 2.7 adds 2 and
            // leaves 0.7.
            int intToAdd = (int)tpToAddThisFrame;

            if (intToAdd >= 1)
            {
                tpToAddThisFrame -= intToAdd;

                artisan.AddExperience(intToAdd);
                PlayerProfile.Instance.SubtractArtisanPoints(intToAdd);
            }
        }

        // Runs every frame, training or not, so the bar and text always match the artisan's
        // current experience.
        UpdateVis();
    }

    public void GemTrainClicked()
    {
        // The handler is registered on the shared buy dialog before it opens, so a confirmed
        // purchase calls PurchaseSuccess.
        Menus.Instance.buyConfirmDialog.AddPurchaseSuccessEvent(PurchaseSuccess);
        Menus.Instance.buyConfirmDialog.ShowPurchase(Localization.Instance.GetText("Artisan.ConfirmTrainWithGems"), DataAsset.Instance.def.formulas.GetGemsNeededToLevelUpHero(artisan.GetExperienceRemainingToLevel()), CurrencyType.Metal, false, AnalyticsManager.VideoRewardType.Interstitial, 0, ShopTab.TrainingPack);
    }

    private void PurchaseSuccess()
    {
        // Grants exactly the missing experience and spends no artisan points.
        artisan.AddExperience(artisan.GetExperienceRemainingToLevel());
        PlayerProfile.Instance.Save(false);
    }
}
