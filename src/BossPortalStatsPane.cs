/*
 * Writes the boss's attack, defense, health and armor, formatted by the stats builder, into the
 * stats pane next to localized captions.
 */
using Renromex.Framework.LiNK.SKU;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BossPortalStatsPane : MonoBehaviour
{
	public TextMeshProUGUI lblStatsButton;

	public TextMeshProUGUI txtAttackCaption;
	public TextMeshProUGUI txtDefenseCaption;
	public TextMeshProUGUI txtHealthCaption;
	public TextMeshProUGUI txtArmorCaption;
	public TextMeshProUGUI txtAttack;
	public TextMeshProUGUI txtDefense;
	public TextMeshProUGUI txtHealth;
	public TextMeshProUGUI txtArmor;

	/// <summary>
	/// Values and captions are both rewritten on each call, so calling it again for another boss
	/// leaves nothing stale.
	/// </summary>
	public void Display(UnitStatsBuilder stats)
	{
		this.lblStatsButton.text = Localization.Instance.GetText("Heroes.HeroDlg.Stats.Stats");

		this.txtAttack.text = stats.FormatAttack();
		this.txtDefense.text = stats.FormatDefense();
		this.txtHealth.text = stats.FormatMaxHP();
		this.txtArmor.text = stats.FormatArmor();

		this.txtAttackCaption.text = Localization.Instance.GetText("Heroes.HeroDlg.Stats.Attack");
		this.txtDefenseCaption.text = Localization.Instance.GetText("Heroes.HeroDlg.Stats.Defense");
		this.txtHealthCaption.text = Localization.Instance.GetText("Heroes.HeroDlg.Stats.Health");
		this.txtArmorCaption.text = Localization.Instance.GetText("Heroes.HeroDlg.Stats.Armor");
	}
}
