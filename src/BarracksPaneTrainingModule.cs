/*
 * Drives one hero pane's training controls. It shows the hero's experience bar and a level-up
 * button in one of three states: paying with training points, paying with gems, or inactive.
 * InitPanel binds the hero and the pane, and OnEnable and OnDisable subscribe to and unsubscribe
 * from the hero's level changes. Tapping the button sets training, and Update then moves the
 * player's training points into the hero's experience a little each frame. Training stops when
 * points run out, the mode turns off or a level-up halts it. When no points remain, the gem state
 * opens a purchase that grants the experience left in the current level.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BarracksPaneTrainingModule : MonoBehaviour
{
	public TextMeshProUGUI xpTxt;
	public Image xpBar;
	public Button levelUpBtn;
	public TextMeshProUGUI levelUpBtnLabel;
	public GameObject tpIcoObj;
	public GameObject gemIcoObj;
	public GameObject inactiveIcoObj;
	public TextMeshProUGUI tpValueTxt;
	public TextMeshProUGUI gemValueTxt;

	[HideInInspector]
	public bool training;
	bool trainingModeOn;

	BarracksPaneMob barracksPane;
	public MessagePopupDisplayer msgPopup;
	BarracksMenuMob barracksMenu;
	Hero hero;

	static int eventListenerCount;

	/// <summary>
	/// Fractional points accumulated while training. Only whole points are spent, and the remainder
	/// carries over to later frames.
	/// </summary>
	float tpToAddThisFrame = 0;
	/// <summary>
	/// Fraction of the current level's experience requirement added per second. At 1, a full bar
	/// fills in about one second.
	/// </summary>
	float percToTrainPerSecond = 1;

	void Awake()
	{
        msgPopup.messageStr = Localization.Instance.GetText("Heroes.HeroesDlg.TrainPopup");
		levelUpBtnLabel.text = Localization.Instance.GetText("Heroes.HeroesDlg.Train.LevelUpBtn");
		barracksMenu = Menus.Instance.barracksMenu;

		levelUpBtn.onClick.AddListener(TrainBtnClicked);
	}
	public void InitPanel(BarracksPaneMob barracksPane, Hero hero)
	{
		this.hero = hero;
		this.barracksPane = barracksPane;

		UpdateVis();
	}
	public void OnEnable()
	{
		// Subscribes only once a hero is bound. OnDisable removes the same handler.
		if(hero != null)
		{
			hero.LevelChangedEvent += HeroLevelChanged;
			eventListenerCount++;
		}

		UpdateVis();
	}
	public void OnDisable()
	{
		// Stopping here also re-enables the menus that Update locks while training.
		StopTraining();

		if (hero != null)
		{
			hero.LevelChangedEvent -= HeroLevelChanged;
			eventListenerCount--;
		}
	}
	public void OnDestroy()
	{
		hero = null;
	}
	void HeroLevelChanged(int newLevel)
	{
		if (!Menus.Instance.barracksMenu.trainingMode)
		{
			return;
		}

		// While in training mode, a level-up clears the accumulator and stops training, so
		// training halts at each new level until the next tap.
		tpToAddThisFrame = 0;

		StopTraining();
		UpdateVis();

		barracksPane.PlayLevelUpAnimation();
	}
	public void UpdateVis()
	{
		// Unity reports a destroyed component as equal to null, and this check catches that when a
		// stale reference calls in.
		if(this == null)
		{
			Debug.LogError("Barracks pane training module is null");

			return;
		}

		if(hero == null || !hero.isOwned)
		{
			return;
		}

		if(this.gameObject.activeInHierarchy && hero.isOwned)
		{
			xpTxt.text = hero.experience.ToString() + "/" + hero.GetExperienceForNextLevel();
			// Includes the unspent fraction so the bar moves smoothly. For example, 50 experience
			// plus 3.2 pending over 200 gives a fill of 0.266.
			xpBar.fillAmount = ((int)hero.experience + tpToAddThisFrame) / hero.GetExperienceForNextLevel();

			barracksPane.heroPaneVis.UpdateVis();
		}

		if (msgPopup == null)
		{
			msgPopup = GetComponent<MessagePopupDisplayer>();
		}

		// Starts from the active state, and the checks below override it with the first match
		// winning: max level, then hero level not below lord level, then no training points.
		SetTrainBtnActive();

		if (hero.level >= Hero.HeroMaxLevel)
		{
			SetTrainBtnInactive();
			levelUpBtnLabel.text = Localization.Instance.GetText("Heroes.HeroesDlg.Train.MaxLevel");

			xpTxt.text = Localization.Instance.GetText("Heroes.HeroesDlg.Train.MaxLevel");
			xpBar.fillAmount = 1;

			msgPopup.messageStr = Localization.Instance.GetText("Heroes.HeroesDlg.Train.MaxLevelPopup");
			return;
		}

		if (hero.level >= Secure.PlayerProfile.Instance.lordLevel)
		{
			SetTrainBtnInactive();

			msgPopup.messageStr = Localization.Instance.GetFormatedText("Heroes.HeroesDlg.Train.HigherKeeprLevelRequired", "HeroName", hero.Name);
			return;
		}

		if (Secure.PlayerProfile.Instance.trainingPoints <= 0)
		{
			SetTrainBtnInactive();

			if (hero.level < Secure.PlayerProfile.Instance.lordLevel && hero.level < Hero.HeroMaxLevel)
			{
				SetGemBtnActive();
				msgPopup.messageStr = Localization.Instance.GetText("Heroes.HeroesDlg.Train.UseGems");
			}
		}
		else
		{
			msgPopup.messageStr = Localization.Instance.GetFormatedText("Heroes.HeroesDlg.Train.TapToLevelUp", "HeroName", hero.Name);
		}
	}
	public void ToggleTrainingMode(bool on)
	{
		if (hero == null || !hero.isOwned)
		{
			return;
		}

		trainingModeOn = on;
		// The panel object itself is hidden when the mode is off, which runs OnDisable and stops
		// any training.
		this.gameObject.SetActive(on);
		UpdateVis();
	}
	public void TrainBtnClicked()
	{
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK2);

		Train();
	}
	public void Train()
	{
		// Repeated taps during a run are ignored. The points are moved in Update, not here.
		if (training)
		{
			return;
		}

		if (!CanTrain())
		{
			SetTrainBtnInactive();
			UpdateVis();

			// Only a lack of points offers gems. Max level or the lord level cap just leave the
			// button inactive.
			if (Secure.PlayerProfile.Instance.trainingPoints <= 0 && hero.level < Secure.PlayerProfile.Instance.lordLevel && hero.level < Hero.HeroMaxLevel)
			{
				SetGemBtnActive();
				ShowBuyTPWithGemsDialog();
			}
			return;
		}

		training = true;

		SoundManager.PlaySFX(AudioEffectType.UI_SELECT3);
	}
	public void StopTraining()
	{
		msgPopup.HideMsg();
		// Undoes the lock that Update applies on each training frame, refreshes every pane's
		// training panel and saves the profile.
		Menus.Instance.barracksMenu.SetInteractable(true);
		Menus.Instance.topBar.SetInteractable(true);

		training = false;
		barracksMenu.UpdateBarracksPaneTrainingVis();

		Secure.PlayerProfile.Instance.Save(false);
	}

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
	void SetTrainBtnActive()
	{
		levelUpBtnLabel.color = Color.white;
		tpIcoObj.SetActive(true);
		gemIcoObj.SetActive(false);
		levelUpBtn.interactable = true;

		inactiveIcoObj.SetActive(false);

		tpValueTxt.text = hero.GetExperienceRemainingToLevel().ToString();
	}
	void SetTrainBtnInactive()
	{
		levelUpBtnLabel.color = Color.grey;
		tpIcoObj.SetActive(false);
		gemIcoObj.SetActive(false);
		levelUpBtn.interactable = false;

		inactiveIcoObj.SetActive(true);
	}
	void SetGemBtnActive()
	{
		levelUpBtnLabel.color = Color.white;
		tpIcoObj.SetActive(false);
		gemIcoObj.SetActive(true);
		levelUpBtn.interactable = true;

		inactiveIcoObj.SetActive(false);

		gemValueTxt.text = DataAsset.Instance.def.formulas.GetGemsNeededToLevelUpHero(hero.GetExperienceRemainingToLevel()).ToString();
	}
	void Update()
	{
		if (!trainingModeOn)
		{
			training = false;
			return;
		}

		if (training)
		{
			Menus.Instance.barracksMenu.SetInteractable(false);
			Menus.Instance.topBar.SetInteractable(false);
			msgPopup.HideMsg();

			// Example: a level needing 200 at 0.016 seconds per frame adds 3.2 points.
			tpToAddThisFrame += (Time.deltaTime * percToTrainPerSecond) * hero.GetExperienceForNextLevel();

			// Checked before the bar, so running out of points wins. With 2 points left and 5
			// needed, the 2 points are spent and training stops.
			int trainingPointsLeft = (int)Secure.PlayerProfile.Instance.trainingPoints;

			//if tp to add this frame is greater than the amount of tp left... lets just finish
			if (tpToAddThisFrame >= trainingPointsLeft)
			{
				if(trainingPointsLeft > 0)
				{
					Secure.PlayerProfile.Instance.SubtractTP(trainingPointsLeft);
					hero.AddExperience(trainingPointsLeft);
					Secure.PlayerProfile.Instance.quests.TrainHeroTP(hero.unitCode, trainingPointsLeft);
				}

				StopTraining();
				UpdateVis();

				return;
			}

			// Spends exactly what completes the level, not the whole accumulator. HeroLevelChanged
			// clears the accumulator when the hero raises its level event.
			int amountLeftOnBar = hero.GetExperienceRemainingToLevel();

			//if TP to add is larger than the amount left on the bar we need it to level up
			if (tpToAddThisFrame >= amountLeftOnBar)
			{
				Secure.PlayerProfile.Instance.SubtractTP(amountLeftOnBar);
				hero.AddExperience(amountLeftOnBar);
				Secure.PlayerProfile.Instance.quests.TrainHeroTP(hero.unitCode, amountLeftOnBar);

				UpdateVis();
				return;
			}

			// Whole points only: 3.2 spends 3 and keeps 0.2 for the next frame.
			int segmentCountToAdd = (int)tpToAddThisFrame;

			if (segmentCountToAdd >= 1)
			{
				tpToAddThisFrame -= segmentCountToAdd;

				Secure.PlayerProfile.Instance.SubtractTP(segmentCountToAdd);
				hero.AddExperience(segmentCountToAdd);
				Secure.PlayerProfile.Instance.quests.TrainHeroTP(hero.unitCode, segmentCountToAdd);
			}

			UpdateVis();
		}
	}

	void ShowBuyTPWithGemsDialog()
	{
		// Stopping first unlocks the menus before the dialog appears.
		StopTraining();

		SoundManager.PlaySFX(AudioEffectType.UI_CLICK1);

		Menus.Instance.buyConfirmDialog.AddPurchaseSuccessEvent(BuyLevelPurchaseSuccess);
		Menus.Instance.buyConfirmDialog.ShowPurchase(Localization.Instance.GetText("Heroes.HeroesDlg.Train.PurchaseTrainingPointsWithGems"), DataAsset.Instance.def.formulas.GetGemsNeededToLevelUpHero(hero.GetExperienceRemainingToLevel()), CurrencyType.Metal, false, AnalyticsManager.VideoRewardType.Interstitial, 15, ShopTab.None);
	}

	/// <summary>
	/// Runs only after the gem purchase succeeds and grants the experience left in the current
	/// level.
	/// </summary>
	void BuyLevelPurchaseSuccess()
	{
		hero.AddExperience(hero.GetExperienceRemainingToLevel());
		Secure.PlayerProfile.Instance.quests.TrainHeroTP(hero.unitCode, hero.GetExperienceRemainingToLevel());

		UpdateVis();
	}
}
