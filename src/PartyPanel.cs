/*
 * Edits one party: one pane per placeholder shows a unit, and three buttons pick a formation.
 * Awake builds the panes, and Init must follow with the party so its formation, units and slot
 * locks are shown. A formation picked by the player animates and is saved at once through
 * SaveParty, while SetFormation snaps to a formation without saving. The formation is kept as an
 * int that starts at -1, and OnEnable reapplies it instantly once it has been set, so the animator
 * shows the right layout after the panel is re-enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class PartyPanel : MonoBehaviour {
	public Button formationChangeBtn1;
	public Button formationChangeBtn2;
	public Button formationChangeBtn3;
	public Animator formationAnimator;
	public GameObject partyPanePrefab;
	public List<GameObject> formationButtons;
	public List<GameObject> partyPanesPlaceHolders = new List<GameObject>();
	[HideInInspector]
	public List<PartyPane> partyPanes = new List<PartyPane>();
	public PartyMenu parentPartyMenu;
	
	[System.NonSerialized]
	private Party party;
	private GameMode gameMode;
	/// <summary>
	/// -1 means no formation has been applied yet. Otherwise the value is the Formation's int,
	/// which is both the index into formationButtons and the animator's Formation parameter.
	/// </summary>
	private int formation = -1;
	
	private const int numOfFormations = 3;
	
	private void Awake() {
		
		for (int i = 0; i < partyPanesPlaceHolders.Count; i++) {
			Transform placeHolderTransform = partyPanesPlaceHolders[i].transform;
			GameObject paneObj = Instantiate(partyPanePrefab);
			// Passing false keeps the prefab's local layout under the placeholder instead of
			// preserving its world position.
			paneObj.transform.SetParent(placeHolderTransform.transform, false);
			
			PartyPane partyPane = paneObj.GetComponent<PartyPane>();
			partyPane.Init(i);
			partyPanes.Add(partyPane);
		}
		
		formationChangeBtn1.onClick.AddListener(ChangeFormation1);
		formationChangeBtn2.onClick.AddListener(ChangeFormation2);
		formationChangeBtn3.onClick.AddListener(ChangeFormation3);
	}
	
	public void Init(GameMode gameMode, Party party) {
		this.gameMode = gameMode;
		this.party = party;
		SetFormation(party.formation);

		// Panes and party.dudes are paired by position, so dudes needs at least as many entries as
		// there are panes.
		int index = 0;
		foreach (PartyPane partyPane in partyPanes) {
			Unit unit = Secure.PlayerProfile.Instance.GetUnit(party.dudes[index]);
			partyPane.SetUnit(unit);
			partyPane.SetLocked(party.IsSlotLocked(index));
			index++;
		}
	}
	
	private void OnEnable() {
		if (formation >= 0) {
			SetFormation((Formation)formation);
		}
	}
	
	private List<Unit> GetUnitsOnPanes() {
		List<Unit> unitsToSave = new List<Unit>();
		foreach (PartyPane partyPane in partyPanes) {
			unitsToSave.Add(partyPane.Unit);
		}
		
		return unitsToSave;
	}
	
	public void SaveParty() {
		party.formation = GetFormation();
		party.SetDudes(GetUnitsOnPanes());
		
		Secure.PlayerProfile.Instance.Save(false);
	}
	
	private void ChangeFormation1() {
		ChangeFormation(Formation.Back3Forward1);
	}
	
	private void ChangeFormation2() {
		ChangeFormation(Formation.Back2Forward2);
	}
	
	private void ChangeFormation3() {
		ChangeFormation(Formation.Back1Forward3);
	}
	
	private void ChangeFormation(Formation format) {
		// Formation input is ignored while the tutorial is being processed, so nothing changes and
		// nothing is saved.
		if (BNewTutorialManager.Instance.processingTutorial) {
			return;
		}
		
		ResetFormationBtns();
		ChangePartyPaneText(format);
		
		SoundManager.PlaySFX(AudioEffectType.UI_FORMATION, 1f);
		formation = (int)format;
		// Instant false lets the animator transition to the new layout; SetFormation sets it true
		// to jump straight there.
		formationAnimator.SetBool("Instant", false);	
		formationAnimator.SetInteger("Formation", formation);
		
		SetFormationBtn(formation);
		
		// Every formation change by the player also saves the units currently shown on the panes.
		SaveParty();
	}
	
	private void SetFormation(Formation format) {
		ResetFormationBtns();
		ChangePartyPaneText(format);
		
		formation = (int)format;
		formationAnimator.SetBool("Instant", true);	
		formationAnimator.SetInteger("Formation", formation);
		
		SetFormationBtn(formation);
	}
	
	public Formation GetFormation() {
		return (Formation)formation;
	}
	
	private void ResetFormationBtns() {
		foreach(GameObject btnObj in formationButtons) {
			btnObj.SetActive(false);
		}
	}
	
	/// <summary>
	/// Index is the formation's int value, so formationButtons must be ordered like the Formation
	/// values.
	/// </summary>
	private void SetFormationBtn(int index) {
		formationButtons[index].SetActive(true);
	}
	
	/// <summary>
	/// Writes labels to panes 0 to 3, so at least four panes must exist. A formation not listed
	/// below leaves the labels as they were.
	/// </summary>
	private void ChangePartyPaneText(Formation _formation) {
		string frontText = Localization.Instance.GetText("PartyDlg.PartyPane.Front");
		string backText = Localization.Instance.GetText("PartyDlg.PartyPane.Back");
		
		switch(_formation) {
			case Formation.Back3Forward1:
				partyPanes[0].slotText.text = backText; 	
				partyPanes[1].slotText.text = backText; 	
				partyPanes[2].slotText.text = frontText; 	
				partyPanes[3].slotText.text = backText; 	
				break;
			
			
			case Formation.Back2Forward2:
				partyPanes[0].slotText.text = backText; 	
				partyPanes[1].slotText.text = backText; 	
				partyPanes[2].slotText.text = frontText; 	
				partyPanes[3].slotText.text = frontText; 	
				break;
				
			case Formation.Back1Forward3:
				partyPanes[0].slotText.text = frontText; 	
				partyPanes[1].slotText.text = backText; 	
				partyPanes[2].slotText.text = frontText; 	
				partyPanes[3].slotText.text = frontText; 	
				break;
		}
	}
	
	/// <summary>
	/// Returns true as soon as any owned monster, tower defense or hero has a unit code among the
	/// party's required heroes; GetRequiredHeroes is called again for each unit checked.
	/// </summary>
	private bool UnitsAvailableForParty() {
		
		foreach (Unit unit in Secure.PlayerProfile.Instance.monsters) {
			UnitCode unitCode = unit.unitCode;
			foreach (UnitCode partyReqUnitCode in party.GetRequiredHeroes()) {
				if (unitCode == partyReqUnitCode) {
					return true;
				}
			}
		}
		
		foreach (Unit unit in Secure.PlayerProfile.Instance.towerDefenses) {
			UnitCode unitCode = unit.unitCode;
			foreach (UnitCode partyReqUnitCode in party.GetRequiredHeroes()) {
				if (unitCode == partyReqUnitCode) {
					return true;
				}
			}
		}
		
		foreach (Hero unit in Secure.PlayerProfile.Instance.heroes) {
			UnitCode unitCode = unit.unitCode;
			foreach (UnitCode partyReqUnitCode in party.GetRequiredHeroes()) {
				if (unitCode == partyReqUnitCode) {
					return true;
				}
			}
		}
		
		return false;
	}
	
	public void UpdatePanes() {
		int index = 0;
		foreach (PartyPane partyPane in partyPanes) {
			// Unlike Init, this only reassigns units and leaves the slot locks and the formation
			// alone.
			Unit unit = Secure.PlayerProfile.Instance.GetUnit(party.dudes[index]);
			partyPane.SetUnit(unit);
			index++;
		}
	}
	
	public int IsInParty(Unit unit) {
		foreach (PartyPane partyPane in partyPanes) {
			// Casting both sides to object compares references, bypassing any overloaded ==, so
			// only the same instance matches. The result is that pane's slotNumber, or -1 when no
			// pane holds the unit.
			if ((object)partyPane.Unit == (object)unit) {
				return partyPane.slotNumber;
			}
		}
		
		return -1;
	}
}
