using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// A heroic mission's area: its name and description, the heroes it prefers (who bring back
/// more) and the points it needs to unlock. The back button closes it.
/// </summary>
public class HeroicMissionInfoDialog : Menu
{
	public Button backBtn;
	public TextMeshProUGUI nameTxt;
	public TextMeshProUGUI descTxt;
	public TextMeshProUGUI preferredHeroesTxt;
	public TextMeshProUGUI pointsToUnlockTxt;

	void Awake()
	{
		backBtn.onClick.AddListener(BackClicked);
	}

	public override void BackClicked()
	{
		Hide();
	}

	public void Open(HeroicMission mission)
	{
		Show();
		nameTxt.text = mission.areaDef.ItemName;
		descTxt.text = mission.areaDef.Description;

		string heroes = string.Empty;
		foreach (UnitCode code in mission.areaDef.preferredHeroes)
		{
			heroes += (heroes.Length > 0 ? ", " : string.Empty) + DataAsset.Instance.def.GetUnit(code).UnitName;
		}
		preferredHeroesTxt.text = heroes;
		pointsToUnlockTxt.text = Localization.Instance.GetFormatedText("HeroicMissionsDlg.PointsNeeded", "Points", mission.lootDef.pointsToUnlock.ToString("N0"));
	}
}
