/*
 * Drives one skill's training button by reading the player's profile and offering one action:
 * converting leftover scrolls to skill points at max level, using an ancient or standard scroll,
 * or training with skill points or gems. Init must run first, because the other methods read the
 * stored skill. UpdateState resets every visual, picks a SkillTrainState by a fixed priority and
 * then calls UpdateActive. UpdateActive decides whether the train button can be pressed and what
 * the panel popup says.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SkillScrollBtn : MonoBehaviour
{
	public Button 				scrollBtn;
	public Button 				trainBtn;
	public Image				trainBtnImg;
	public Button				wholePanelBtn;
	public MessagePopupDisplayer wholePanelPopup;
	public TextMeshProUGUI 		btnLabelTxt;
	public GameObject			costObj;
	public TextMeshProUGUI		costTxt;
	public Image				costIconImg;
	public Sprite				goldSprite;
	public Sprite				gemSprite;
	public Sprite				spSprite;
	public GameObject			scrollObj;
	public Image 				skillImg;
	public GameObject			qtyObj;
	public Text					qtyTxt;
	public TextMeshProUGUI		scrollSPTxt;
	public GameObject			newGlow;
	public GameObject			newGlowNormal;
	public GameObject			newGlowAncient;
	public GameObject			scrollNormal;
	public GameObject			scrollAncient;
	public GameObject			notificationObj;

	private Skill 				skill;
	/// <summary>
	/// This keeps the enum's default until UpdateState first runs, and GetState only reports the
	/// last computed value.
	/// </summary>
	private SkillTrainState 	skillTrainState;

	public void					Init(Skill skill)
	{
		this.skill = skill;
		skillImg.sprite = skill.skillDef.icon;
	}
	
	public SkillTrainState					GetState()
	{
		return skillTrainState;
	}
	
	public void							UpdateState()
	{
		// Every optional visual is switched off and the cost shown first, so each branch below
		// only turns on what it needs and nothing from an earlier state lingers.
		scrollObj.SetActive(false);
		newGlow.SetActive(false);
		newGlowNormal.SetActive(false);
		newGlowAncient.SetActive(false);
		scrollNormal.SetActive(false);
		scrollAncient.SetActive(false);

		costObj.SetActive(true);
		
		// At max level, scrolls still held are offered for conversion to skill points; ancient
		// scrolls take precedence, and standard ones are shown only when no ancient ones are held.
		if (skill.IsMaxLevel())
		{
			skillTrainState = SkillTrainState.MaxLevel;
			costObj.SetActive(false);
			btnLabelTxt.text = Localization.Instance.GetText("SkillsInfoDlg.SkillScrollBtn.MaxLevel");

			SkillScroll scroll = Secure.PlayerProfile.Instance.GetSkillScroll(skill.skillCode, SkillScrollType.Ancient);
			int totalXp = 0;

			if (scroll.quantity > 0)
			{
				qtyTxt.text = scroll.quantity.ToString();
				btnLabelTxt.text = Localization.Instance.GetText("SkillsInfoDlg.ConvertToSkillPoints");
				scrollObj.SetActive(true);
				scrollAncient.SetActive(true);
				// Total points are quantity times the per-scroll value from the formulas, e.g. 3
				// scrolls at 50 points each show +150.
				totalXp = scroll.quantity * DataAsset.Instance.def.formulas.ancientScrollPoints;
				scrollSPTxt.text = "+" + totalXp.ToString();
			}
			else
			{
				scroll = Secure.PlayerProfile.Instance.GetSkillScroll(skill.skillCode, SkillScrollType.Standard);

				if (scroll.quantity > 0)
				{
					qtyTxt.text = scroll.quantity.ToString();
					btnLabelTxt.text = Localization.Instance.GetText("SkillsInfoDlg.ConvertToSkillPoints");
					scrollObj.SetActive(true);
					scrollNormal.SetActive(true);
					totalXp = scroll.quantity * DataAsset.Instance.def.formulas.standardScrollPoints;
					scrollSPTxt.text = "+" + totalXp.ToString();
				}
			}
		}
		else
		{
			// Below max level the order is ancient scroll, standard scroll, not learnt, skill
			// points, then gems, so a held scroll always wins over spending points or gems.
			SkillScroll scroll = Secure.PlayerProfile.Instance.GetSkillScroll(skill.skillCode, SkillScrollType.Ancient);

			if (scroll.quantity > 0)
			{
				skillTrainState = SkillTrainState.HasAncient;
				scrollObj.SetActive(true);
				btnLabelTxt.text = Localization.Instance.GetText("SkillsInfoDlg.SkillScrollBtn.UseScroll");
				costTxt.text = Secure.PlayerProfile.Instance.GetCostToLearnScroll().ToString();
				costIconImg.sprite = goldSprite;
				qtyTxt.text = scroll.quantity.ToString();
				scrollSPTxt.text = "+" + scroll.GetXPValue().ToString();
				scrollAncient.SetActive(true);
				// isNew is read before SetSeen is called, so the glow and notification reflect the
				// flag as it stood when this call began.
				newGlow.SetActive(scroll.isNew);
				newGlowAncient.SetActive(scroll.isNew);
				notificationObj.SetActive(scroll.isNew);
				scroll.SetSeen();

				// The standard scroll is marked seen too, although only the ancient one is
				// displayed.
				scroll = Secure.PlayerProfile.Instance.GetSkillScroll(skill.skillCode, SkillScrollType.Standard);

				if (scroll.quantity > 0)
				{
					scroll.SetSeen();
				}
			}
			else
			{
				scroll = Secure.PlayerProfile.Instance.GetSkillScroll(skill.skillCode, SkillScrollType.Standard);
				
				if (scroll.quantity > 0)
				{
					skillTrainState = SkillTrainState.HasNormal;
					scrollObj.SetActive(true);
					btnLabelTxt.text = Localization.Instance.GetText("SkillsInfoDlg.SkillScrollBtn.UseScroll");
					costTxt.text = Secure.PlayerProfile.Instance.GetCostToLearnScroll().ToString();
					costIconImg.sprite = goldSprite;
					qtyTxt.text = scroll.quantity.ToString();
					scrollSPTxt.text = "+" + scroll.GetXPValue().ToString();
					scrollNormal.SetActive(true);
					newGlow.SetActive(scroll.isNew);
					newGlowNormal.SetActive(scroll.isNew);
					notificationObj.SetActive(scroll.isNew);
					scroll.SetSeen();
				}
				else
				{
					if (skill.level == 0)
					{
						skillTrainState = SkillTrainState.NotLearnt;
						costObj.SetActive(false);
						btnLabelTxt.text = Localization.Instance.GetText("SkillsInfoDlg.SkillScrollBtn.NotLearned");
					}
					else if (Secure.PlayerProfile.Instance.skillPoints > 0)
					{
						skillTrainState = SkillTrainState.UseSP;
						btnLabelTxt.text = Localization.Instance.GetText("SkillsInfoDlg.SkillScrollBtn.TrainSkill");
						costTxt.text = skill.GetXPRemainingToLevel().ToString();
						costIconImg.sprite = spSprite;
					}
					else
					{
						// With no skill points left, the XP still needed for the next level is
						// turned into a gem price by the formulas.
						skillTrainState = SkillTrainState.UseGems;
						btnLabelTxt.text = Localization.Instance.GetText("SkillsInfoDlg.SkillScrollBtn.TrainSkill");
						costTxt.text = DataAsset.Instance.def.formulas.GetGemsNeededToLevelUpSkill(skill.GetXPRemainingToLevel()).ToString();
						costIconImg.sprite = gemSprite;
					}
				}
			}
		}

		UpdateActive();
	}

	private void							UpdateActive()
	{
		string 	failText = string.Empty;
		bool 	canLevelUp = Secure.PlayerProfile.Instance.CanLearnSkill(skill, ref failText);

		// Training stays blocked while the skill has pending XP, even when the profile allows
		// learning.
		trainBtn.interactable = (canLevelUp && skill.pendingXP <= 0);

		SkillScroll ancientScroll = Secure.PlayerProfile.Instance.GetSkillScroll(skill.skillCode, SkillScrollType.Ancient);
		SkillScroll standardScroll = Secure.PlayerProfile.Instance.GetSkillScroll(skill.skillCode, SkillScrollType.Standard);

		// At max level the button is enabled whenever a scroll of either kind is held, overriding
		// the checks above, so scrolls can be converted.
		if (skill.IsMaxLevel())
		{
			if (ancientScroll.quantity > 0 || standardScroll.quantity > 0)
			{
				trainBtn.interactable = true;
			}
		}

		trainBtnImg.raycastTarget = trainBtn.interactable;

		wholePanelPopup.messageStr = failText;

		if (canLevelUp)
		{
			wholePanelPopup.messageStr = Localization.Instance.GetText("SkillsInfoDlg.SkillScrollBtn.LevelUpInfo");
		}
	}

	public void								DisableBtn()
	{
		trainBtn.interactable = false;
		trainBtnImg.raycastTarget = false;
	}

	/// <summary>
	/// This re-runs the full state update rather than just setting interactable, so the button
	/// comes back only if the current state allows it.
	/// </summary>
	public void								EnableBtn()
	{
		UpdateState();
	}
}
