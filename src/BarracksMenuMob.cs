/*
 * Builds and shows the hero roster. Open gathers one Hero for each entry in DataAsset's hero list.
 * It uses the profile's hero when the player owns it and an unowned placeholder otherwise, then
 * sorts and shows the menu. A coroutine started from OnEnable or CheckForNewHeroes creates the
 * panes one per frame, so sorting can run before every pane exists. Panes are ordered by moving
 * their transforms in sorted order. The sort choice and a one-shot training-mode request are read
 * from the player profile, and the sort choice is written back. Training mode is pushed to each
 * pane's training panel, and a gold purchase learns all scrolls for owned heroes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class BarracksMenuMob : Menu
{
	public Button backBtn;
	public Button learnAllScrollsBtn;
	public Button sortBtn;
	public TMPro.TextMeshProUGUI sortBtnLabel;
	public Button trainingModeOffBtn;
	public Button trainingModeOnBtn;
	public TMPro.TextMeshProUGUI trainingModeBtnLabel;

	public BarracksPaneMob barracksPanePrefab;

	public GameObject heroContent;

	/// <summary>
	/// Panes created so far. Its count is compared with allHeroes to decide whether pane creation
	/// still has work to do.
	/// </summary>
	List<BarracksPaneMob> barracksPanes = new List<BarracksPaneMob>();
	public ScrollRect scrollRect;
	/// <summary>
	/// Every hero in the definition list, owned or not, kept in the current sort order. It is built
	/// on the first Open and is null before that.
	/// </summary>
	List<Hero> allHeroes;

	/// <summary>
	/// When true, clicking a pane does not open the character menu, and panes show their training
	/// panels instead.
	/// </summary>
	public bool trainingMode = false;

	HeroSortType currSort;

	public TMPro.TextMeshProUGUI lblTitle, lblTrainingOffBtn, lblTrainingOnBtn;

	void Awake()
	{
		lblTitle.text = Localization.Instance.GetText("Heroes.HeroesDlg.Title");
		lblTrainingOffBtn.text = Localization.Instance.GetText("Heroes.HeroesDlg.TrainingBtn");
		lblTrainingOnBtn.text = Localization.Instance.GetText("Heroes.HeroesDlg.TrainingBtn");

		backBtn.onClick.AddListener(BackClicked);
		learnAllScrollsBtn.onClick.AddListener(LearnAllScrollsClicked);
		sortBtn.onClick.AddListener(SortClicked);
		trainingModeOffBtn.onClick.AddListener(TrainingModeClicked);
		trainingModeOnBtn.onClick.AddListener(TrainingModeClicked);
	}
	public void Open()
	{
		// The list is built only once and later opens reuse it. CheckForNewHeroes later swaps
		// placeholders for heroes the player has since gained.
		if (allHeroes == null)
		{
			allHeroes = new List<Hero>();
			foreach (UnitAsset asset in DataAsset.Instance.def.heroes)
			{
				Hero hero = Secure.PlayerProfile.Instance.GetHero(asset.unitCode);

				if (hero != null)
				{
					allHeroes.Add(hero);
				}
				else
				{
					// Placeholder for a hero the player lacks, so it still gets a pane and sorts
					// after owned heroes through CompareOwned.
					hero = new Hero();
					hero.InitNew(asset.unitCode, asset);
					hero.isOwned = false;
					hero.isNew = false;

					allHeroes.Add(hero);
				}
			}
		}

		SoundManager.PlaySFX(AudioEffectType.UI_OPENBARRACKS);

		currSort = (HeroSortType)Secure.PlayerProfile.Instance.heroSortType;

		// The profile flag is a one-shot request. It is cleared here so a later open does not
		// force training mode again.
		if (Secure.PlayerProfile.Instance.showTrainingMode)
		{
			trainingMode = true;
			Secure.PlayerProfile.Instance.showTrainingMode = false;
		}

		UpdateLearnAllScrollsVis();

		// Runs before Show, so existing panes are already in order when the menu appears. Panes
		// created later by CreatePanes land at the end.
		DoCurrSort();

		Show();
	}
	public void OpenForCharacter(UnitCode unitCode)
	{
		Open();
		// OpenCharacterMenu opens the character menu only when training mode is off.
		OpenCharacterMenu(unitCode);
	}

	/// <summary>
	/// Min and Max are bounds for cycling in SortClicked, not sorts. The values between them are
	/// stored in the profile as ints.
	/// </summary>
	public enum HeroSortType
	{
		Min = -1,
		Level,
		Rarity,
		Soul,
		Attack,
		Defense,
		Max
	}

	private Coroutine createPanesRoutine;
	void OnEnable()
	{
		// Creation runs only while some hero lacks a pane. If OnDisable stopped an earlier run,
		// this starts a new one that picks up the heroes still missing.
		if(barracksPanes.Count != allHeroes.Count)
		{
			createPanesRoutine = StartCoroutine(CreatePanes(() => { UpdateTrainingModeVis(); }));
		}
	}
	void OnDisable()
	{
		if(createPanesRoutine != null)
		{
			StopCoroutine(createPanesRoutine);
		}
	}

	/// <summary>
	/// Adds one pane per frame. Each pass finds the first hero without a pane, instantiates it
	/// under heroContent, subscribes to its click and yields. For 30 heroes this takes 30 frames,
	/// then onFinishAction runs.
	/// </summary>
	IEnumerator CreatePanes(Action onFinishAction = null)
	{
		while (barracksPanes.Count < allHeroes.Count)
		{
			foreach (Hero hero in allHeroes)
			{
				// Panes are matched to heroes by reference, so a hero object replaced in allHeroes
				// no longer matches its old pane.
				if (barracksPanes.Find(pane => pane.hero == hero) == null)
				{
					BarracksPaneMob pane = Instantiate(barracksPanePrefab);
					pane.transform.SetParent(heroContent.transform, false);
					pane.SetHero(hero);
					pane.PaneClickedEvent += BarracksPaneClicked;

					barracksPanes.Add(pane);
					break;
				}
			}

			yield return null;
		}

		if(onFinishAction != null)
		{
			onFinishAction.Invoke();
		}
	}
	void SortClicked()
	{
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK1);
		// Cycles forward through the sorts. Past Defense it reaches Max, wraps to Min and steps
		// once more, landing on Level.
		currSort = (HeroSortType)((int)currSort + 1);

		if (currSort == HeroSortType.Max)
		{
			currSort = HeroSortType.Min;
			currSort = (HeroSortType)((int)currSort + 1);
		}

		DoCurrSort();
	}

	public void DoCurrSort()
	{
        // Stored before sorting so the next Open restores the chosen order. A value with no case
        // below leaves both the label and the order unchanged.
        Secure.PlayerProfile.Instance.heroSortType = (int)currSort;

        switch (currSort)
		{
			case HeroSortType.Level:
				sortBtnLabel.text = Localization.Instance.GetText("Heroes.HeroesDlg.SortByLevel");
				SortBy(CompareHeroLevel);

				break;
			case HeroSortType.Rarity:
				sortBtnLabel.text = Localization.Instance.GetText("Heroes.HeroesDlg.SortByRarity");
				SortBy(CompareHeroRarity);

				break;
			case HeroSortType.Soul:
				sortBtnLabel.text = Localization.Instance.GetText("Heroes.HeroesDlg.SortByStarts");
				SortBy(CompareHeroSoul);

				break;
			case HeroSortType.Attack:
				sortBtnLabel.text = Localization.Instance.GetText("Heroes.HeroesDlg.SortByAttack");
				SortBy(CompareHeroAttack);

				break;
			case HeroSortType.Defense:
				sortBtnLabel.text = Localization.Instance.GetText("Heroes.HeroesDlg.SortByDefense");
				SortBy(CompareHeroDefense);

				break;
		}
	}
	public override void BackClicked()
	{
		// Cleared so the next Open starts outside training mode unless the profile requests it.
		trainingMode = false;

		Hide();
	}

	void UpdatePaneVis()
	{
		foreach (BarracksPaneMob pane in barracksPanes)
		{
			pane.UpdateVis();
		}
	}
	public void UpdateBarracksPaneTrainingVis()
	{
		foreach (BarracksPaneMob pane in barracksPanes)
		{
			pane.trainingPanel.UpdateVis();
		}
	}
	public List<UnitCode> GetHeroOrder()
	{
		// Unit codes in the current sorted order, handed to the character menu together with the
		// chosen hero.
		return allHeroes.Select(h => h.unitCode).ToList();
	}
	void BarracksPaneClicked(BarracksPaneMob pane)
	{
		OpenCharacterMenu(pane.hero.unitCode);
	}
	private void OpenCharacterMenu(UnitCode unitCode)
	{
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK1);

		if (!trainingMode)
		{
			Menus.Instance.characterMenu.Open();
			Menus.Instance.characterMenu.ResetHeroLoot();
			Menus.Instance.characterMenu.SetHero(unitCode, GetHeroOrder());
			Menus.Instance.characterMenu.CheckForHeroLootTutorial();
		}
	}
	/// <summary>
	/// Sorts the data list, then moves each matching pane to the end of heroContent in that order,
	/// so the sibling order equals the sort order. Heroes without a pane yet are skipped.
	/// </summary>
	void SortBy(Comparison<Hero> compareFunc)
	{
		allHeroes.Sort(compareFunc);

		for (int i = 0; i < allHeroes.Count; i++)
		{
			BarracksPaneMob pane = barracksPanes.Find(pn => pn.hero == allHeroes[i]);

			if (pane != null)
			{
				pane.transform.SetAsLastSibling();
			}
		}
	}

	/// <summary>
	/// Every sort shares this ordering: owned before unowned, then new before not new, then the
	/// stat highest first, then Name ascending. Example: an owned level 12 hero against an owned
	/// level 9 hero gives -1, so level 12 comes first.
	/// </summary>
	int CompareHeroLevel(Hero hpa, Hero hpb)
	{
		int result = CompareOwned(hpa, hpb);

		if (result != 0)
		{
			return result;
		}

		result = CompareNew(hpa, hpb);

		if (result != 0)
		{
			return result;
		}

		if (hpa.level > hpb.level)
		{
			return -1;
		}
		else if (hpa.level < hpb.level)
		{
			return 1;
		}
		else
		{
			return hpa.Name.CompareTo(hpb.Name);
		}
	}
	int CompareHeroRarity(Hero hpa, Hero hpb)
	{
		int result = CompareOwned(hpa, hpb);

		if (result != 0)
		{
			return result;
		}

		result = CompareNew(hpa, hpb);

		if (result != 0)
		{
			return result;
		}

		if (hpa.Rarity > hpb.Rarity)
		{
			return -1;
		}
		else if (hpa.Rarity < hpb.Rarity)
		{
			return 1;
		}
		else
		{
			return hpa.Name.CompareTo(hpb.Name);
		}
	}

	int CompareHeroSoul(Hero hpa, Hero hpb)
	{
		int result = CompareOwned(hpa, hpb);

		if (result != 0)
		{
			return result;
		}

		result = CompareNew(hpa, hpb);

		if (result != 0)
		{
			return result;
		}

		// Soul level decides first and soul experience breaks ties, so soul level 3 with 40
		// experience comes before soul level 3 with 10.
		if (hpa.soulLevel > hpb.soulLevel)
		{
			return -1;
		}
		else if (hpa.soulLevel < hpb.soulLevel)
		{
			return 1;
		}
		else if (hpa.soulExperience > hpb.soulExperience)
		{
			return -1;
		}
		else if (hpa.soulExperience < hpb.soulExperience)
		{
			return 1;
		}
		else
		{
			return hpa.Name.CompareTo(hpb.Name);
		}
	}

	int CompareHeroAttack(Hero hpa, Hero hpb)
	{
		int result = CompareOwned(hpa, hpb);

		if (result != 0)
		{
			return result;
		}

		result = CompareNew(hpa, hpb);

		if (result != 0)
		{
			return result;
		}


		if (hpa.Attack() > hpb.Attack())
		{
			return -1;
		}
		else if (hpa.Attack() < hpb.Attack())
		{
			return 1;
		}
		else
		{
			return hpa.Name.CompareTo(hpb.Name);
		}
	}

	int CompareHeroDefense(Hero hpa, Hero hpb)
	{
		int result = CompareOwned(hpa, hpb);

		if (result != 0)
		{
			return result;
		}

		result = CompareNew(hpa, hpb);

		if (result != 0)
		{
			return result;
		}


		if (hpa.Defence() > hpb.Defence())
		{
			return -1;
		}
		else if (hpa.Defence() < hpb.Defence())
		{
			return 1;
		}
		else
		{
			return hpa.Name.CompareTo(hpb.Name);
		}
	}

	/// <summary>
	/// Returns 0 when both heroes share the same state, letting the caller fall through to its next
	/// key.
	/// </summary>
	int CompareOwned(Hero hpa, Hero hpb)
	{
		if (hpa.isOwned == true && hpb.isOwned == false)
		{
			return -1;
		}
		else if (hpa.isOwned == false && hpb.isOwned == true)
		{
			return 1;
		}

		return 0;
	}
	int CompareNew(Hero hpa, Hero hpb)
	{
		if(hpa.isNew == true && hpb.isNew == false)
		{
			return -1;
		}
		else if (hpa.isNew == false && hpb.isNew == true)
		{
			return 1;
		}

		return 0;
	}
	void TrainingModeClicked()
	{
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK1);

		trainingMode = !trainingMode;
		UpdateTrainingModeVis();
	}
	/// <summary>
	/// Shows whichever of the on and off buttons matches the mode and pushes the mode to every pane
	/// created so far. CreatePanes calls this again when it finishes, so late panes catch up.
	/// </summary>
	void UpdateTrainingModeVis()
	{
		trainingModeOnBtn.gameObject.SetActive(trainingMode);
		trainingModeOffBtn.gameObject.SetActive(!trainingMode);

		foreach (BarracksPaneMob pane in barracksPanes)
		{
			pane.trainingPanel.ToggleTrainingMode(trainingMode);
		}
	}
	/// <summary>
	/// Refreshes everything after a submenu closes, since levels, scrolls or ownership may have
	/// changed there.
	/// </summary>
	public override void ReturnShow(Menu menuReturnedFrom)
	{
		UpdateLearnAllScrollsVis();
		UpdatePaneVis();
		UpdateTrainingModeVis();
		DoCurrSort();

        CheckForNewHeroes();
    }
    void CheckForNewHeroes()
    {
        for(int i = 0; i < allHeroes.Count; i++)
        {
            Hero hero = allHeroes[i];

            // Only placeholders are checked. When the profile now holds the hero, it replaces the
            // placeholder and the old pane is destroyed, so CreatePanes builds a new pane bound to
            // the profile's hero.
            if (!hero.isOwned)
            {
                Hero heroInPlayerProfile = Secure.PlayerProfile.Instance.GetHero(hero.unitCode);

                if(heroInPlayerProfile != null)
                {
                    allHeroes[i] = heroInPlayerProfile;

                    BarracksPaneMob pane = barracksPanes.Find(pn => pn.hero == hero);

                    barracksPanes.Remove(pane);
                    Destroy(pane.gameObject);
                }
            }
        }

        // Sorts again when creation ends, because new panes are appended at the end of
        // heroContent.
        if (barracksPanes.Count != allHeroes.Count)
        {
            createPanesRoutine = StartCoroutine(CreatePanes(() => { UpdateTrainingModeVis(); DoCurrSort(); }));
        }
    }
    public BarracksPaneMob GetSpecificBarracksPane(UnitCode unitCode)
    {
        foreach(BarracksPaneMob bpm in barracksPanes)
        {
            if(bpm.hero.unitCode == unitCode)
            {
                return bpm;
            }
        }

        return null;
    }
	int learnAllScrollsCost;
	void UpdateLearnAllScrollsVis()
	{
		// The button is shown only from lord level 10. The cost is still summed while the button
		// is hidden, because LearnAllScrollsClicked reads it.
		bool keepLevelUnlockedSome = (int)Secure.PlayerProfile.Instance.lordLevel >= 10;

        learnAllScrollsBtn.gameObject.SetActive(keepLevelUnlockedSome);

        learnAllScrollsCost = 0;

		foreach (Hero hero in allHeroes)
		{
			if (hero.isOwned)
			{
				learnAllScrollsCost += Secure.PlayerProfile.Instance.GetCostToLearnAllScrolls(hero.unitCode);
			}
		}

        if (keepLevelUnlockedSome)
        {
            // Disabled when the summed cost over owned heroes is 0.
            learnAllScrollsBtn.interactable = learnAllScrollsCost > 0;
        }
	}
	void LearnAllScrollsClicked()
	{
		// ConfirmLearnAll runs only if the purchase succeeds. The price is the sum from the last
		// UpdateLearnAllScrollsVis.
		Menus.Instance.buyConfirmDialog.AddPurchaseSuccessEvent(ConfirmLearnAll);
		Menus.Instance.buyConfirmDialog.ShowPurchase(Localization.Instance.GetText("Heroes.LearnAllSkillScrollsDlg.Message"), learnAllScrollsCost, CurrencyType.Gold, false, AnalyticsManager.VideoRewardType.Interstitial, 15, ShopTab.None);
	}
	void ConfirmLearnAll()
	{
		foreach (Hero hero in allHeroes)
		{
			if (hero.isOwned)
			{
				Secure.PlayerProfile.Instance.LearnAllScrolls(hero.unitCode);
			}
		}
		// Saved once after all heroes are done, then the cost is recomputed so the button reflects
		// what remains.
		Secure.PlayerProfile.Instance.Save(false);

		UpdateLearnAllScrollsVis();
	}
}
