using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Secure;

/// <summary>
/// Lets the player pick one of their units for something (equipping an item, sending a hero on
/// a mission). Open takes the title, what to do with the picked unit, whether only heroes are
/// shown, the unit codes allowed (null for all), whether units busy elsewhere (on a mission,
/// defending the tower) are left out, and the codes to mark as preferred (may be null). A
/// click on a unit's pane picks it; the caller closes the dialog. The back button closes it
/// without a pick.
/// </summary>
public class ChooseUnitDialog : Menu
{
	public delegate void UnitChosenHandler(Unit unit);

	public Button backBtn;
	public TextMeshProUGUI titleTxt;
	public TextMeshProUGUI noUnitsTxt;
	public GameObject content;
	public UnitPane unitPanePrefab;
	public GameObject preferredMarkPrefab;

	List<UnitPane> panes = new List<UnitPane>();
	UnitChosenHandler unitChosen;

	void Awake()
	{
		backBtn.onClick.AddListener(BackClicked);
		foreach (Transform child in content.transform)
		{
			Destroy(child.gameObject);
		}
	}

	public override void BackClicked()
	{
		Close();
	}

	public void Close()
	{
		unitChosen = null;
		Hide();
	}

	public void Open(string title, UnitChosenHandler unitChosen, bool heroesOnly, List<UnitCode> unitCodes, bool onlyAvailable, List<UnitCode> preferredUnits)
	{
		this.unitChosen = unitChosen;
		Show();
		titleTxt.text = title;

		List<Unit> units = new List<Unit>();
		foreach (Hero hero in PlayerProfile.Instance.heroes)
		{
			units.Add(hero);
		}
		if (!heroesOnly)
		{
			units.AddRange(PlayerProfile.Instance.monsters);
		}
		units = units.FindAll(unit =>
			(unitCodes == null || unitCodes.Contains(unit.unitCode)) &&
			(!onlyAvailable || PlayerProfile.Instance.GetActivityStatus(unit) == ActivityStatusType.None));

		foreach (UnitPane pane in panes)
		{
			Destroy(pane.gameObject);
		}
		panes.Clear();
		foreach (Unit unit in units)
		{
			UnitPane pane = Instantiate(unitPanePrefab);
			pane.transform.SetParent(content.transform, false);
			pane.gameObject.SetActive(true);
			pane.Init(250f, false);
			pane.ShowStatus(true);
			pane.SetUnit(unit);
			pane.ClickedEvent += PaneClicked;
			if (preferredUnits != null && preferredUnits.Contains(unit.unitCode))
			{
				GameObject mark = Instantiate(preferredMarkPrefab);
				mark.transform.SetParent(pane.transform, false);
				mark.SetActive(true);
			}
			panes.Add(pane);
		}
		noUnitsTxt.gameObject.SetActive(panes.Count == 0);
		noUnitsTxt.text = Localization.Instance.GetText("Tower.MainDlg.Units.NoAvailableHeroes");
	}

	public UnitPane GetSpecificHeroPane(UnitCode unitCode)
	{
		return panes.Find(pane => pane.unit.unitCode == unitCode);
	}

	void PaneClicked(UnitPane pane)
	{
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK1);
		if (unitChosen != null)
		{
			unitChosen(pane.unit);
		}
	}
}
