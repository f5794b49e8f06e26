/*
 * Event pane for the Barbarian hero that shows the Barbarian unit's icon. It counts as completed
 * once the player owns that hero, which lets EventPanel destroy it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BarbarianEvent : EventPane
{
    public Button eventBtn;
    public TextMeshProUGUI eventTimerTxt;
    public Image icon;
    public GameObject joinObj;
	
    private void Awake()
    {
        eventBtn.onClick.AddListener(EventBtnClicked);

        icon.sprite = DataAsset.Instance.def.GetUnit(UnitCode.Barbarian).icon;
    }

    public override bool IsCompleted()
    {
        // The pane is completed as soon as the profile returns a Barbarian hero.
        return Secure.PlayerProfile.Instance.GetHero(UnitCode.Barbarian) != null;
    }

    public override void UpdateEvent()
    {
    }

    private void EventBtnClicked()
    {
    }
}
