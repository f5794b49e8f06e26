/*
 * Fills a stat card for either a piece of equipment or a combat unit, driven by SetObject, which
 * picks SetItem or SetUnit by the object's runtime type. Both paths write the same name, banner,
 * attack, defence, main-stat, class, description and bonus widgets, but with different sources and
 * labels. Item cards keep the item so UpdateVis can rebuild the item-specific texts, including
 * enchant suffixes, on its own. Every text is reassigned rather than appended, so repeated calls
 * never stack old values.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using TMPro;
public class CraftableItemDisplayPanel : MonoBehaviour
{
    public TextMeshProUGUI nameTxt;
    public TextMeshProUGUI classTxt;
    public Image titleBanner;
    public TextMeshProUGUI descTxt;

    public Text attackTxt;
    public Text defenceTxt;

    public TextMeshProUGUI stat1Label;
    public Text stat1Txt;

    public TextMeshProUGUI bonusLabel;
    public TextMeshProUGUI bonusTxt;
    public GameObject descPopup;


    /// <summary>
    /// Plain text suffix appended to attack, defence and weapon damage values; empty by default, so
    /// numbers show unchanged.
    /// </summary>
    [HideInInspector] public string addToStat = string.Empty;

    private EquippableItem item;

    /// <summary>
    /// Objects that are neither EquippableItem nor Unit are ignored and leave the panel as it was.
    /// </summary>
    public void SetObject( object obj )
    {
        if (obj is EquippableItem)
        {
            SetItem( (EquippableItem)obj );
        }
        else if (obj is Unit)
        {
            SetUnit( (Unit)obj );
        }
    }

    public void SetItem( EquippableItem item )
    {
        this.item = item;

        if (bonusLabel != null) {
            bonusLabel.text = Localization.Instance.GetText( "Heroes.EquipmentInfoDlg.BonusStatsSpecialProperties" );
        }

        // Fills name, banner, attack and defence; the main stat it writes is set again further
        // down together with its label.
        UpdateVis();

        classTxt.text = item.GetClassString();

        // The inline description text wins; the popup only receives the description when there is
        // no inline field, and with neither nothing is shown.
        if (descTxt != null)
        {
            descTxt.text = item.GetDescription();
        }
        else if (descPopup != null)
        {
            descPopup.GetComponent<MessagePopupDisplayer>().messageStr = item.GetDescription();
        }

        // Null and empty bonus descriptions both fall back to the localized "none" text.
        if (item.GetBonusDescription() == null || item.GetBonusDescription() == string.Empty)
        {
            bonusTxt.text = Localization.Instance.GetText( "Heroes.EquipmentInfoDlg.BonusStatsNone" );
        }
        else
        {
            bonusTxt.text = item.GetBonusDescription();
        }

        if (item is Weapon)
        {
            stat1Label.text = Localization.Instance.GetText( "Heroes.EquipmentInfoDlg.Damage" );
            stat1Txt.text = ((Weapon)item).GetDamage() + addToStat;
        }
        else
        {
            stat1Label.text = Localization.Instance.GetText( "Heroes.EquipmentInfoDlg.Armor" );
            // Armor is a fraction shown as a percentage with one decimal, e.g. 0.125 becomes 12.5
            // and then "12.5%"; addToStat is not applied to it.
            stat1Txt.text = (((Armor)item).GetArmor() * 100).ToString( "f1" ) + "%";
        }
    }

    public void SetUnit( Unit unit )
    {
        bonusLabel.text = Localization.Instance.GetText( "Heroes.EquipmentInfoDlg.BonusStatsSkills" );

        nameTxt.text = unit.Name;
        // The rarity enum's integer value indexes the banner sprite array, so that array must
        // follow the enum's order.
        titleBanner.sprite = DataAsset.Instance.def.globalAssets.rarityBannerSprites[((int)unit.unitAsset.rarity)];
        attackTxt.text = unit.Attack() + addToStat;
        defenceTxt.text = unit.Defence() + addToStat;

        stat1Label.text = Localization.Instance.GetText( "Heroes.EquipmentInfoDlg.HP" );
        
        stat1Txt.text = unit.MaxHP().ToString();

        classTxt.text = Localization.Instance.GetText( "Heroes.EquipmentInfoDlg.Machine" );

        if (descTxt != null)
        {
            descTxt.text = unit.Description;
        }
        else if (descPopup != null)
        {
            descPopup.GetComponent<MessagePopupDisplayer>().messageStr = unit.Description;
        }

        // Skills are appended one by one, so the text is cleared first.
        bonusTxt.text = string.Empty;

        for (int i = 0; i < unit.skills.Count; i++)
        {
            // Newline only between entries, e.g. two skills give "A: x" on one line and "B: y" on
            // the next, with no trailing newline.
            if (i > 0)
            {
                bonusTxt.text += "\n";
            }
            Skill skill = unit.skills[i];
            string name = skill.skillDef.SkillName;
            // The skill text depends on the unit's level, truncated to an int.
            string value = skill.GetDescription( (int) unit.level );

            // Only the value is wrapped in white rich-text colour; the name keeps the field's own
            // colour.
            bonusTxt.text += name + ": <color=#FFFFFF>" + value + "</color>";
        }
    }

    /// <summary>
    /// Reads the stored item, so SetItem must have run at least once before this is called.
    /// </summary>
    public void UpdateVis()
    {
        nameTxt.text = item.Name;

        titleBanner.sprite = DataAsset.Instance.def.globalAssets.rarityBannerSprites[((int)item.Rarity)];

        attackTxt.text = item.GetBaseAttack() + addToStat;
        defenceTxt.text = item.GetBaseDefence() + addToStat;

        if (item is Weapon)
        {
            stat1Txt.text = ((Weapon)item).GetDamage().ToString() + addToStat;
        }
        else if(item is Armor)
        {
            stat1Txt.text = (((Armor)item).GetArmor() * 100).ToString("f1") + "%";
        }

        // Enchanted items get a blue "(+level)" after the name and "(+bonus)" after attack and
        // defence, e.g. level 2 gives "Sword (+2)".
        if (item.enchantLevel > 0)
        {
            nameTxt.text += " <color=#5BCEFF>(+" + item.enchantLevel + ")</color>";
            attackTxt.text += " <color=#5BCEFF>(+" + item.enchantAtkDefBonus + ")</color>";
            defenceTxt.text += " <color=#5BCEFF>(+" + item.enchantAtkDefBonus + ")</color>";
        }
    }
}
