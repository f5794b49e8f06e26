using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using TMPro;


public class SkillPickDialog : Menu
{
	public Button backBtn;
	public TextMeshProUGUI titleTxt;
	public GameObject skillPickPanePrefab;
	public GameObject content;

	// this is set by menu character
	[HideInInspector]
	public AssignedSlot skillSlot;

	List<SkillPickPane> skillPickPanes;

    void Awake()
    {
		backBtn.onClick.AddListener(BackClicked);

		// Delete all the skill display objects
		foreach(Transform t in content.transform)
		{
			Destroy(t.gameObject);
		}
	}

	public void Open(Hero hero, SkillType skillType, AssignedSlot skillSlot = AssignedSlot.nullSlot)
    {
		this.skillSlot = skillSlot;
        Show();
		AddPanes(hero, skillType);
		UpdateLabels(hero, skillType);
    }

	public void UpdateLabels(Hero hero, SkillType skillType)
	{
		Menus.Instance.characterMenu.skillSlotManager.UpdateLabels(hero, skillType, titleTxt );
	}

	public void UpdateSkillPickPanes(Hero hero, SkillType skillType)
	{
		if(skillPickPanes == null)
		{
			return;
		}

		foreach(SkillPickPane pickPane in  skillPickPanes)
		{
			pickPane.SetSkill(hero, pickPane.GetSkill(), skillType, skillSlot);
		}
	}

	// By default when the skill info pane opens it shows the swap skill button.
	// This dialog figures out if the swap button is on and if so it highlights the skills already used.
	public void SkillPickPaneSwapMode(Skill newSkill, Hero hero, SkillType skillType)
	{
		titleTxt.text = Localization.Instance.GetText("SkillPickDlg.SwapSkill");

		foreach(SkillPickPane pickPane in  skillPickPanes)
		{
			pickPane.SetSkill(hero, pickPane.GetSkill(), skillType, skillSlot);
			pickPane.ShowSwapSlots( newSkill );
		}
	}

	public override void BackClicked()
    {
    	Close();
    }

    public void Close()
    {
    	Hide();
    }

	void AddPanes(Hero hero, SkillType skillType)
	{
		// Delete all the skill display objects
		foreach(Transform t in content.transform)
		{
			Destroy(t.gameObject);
		}

		List<Skill> skillElements = hero.GetSkillsOfType( skillType );

		skillPickPanes = new List<SkillPickPane>();

		foreach(Skill s in skillElements)
		{
			GameObject skillPickPaneObj = Instantiate(skillPickPanePrefab);
			skillPickPaneObj.transform.SetParent(content.transform, false);
	        skillPickPaneObj.gameObject.SetActive(true);
			SkillPickPane skillPickPane = skillPickPaneObj.GetComponent<SkillPickPane>();

			skillPickPane.SetSkill(hero, s, skillType, skillSlot);

			skillPickPanes.Add( skillPickPane );
		}
	}

	public SkillPickPane GetSpecificSkillPickPane( SkillCode skillCode )
	{
		foreach(SkillPickPane skillPickPane in skillPickPanes)
		{
			if(skillPickPane.GetSkill().skillCode == skillCode)
			{
				return skillPickPane;
			}
		}

		return null;
	}
}
