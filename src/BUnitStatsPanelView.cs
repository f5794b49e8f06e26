/*
 * One row of the stats dialog. DisplayUnit fills the localized headings, the unit's icon for its
 * team member's skin, and its totals for damage dealt, damage received and healing.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BUnitStatsPanelView : MonoBehaviour
{
    public Image imgIcon;
    public TextMeshProUGUI lblHeadingDmg;
    public TextMeshProUGUI lblHeadingRcv;
    public TextMeshProUGUI lblHeadingHeal;
    public TextMeshProUGUI lblDetailsDmg;
    public TextMeshProUGUI lblDetailsRcv;
    public TextMeshProUGUI lblDetailsHeal;

    public void DisplayUnit(BUnitView unit)
    {
        lblHeadingDmg.text = Localization.Instance.GetText("Combat.UnitStatsDlg.Damage") + ":";
        lblHeadingRcv.text = Localization.Instance.GetText("Combat.UnitStatsDlg.DamageReceived") + ":";
        lblHeadingHeal.text = Localization.Instance.GetText("Combat.UnitStatsDlg.Heal") + ":";


        imgIcon.sprite = unit.unitAsset.GetIcon(unit.unitModel.teamMember.skin);
        // The numbers come from unitModel.combatStats and are shown with ToString, without any
        // formatting.
        var stats = unit.unitModel.combatStats;
        lblDetailsDmg.text = stats.totalDamageApplied.ToString();
        lblDetailsRcv.text = stats.totalDamageReceived.ToString();
        lblDetailsHeal.text = stats.totalHealAmount.ToString();
    }
}
