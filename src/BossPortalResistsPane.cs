/*
 * Fills the boss's resist rows with localized resist names and the values formatted by the stats
 * builder.
 */
using TMPro;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BossPortalResistsPane : MonoBehaviour
{
	public TextMeshProUGUI lblResistsButton;

	public List<TextMeshProUGUI> magicResistLabels;
	public List<Text> magicResistValues;

	public void Display(UnitStatsBuilder stats)
	{
		this.lblResistsButton.text = Localization.Instance.GetText("Heroes.HeroDlg.Stats.Resists");

		for (int i=0; i < this.magicResistLabels.Count; i++)
		{
			TextMeshProUGUI resistLabel = this.magicResistLabels[i];
			Text resistValue = this.magicResistValues[i];
			// Row i shows ResistType i+3. The values list is indexed alongside the labels, so it
			// needs at least as many entries.
			ResistType resType = (ResistType)(i+3);

			resistLabel.text = ResistDef.GetString(resType);
			
			resistValue.text = stats.FormatRes(DamageTypeUtil.FromResType(resType));
		}
	}
}
