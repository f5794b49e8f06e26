/*
 * Shows a hero battle party. SetParty gives each slot pane the profile's unit for the matching
 * party entry, sets the full-party tick and shows only the party's formation. SetUnlocked toggles
 * a locked overlay and its popup.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class HeroBattlePartyPanel : MonoBehaviour
{
    public GameMode gameMode;
    public Button button;
    public MessagePopupDisplayer popup;    
    public HeroBattlePartyPane[] slots;
    public GameObject[] formations;

    public Image tick;

    public GameObject lockedObj;
    public TextMeshProUGUI lblLocked;

    bool hasFullParty = false;
    bool isUnlocked = true;

    void Awake()
    {
        lblLocked.text = Localization.Instance.GetText("HeroBattlesDlg.Party.Locked");
    }

    public void SetParty(Party party)
    {
        hasFullParty = party.IsFullParty();

        tick.enabled = hasFullParty;

        int i = 0;
        foreach (HeroBattlePartyPane slot in slots)
        {
            // Slot i reads party.dudes[i], so dudes needs at least as many entries as there are
            // slots.
            Unit unit = Secure.PlayerProfile.Instance.GetUnit(party.dudes[i]);
            slot.SetUnit(unit);
            ++i;
        }

        foreach(GameObject formation in formations) formation.SetActive(false);
        // The formation enum value is used as the index into formations, so the array order has to
        // follow the enum order.
        formations[(int)party.formation].SetActive(true);
    }

    public bool HasFullParty()
    {
        return hasFullParty;
    }

    public void SetUnlocked(bool unlocked)
    {
        isUnlocked = unlocked;
        lockedObj.SetActive(!unlocked);
        popup.active = !unlocked;

    }

    public bool IsUnlocked()
    {
        return isUnlocked;
    }
}
