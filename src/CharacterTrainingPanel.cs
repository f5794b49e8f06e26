/*
 * Runs a hero training panel. While training is on, Update turns elapsed time into a fractional
 * point budget and spends the player's training points as hero experience in whole units.
 * UpdateExpVis then refreshes the level text, the experience bar and the button. The button is in
 * one of three modes, set by SetTrainBtnActive, SetTrainBtnInactive or SetGemBtnActive, chosen
 * from max level, lord level and points held. With no points left, a click opens a gem purchase
 * whose success callback grants the rest of the level. Train, UpdateExpVis and the button methods
 * read hero without a null check, so SetHero must come first.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CharacterTrainingPanel : MonoBehaviour
{
    public TextMeshProUGUI currentLevelTxt;
    public Image experienceBarImg;
    public TextMeshProUGUI experienceTxt;
    public Button trainBtn;

    public GameObject trainBtnIco;
    public GameObject gemTrainBtnIco;
    public GameObject trainBtnInactiveIco;
    public TextMeshProUGUI trainBtnLabel;
    public TextMeshProUGUI trainBtnTxt;
    public TextMeshProUGUI gemTrainBtnTxt;
    /// <summary>
    /// Set by Train and cleared by StopTraining; while it is true, Update drains points each frame
    /// and locks the character menu and top bar.
    /// </summary>
    public bool training;

    /// <summary>
    /// Fraction of the next level's requirement trained per second; at 0.1 with a requirement of
    /// 500, 50 points flow per second, so a full level takes ten seconds if enough points exist.
    /// </summary>
    public float percToTrainPerSecond = 0.1f;

    public Animator levelupAnimator;
    public TextMeshProUGUI floatingTxt1;
    public TextMeshProUGUI floatingTxt2;
    public TextMeshProUGUI floatingTxt3;

    [HideInInspector]
    public MessagePopupDisplayer msgPopup;

    /// <summary>
    /// Set by LevelUpPurchaseSuccess; OnEnable consumes it to replay HeroLevelChanged.
    /// </summary>
    bool hasLevelledUp = false;

    Hero _hero;
    /// <summary>
    /// The setter moves the LevelChangedEvent handler from the old hero to the new one; the
    /// equality early return stops the same hero from being subscribed twice.
    /// </summary>
    Hero hero
    {
        get { return _hero; }
        set
        {
            if (_hero == value)
                return;

            if (_hero != null)
            {
                _hero.LevelChangedEvent -= HeroLevelChanged;
            }

            _hero = value;

            if (_hero != null)
            {
                _hero.LevelChangedEvent += HeroLevelChanged;
            }
        }
    }

    void Awake()
    {
        // Awake requires the train button to carry a MessagePopupDisplayer.
        msgPopup = trainBtn.GetComponent<MessagePopupDisplayer>();
        msgPopup.messageStr = string.Empty;
        
        trainBtn.onClick.AddListener(TrainClicked);
    }

    public void SetHero(Hero hero)
    {
        // Clearing the pending flag and the fractional budget keeps leftovers from the previous
        // hero from carrying over.
        hasLevelledUp = false;
        tpToAddThisFrame = 0;

        this.hero = hero;
        // Besides the level text, this stops any training in progress and refreshes the skill and
        // stats panels for the new hero.
        DisplayLevelUp(hero.level);

        UpdateExpVis();
    }

    void HeroLevelChanged(int newLevel)
    {
        DisplayLevelUp(newLevel);
        PlayLevelUpAnimation();
        // Saves the profile on every level change so the spent points and new level persist.
        Secure.PlayerProfile.Instance.Save();
    }

    void DisplayLevelUp(int newLevel)
    {
        currentLevelTxt.text = Localization.Instance.GetFormatedText("Heroes.HeroDlg.HeroLevel", "Level", newLevel.ToString());

        // The fraction left over from the old level is dropped at a level boundary, and training
        // stops, so the player has to start it again.
        tpToAddThisFrame = 0;
        StopTraining();

        UpdateExpVis();
        Menus.Instance.characterMenu.skillSlotManager.UpdateSoulSkillVis(hero);
        Menus.Instance.characterMenu.statsDisplayPanel.UpdateHeroStats(hero);
    }

    void OnEnable()
    {
        if (hero != null)
        {
            hero.LevelChangedEvent += HeroLevelChanged;

            if (hasLevelledUp)
            {
                hasLevelledUp = false;
                // Replays the level-up effects after the flag was set by LevelUpPurchaseSuccess.
                HeroLevelChanged(hero.level);
            }
        }
    }

    public void OnDisable()
    {
        StopTraining();

        if (hero != null)
        {
            hero.LevelChangedEvent -= HeroLevelChanged;
        }
    }

    public void OnDestroy()
    {
        if (hero != null)
        {
            hero.LevelChangedEvent -= HeroLevelChanged;
        }
        hero = null;
    }

    /// <summary>
    /// Checks max level, points held and lord level in turn; each failing check also greys the
    /// button, so calling this changes the button even when the caller only wants the answer.
    /// </summary>
    bool CanTrain()
    {
        if (hero.level >= Hero.HeroMaxLevel)
        {
            SetTrainBtnInactive();
            return false;
        }

        if (Secure.PlayerProfile.Instance.trainingPoints <= 0)
        {
            SetTrainBtnInactive();
            return false;
        }


        if (hero.level >= Secure.PlayerProfile.Instance.lordLevel)
        {
            SetTrainBtnInactive();
            return false;
        }

        return true;
    }

    /// <summary>
    /// Mirrors CanTrain but checks lord level before points, so a hero capped by lord level gets
    /// that message even with zero points; zero points alone gives an empty message because the gem
    /// offer is shown instead.
    /// </summary>
    string GetCantTrainMsg()
    {
        if (hero.level >= Hero.HeroMaxLevel)
        {
            return Localization.Instance.GetText("Heroes.HeroDlg.Train.HeroAtMaxLevel");
        }

        if (hero.level >= Secure.PlayerProfile.Instance.lordLevel)
        {
            return Localization.Instance.GetText("Heroes.HeroDlg.Train.HigherKeeperLevelRequired");
        }

        if (Secure.PlayerProfile.Instance.trainingPoints <= 0)
        {
            return string.Empty;
        }

        return "ERROR: Can Train??!!";
    }

    /// <summary>
    /// Starts in the active mode and downgrades: max level overrides all and fills the bar, the
    /// lord-level cap comes next, and no points switches to the gem mode. The bar includes the
    /// untransferred fraction, so it moves smoothly; e.g. experience 40, fraction 0.5 and
    /// requirement 100 give a fill of 0.405.
    /// </summary>
    void UpdateExpVis()
    {
        SetTrainBtnActive();

        experienceTxt.text = hero.experience.ToString() + "/" + hero.GetExperienceForNextLevel().ToString();
        experienceBarImg.fillAmount = (hero.experience + tpToAddThisFrame) / hero.GetExperienceForNextLevel();

        if( hero.level >= Hero.HeroMaxLevel)
        {
            SetTrainBtnInactive();

            trainBtnLabel.text = Localization.Instance.GetText("Heroes.HeroDlg.Train.MaxLevel");
            experienceTxt.text = Localization.Instance.GetText("Heroes.HeroDlg.Train.MaxLevel");
            experienceBarImg.fillAmount = 1f;
            msgPopup.messageStr = Localization.Instance.GetText("Heroes.HeroDlg.Train.HeroAtMaxLevel");

            return;
        }

        trainBtnLabel.text = Localization.Instance.GetText("Heroes.HeroDlg.Train.LevelUpBtn");

        if (hero.level >= Secure.PlayerProfile.Instance.lordLevel)
        {
            SetTrainBtnInactive();

            msgPopup.messageStr = Localization.Instance.GetText("Heroes.HeroDlg.Train.HigherKeeperLevelRequired");
            return;
        }


        if (Secure.PlayerProfile.Instance.trainingPoints <= 0)
        {
            SetTrainBtnInactive();

            if(hero.level < Secure.PlayerProfile.Instance.lordLevel && hero.level < Hero.HeroMaxLevel)
            {
                SetGemBtnActive();

                msgPopup.messageStr = Localization.Instance.GetText("Heroes.HeroDlg.Train.LevelUpWithGems");
            }

            return;
        }

        msgPopup.messageStr = string.Empty;
    }

    public void TrainClicked()
    {
        // Hides the shared popup before this click can set a new message.
        Menus.Instance.messagePopup.HideMessage();

        Train();
    }

    public void Train()
    {
        // Clicks while training is already running do nothing.
        if (training)
            return;

        if (!CanTrain())
        {
            SetTrainBtnInactive();
            msgPopup.messageStr = GetCantTrainMsg();

            // Only the out-of-points case leads to the gem offer; max-level and lord-level blocks
            // just set the message.
            if (Secure.PlayerProfile.Instance.trainingPoints <= 0 && hero.level < Secure.PlayerProfile.Instance.lordLevel && hero.level < Hero.HeroMaxLevel)
            {
                msgPopup.HideMsg();
                
                SetGemBtnActive();
                ShowBuyTPWithGemsDialog();
            }
            return;
        }

        // No points move here; Update makes the transfers on the following frames.
        training = true;

        SoundManager.PlaySFX(AudioEffectType.UI_SELECT3);
    }

    public void StopTraining()
    {
        // Restores the interactivity that Update disables on every training frame.
        Menus.Instance.messagePopup.HideMessage();

        Menus.Instance.characterMenu.SetInteractable(true);
        Menus.Instance.topBar.SetInteractable(true);
        training = false;
    }

    /// <summary>
    /// Points accumulated but not yet transferred; Update moves whole points only, so the remainder
    /// carries into later frames.
    /// </summary>
    float tpToAddThisFrame;

    void Update()
    {
        if(training)
        {
            Menus.Instance.characterMenu.SetInteractable(false);
            Menus.Instance.topBar.SetInteractable(false);

            // The budget grows by frame time times rate times requirement; at 60 fps, a rate of
            // 0.1 and a requirement of 300, each frame adds about 0.5.
            tpToAddThisFrame += Time.deltaTime * percToTrainPerSecond * hero.GetExperienceForNextLevel();

            int trainingPoints = Secure.PlayerProfile.Instance.trainingPoints;
            // Once the budget reaches the points held, every remaining point is spent and training
            // stops.
            if (tpToAddThisFrame >= trainingPoints)
            {
                //Add what you can from the remaining Training Points
                if(trainingPoints > 0)
                {
                    Secure.PlayerProfile.Instance.SubtractTP(trainingPoints);
                    hero.AddExperience(trainingPoints);
                    Secure.PlayerProfile.Instance.quests.TrainHeroTP(hero.unitCode, trainingPoints);
                }

                StopTraining();
                UpdateExpVis();

                return;
            }

            int expRemaining = hero.GetExperienceRemainingToLevel();
            // Only the amount needed to finish the level is spent, so a single frame never carries
            // points past a level boundary.
            if (tpToAddThisFrame >= expRemaining)
            {
                Secure.PlayerProfile.Instance.SubtractTP(expRemaining);
                hero.AddExperience(expRemaining);
                Secure.PlayerProfile.Instance.quests.TrainHeroTP(hero.unitCode, expRemaining);

                UpdateExpVis();
                return;
            }

            // Truncation moves whole points only; a budget of 2.7 moves 2 and leaves 0.7 for the
            // next frame.
            int expToAdd = (int)tpToAddThisFrame;
            if( expToAdd >= 1)
            {
                tpToAddThisFrame -= expToAdd;
                Secure.PlayerProfile.Instance.SubtractTP(expToAdd);
                hero.AddExperience(expToAdd);
                Secure.PlayerProfile.Instance.quests.TrainHeroTP(hero.unitCode, expToAdd);
            }

            UpdateExpVis();
        }
    }

    /// <summary>
    /// Shows the experience still missing as the button's cost.
    /// </summary>
    void SetTrainBtnActive()
    {
        trainBtnIco.SetActive(true);
        gemTrainBtnIco.SetActive(false);
        
        trainBtnInactiveIco.SetActive(false);

        trainBtn.interactable = true;
        trainBtnLabel.color = Color.white;
        trainBtnTxt.text = hero.GetExperienceRemainingToLevel().ToString();
        gemTrainBtnTxt.text = string.Empty;
    }

    public void SetTrainBtnInactive()
    {
        trainBtnIco.SetActive(false);
        gemTrainBtnIco.SetActive(false);
        trainBtnInactiveIco.SetActive(true);

        trainBtn.interactable = false;
        trainBtnLabel.color = Color.grey;
        trainBtnTxt.text = string.Empty;
        gemTrainBtnTxt.text = string.Empty;
    }

    /// <summary>
    /// The gem price comes from the experience still missing, by the same formula the purchase
    /// dialog and the analytics call use.
    /// </summary>
    void SetGemBtnActive()
    {
        trainBtnIco.SetActive(false);
        gemTrainBtnIco.SetActive(true);
        trainBtnInactiveIco.SetActive(false);
        
        trainBtn.interactable = true;
        trainBtnLabel.color = Color.white;
        trainBtnTxt.text = string.Empty;
        gemTrainBtnTxt.text = DataAsset.Instance.def.formulas.GetGemsNeededToLevelUpHero(hero.GetExperienceRemainingToLevel()).ToString(); 
    }

    void ShowBuyTPWithGemsDialog()
    {
        StopTraining();

        SoundManager.PlaySFX(AudioEffectType.UI_CLICK1);

        // Registers the success callback with the shared dialog before the dialog is shown.
        Menus.Instance.buyConfirmDialog.AddPurchaseSuccessEvent(LevelUpPurchaseSuccess);

        Menus.Instance.buyConfirmDialog.ShowPurchase(
            Localization.Instance.GetText("Heroes.HeroDlg.Train.LevelUpTPWithGems"),
            DataAsset.Instance.def.formulas.GetGemsNeededToLevelUpHero(hero.GetExperienceRemainingToLevel()),
            CurrencyType.Metal,
            false,
            AnalyticsManager.VideoRewardType.Interstitial,
            15,
            ShopTab.None
        );
    }

    void LevelUpPurchaseSuccess()
    {
        // Grants exactly the missing experience; the gem figure sent to analytics is recomputed
        // from the same amount, so it matches the price that was shown.
        int went = hero.GetExperienceRemainingToLevel();
        hero.AddExperience(went);
        Secure.PlayerProfile.Instance.quests.TrainHeroTP(hero.unitCode, went);
        UpdateExpVis();

        int gemsPaid = DataAsset.Instance.def.formulas.GetGemsNeededToLevelUpHero(went);
        // hero.level is read after AddExperience, so the reported level is the level after the
        // purchase.
        Singleton<AnalyticsManager>.singleton.InstaLevelHero(gemsPaid, hero.unitAsset.unitCode.ToString(), hero.level);

        // Marks a pending level-up for OnEnable to replay.
        hasLevelledUp = true;
    }

    void PlayLevelUpAnimation()
    {
        // Each gain is the stat at the new level minus the stat at the previous one; e.g. attack
        // 120 at level 5 and 110 at level 4 shows 10.
        float increaseAtk = hero.unitAsset.GetAttack(hero.level) - hero.unitAsset.GetAttack(hero.level - 1);
        float increasedefense = hero.unitAsset.GetDefense(hero.level) - hero.unitAsset.GetDefense(hero.level - 1);
        float increaseMaxHp = hero.unitAsset.GetMaxHP(hero.level) - hero.unitAsset.GetMaxHP(hero.level - 1);

        floatingTxt1.text = Localization.Instance.GetFormatedText("Heroes.HeroDlg.Train.Attack", "Value", increaseAtk.ToString());
        floatingTxt2.text = Localization.Instance.GetFormatedText("Heroes.HeroDlg.Train.Defense", "Value", increasedefense.ToString());
        floatingTxt3.text = Localization.Instance.GetFormatedText("Heroes.HeroDlg.Train.HP", "Value", increaseMaxHp.ToString());

        levelupAnimator.SetTrigger("LevelUp");

        Menus.Instance.characterMenu.FloatText();
        Menus.Instance.characterMenu.ShowVictoryPose();
    }
}
