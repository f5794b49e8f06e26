/*
 * One entry in the skill pick list: it shows a skill's icon, its assigned or learned status and a
 * count of new scrolls, and opens the skill info dialog when tapped. In swap mode, entered through
 * ShowSwapSlots, only panes of assigned skills stay visible, and tapping one puts the new skill
 * into that pane's slot instead. SetSkill leaves swap mode first, so refreshing the list cancels a
 * pending swap.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Secure;

public class SkillPickPane : MonoBehaviour
{
	public Button pickBtn;
	public GameObject skillDisplayParent;
	public GameObject selectedImg;
	public GameObject canLearnImg;
	public GameObject selectedTickImg;
	public GameObject skillDisplayPrefab;

	public TextMeshProUGUI statusText;

	// These UI objects are displayed when the player has skills he is switching in the skill scroll skill pack
	public GameObject newItemObj;
	public Text newItemTxt;
	
	SkillDisplay skillDisplay;

	// Data
	Hero hero;
	Skill skill;
	SkillType skillType;
	AssignedSlot assignedSlot;

	// For the swap part
	Skill newSkill;
	bool swapMode;

	void Awake()
	{
		pickBtn.onClick.AddListener(Clicked);

		GameObject skillDisplayObj = Instantiate(skillDisplayPrefab);
		skillDisplayObj.transform.SetParent(skillDisplayParent.transform, false);
        skillDisplayObj.SetActive(true);
		skillDisplay = skillDisplayObj.GetComponent<SkillDisplay>();
	}

	public void SetSkill(Hero hero, Skill skill, SkillType skillType, AssignedSlot assignedSlot = AssignedSlot.nullSlot)
	{
		ShowSlots();

		this.hero = hero;
		this.skill = skill;
		this.skillType = skillType;
		this.assignedSlot = assignedSlot;

		skillDisplay.SetSkill(skill);

		selectedImg.SetActive(false);
		selectedTickImg.SetActive(false);
		canLearnImg.SetActive(false);

		// Assigned skills show green, learned but unassigned ones blue; an unlearned skill gets
		// its status further down.
		if(hero.SkillAssigned(skill.skillCode))
		{
			selectedImg.SetActive(true);
			selectedTickImg.SetActive(true);
			statusText.text = "<color=#78DF5A>" + Localization.Instance.GetText("Heroes.PickSkillDlg.Status.Assigned") + "</color>";
		}
		else if(!hero.SkillAssigned(skill.skillCode) && (int) skill.level > 0)
		{
			statusText.text = "<color=#3797C0>" + Localization.Instance.GetText("Heroes.PickSkillDlg.Status.Available") + "</color>";
		}

		SkillScroll standardScroll = PlayerProfile.Instance.GetSkillScroll( skill.skillCode, SkillScrollType.Standard );
		SkillScroll ancientScroll = PlayerProfile.Instance.GetSkillScroll( skill.skillCode, SkillScrollType.Ancient );

		// Counts only scrolls still flagged as new, e.g. 3 new standard and 2 older ancient show
		// 3; above 99 it reads 99+.
		int newQuantity = 0;

		if(standardScroll.isNew)
		{
			newQuantity += standardScroll.quantity;
		}

		if(ancientScroll.isNew)
		{
			newQuantity += ancientScroll.quantity;
		}

		// this is setting up the 'new item' icon
		if(newQuantity > 0)
		{
			newItemObj.SetActive(true);

			if(newQuantity > 99)
			{
				newItemTxt.text = "99+";
			}
			else
			{
				newItemTxt.text = newQuantity.ToString();
			}
		}
		else
		{
			newItemObj.SetActive(false);
		}

		// Unlearned overrides the status; holding any scroll of either kind upgrades it to ready
		// to learn with the marker shown.
		if((int) skill.level < 1)
		{
			statusText.text = "<color=#ECECEC>" + Localization.Instance.GetText("Heroes.PickSkillDlg.Status.NotLearned") + "</color>";

			if((standardScroll != null && standardScroll.quantity > 0) ||
				(ancientScroll != null && ancientScroll.quantity > 0))
			{
				statusText.text = "<color=#FFEA00>" + Localization.Instance.GetText("Heroes.PickSkillDlg.Status.ReadyToLearn") + "</color>";
				canLearnImg.SetActive(true);
				skillDisplay.DisplayReadyToLearn();
			}
		}
	}


	public Skill GetSkill()
	{
		return skill;
	}


	/// <summary>
	/// Assigned skills remain as swap targets and remember their current slot; the rest are hidden.
	/// </summary>
	public void ShowSwapSlots(Skill newSkill)
	{
		if(!hero.SkillAssigned(skill.skillCode))
		{
			gameObject.SetActive(false);
			swapMode = false;
		}
		else
		{
			gameObject.SetActive(true);
			this.newSkill = newSkill;
			this.assignedSlot = (AssignedSlot)hero.GetAssignedSlot(skill);
			swapMode = true;
		}
	}

	public void ShowSlots()
	{
		gameObject.SetActive(true);
		swapMode = false;
	}


	/// <summary>
	/// Normal mode opens the info dialog for this skill and the slot it was set with; swap mode
	/// assigns the new skill to this pane's slot, saves and closes the pick dialog.
	/// </summary>
	private void Clicked()
	{
		if(!swapMode)
		{
			SoundManager.PlaySFX(AudioEffectType.UI_CLICK1);
			Menus.Instance.skillInfoDialog.Open();
			Menus.Instance.skillInfoDialog.SetHeroSkill(hero, skill, skillType, assignedSlot);
		}
		else
		{
			Debug.Log("Swap Skill!");

			SoundManager.PlaySFX(AudioEffectType.UI_ASSIGN1);

			skill = newSkill;
			this.hero.AssignSkill(assignedSlot, newSkill.skillCode);

			PlayerProfile.Instance.Save();

			Menus.Instance.skillPickDialog.Close();
		}
	}
}
