/*
 * Dialog that lists per-unit combat stats for the controlled team. Show sets the title, rebuilds
 * the list and then activates the dialog. The rebuild removes the old panels, skips summoned and
 * hidden units, sorts the rest and creates one panel per unit.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;
using SmartLocalization;

public class BUnitStatsDialogView : MonoBehaviour
{
	public BGameControllerView gameController;
	public BUnitStatsPanelView unitStatsPanelPrefab;
	public Transform unitStatsPanelContainer;
	public TextMeshProUGUI lblTitle;

	public void Show()
	{
		lblTitle.text = Localization.Instance.GetText("Combat.UnitStatsDlg.Title");
		
		DisplayUnitStats();

		gameObject.SetActive(true);
	}
	
	public void Hide()
	{
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK1);
		gameObject.SetActive(false);
	}
	
	void DisplayUnitStats()
	{
		// Destroy is deferred to the end of the frame, so the old panels still exist while the new
		// ones are added.
		foreach (Transform t in unitStatsPanelContainer)
		{
			Destroy(t.gameObject);
		}

		List<BUnitView> units = new List<BUnitView>();
		BTeamView playerTeam = gameController.GetControlledTeamView();
		foreach (var unit in playerTeam.units)
		{
			// Summoned and hidden units are left out of the list.
			if (unit.unitModel.summoned || unit.unitModel.hiddenUnit) continue;
			units.Add(unit);
		}

		// Highest totalDamageApplied comes first. Ties are ordered by ascending instance ID, so
		// units with 500, 500 and 800 damage list the 800 first, then the two 500s by ID.
		units.Sort((BUnitView p1, BUnitView p2) =>
				   {
					   if (p1.CombatStats.totalDamageApplied > p2.CombatStats.totalDamageApplied) {
						   return -1;
					   } else if (p1.CombatStats.totalDamageApplied < p2.CombatStats.totalDamageApplied) {
						   return 1;
					   }

					   return p1.GetInstanceID() - p2.GetInstanceID();
				   });

		foreach (var unit in units)
		{
			var unitStatsPanel = Instantiate(unitStatsPanelPrefab).GetComponent<BUnitStatsPanelView>();
			// Passing false keeps the panel's local layout values instead of its world position
			// when it is parented into the container.
			unitStatsPanel.transform.SetParent(unitStatsPanelContainer, false);
			unitStatsPanel.DisplayUnit(unit);
			unitStatsPanel.gameObject.SetActive(true);
		}
	}
}
