/*
 * Builds the hero panel's five skill slots (three active, two passive) from one prefab at startup,
 * then fills them, the soul skill display and the skill count labels for whatever hero SetHero
 * receives. Awake must run before anything else here, because every other method reads the
 * SkillSlot instances it creates. The stored hero is shared by the banner check and the
 * pick-dialog openers, so SetHero must come before them. Slot locks follow the hero's soulLevel,
 * and the new-item banners are recomputed from what the slots report once they are filled.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Newtonsoft.Json;
using TMPro;

//class which displays the skills belonging to a hero
public class SkillSlotManager : MonoBehaviour
{
    public Button soulSkillBtn = null;
    public Image soulSkillImg = null;
    public TextMeshProUGUI soulSkillNameTxt = null;
    public TextMeshProUGUI soulSkillDescTxt = null;

    public TextMeshProUGUI activeLabel = null;
    public TextMeshProUGUI passiveLabel = null;

    /// <summary>
    /// Notification and banner pairs, one pair per skill type; SortNewBannerNotifications always
    /// switches both members of a pair on or off together.
    /// </summary>
    public NewItemNotification activeSkillsNewItemNot = null;
    public NewItemNotification passiveSkillsNewItemNot = null;

    public NewItemNotification activeSkillsNewItemBanner = null;
    public NewItemNotification passiveSkillsNewItemBanner = null;

    public GameObject skillSlotPrefab = null;

    /// <summary>
    /// Layout placeholders only: Awake copies each one's parent and local position onto a new slot
    /// instance and then destroys it.
    /// </summary>
    public GameObject activeSkillSlot1Position = null;
    public GameObject activeSkillSlot2Position = null;
    public GameObject activeSkillSlot3Position = null;

    public GameObject passiveSkillSlot1Position = null;
    public GameObject passiveSkillSlot2Position = null;

    SkillSlot activeSkillSlot1 = null;
    SkillSlot activeSkillSlot2 = null;
    SkillSlot activeSkillSlot3 = null;

    SkillSlot passiveSkillSlot1 = null;
    SkillSlot passiveSkillSlot2 = null;

    /// <summary>
    /// Filled in Awake in the order active1, active2, active3, passive1, passive2, so indices 0 to
    /// 4 map to those slots for GetSpecificSkillSlot.
    /// </summary>
    List<SkillSlot> skillSlotList = new List<SkillSlot>();

    Hero hero = null;

    void Awake()
    {
        //populate prefabs
        GameObject skillObj = Instantiate(skillSlotPrefab);
        // SetParent with false keeps the prefab's local values, so copying the placeholder's
        // localPosition next puts the slot where the placeholder sat under the same parent.
        skillObj.transform.SetParent(activeSkillSlot1Position.transform.parent, false);
        skillObj.transform.localPosition = activeSkillSlot1Position.transform.localPosition;
        skillObj.SetActive(true);
        activeSkillSlot1 = skillObj.GetComponent<SkillSlot>();

        //destroy the slot template
        Destroy(activeSkillSlot1Position);

        //populate prefabs
        skillObj = Instantiate(skillSlotPrefab);
        skillObj.transform.SetParent(activeSkillSlot2Position.transform.parent, false);
        skillObj.transform.localPosition = activeSkillSlot2Position.transform.localPosition;
        skillObj.SetActive(true);
        activeSkillSlot2 = skillObj.GetComponent<SkillSlot>();

        //destroy the slot template
        Destroy(activeSkillSlot2Position);

        //populate prefabs
        skillObj = Instantiate(skillSlotPrefab);
        skillObj.transform.SetParent(activeSkillSlot3Position.transform.parent, false);
        skillObj.transform.localPosition = activeSkillSlot3Position.transform.localPosition;
        skillObj.SetActive(true);
        activeSkillSlot3 = skillObj.GetComponent<SkillSlot>();

        //destroy the slot template
        Destroy(activeSkillSlot3Position);


        //populate prefabs
        skillObj = Instantiate(skillSlotPrefab);
        skillObj.transform.SetParent(passiveSkillSlot1Position.transform.parent, false);
        skillObj.transform.localPosition = passiveSkillSlot1Position.transform.localPosition;
        skillObj.SetActive(true);
        passiveSkillSlot1 = skillObj.GetComponent<SkillSlot>();

        //destroy the slot template
        Destroy(passiveSkillSlot1Position);

        //populate prefabs
        skillObj = Instantiate(skillSlotPrefab);
        skillObj.transform.SetParent(passiveSkillSlot2Position.transform.parent, false);
        skillObj.transform.localPosition = passiveSkillSlot2Position.transform.localPosition;
        skillObj.SetActive(true);
        passiveSkillSlot2 = skillObj.GetComponent<SkillSlot>();

        //destroy the slot template
        Destroy(passiveSkillSlot2Position);

        //active
        activeSkillSlot1.Init(SkillType.Active, AssignedSlot.active1);
        activeSkillSlot2.Init(SkillType.Active, AssignedSlot.active2);
        activeSkillSlot3.Init(SkillType.Active, AssignedSlot.active3);
        //passive
        passiveSkillSlot1.Init(SkillType.Passive, AssignedSlot.passive1);
        passiveSkillSlot2.Init(SkillType.Passive, AssignedSlot.passive2);

        //transform the two new item banners to the end of transform order so they apear over the skills
        activeSkillsNewItemBanner.gameObject.transform.SetAsLastSibling();
        passiveSkillsNewItemBanner.gameObject.transform.SetAsLastSibling();

        //add the ref list
        skillSlotList.Add(activeSkillSlot1);
        skillSlotList.Add(activeSkillSlot2);
        skillSlotList.Add(activeSkillSlot3);
        skillSlotList.Add(passiveSkillSlot1);
        skillSlotList.Add(passiveSkillSlot2);
    }

    /// <summary>
    /// Loads a hero into the panel. The SetSkill calls do more than display: an empty, unlocked
    /// slot of an owned hero can auto-assign a free skill and save the profile, so showing a hero
    /// can change its assignments.
    /// </summary>
    public void SetHero(Hero hero)
    {
        this.hero = hero;

        //refresh the set for old slot particles etc
        activeSkillsNewItemNot.SetForHero(hero);
        passiveSkillsNewItemNot.SetForHero(hero);
        activeSkillsNewItemBanner.SetForHero(hero);
        passiveSkillsNewItemBanner.SetForHero(hero);

        //set the case
        SkillAsset soulSkillAsset = hero.unitAsset.soulSkillDef.skillAsset;

        soulSkillImg.sprite = soulSkillAsset.icon;
        soulSkillNameTxt.text = soulSkillAsset.SkillName;
        soulSkillDescTxt.text = soulSkillAsset.GetSkillDesc((int)hero.level, (int)hero.soulLevel);
            
        //set the skills
        activeSkillSlot1.SetSkill(hero, false);
        activeSkillSlot2.SetSkill(hero, false);
        // active3 unlocks at soulLevel 2 and passive2 at soulLevel 4; for example soulLevel 3
        // leaves active3 open but passive2 locked, giving three active and one passive slot in the
        // label totals.
        activeSkillSlot3.SetSkill(hero, (hero.soulLevel < 2));

        passiveSkillSlot1.SetSkill(hero,false);
        passiveSkillSlot2.SetSkill(hero, (hero.soulLevel < 4));

        //set label
        UpdateLabels(hero,SkillType.Active);

        // Runs last because it reads each slot's empty state and display new counts, which depend
        // on the SetSkill calls above.
        SortNewBannerNotifications();
    }

    //update skill particles, call if skills change in the panel/page
    public void UpdateSkillVis()
    {
        // Refreshes each slot's display and re-picks Info or Upgrade on its button from current
        // skill points and scrolls; empty slots skip the button update.
        activeSkillSlot1.UpdateVis();
        activeSkillSlot2.UpdateVis();
        activeSkillSlot3.UpdateVis();

        passiveSkillSlot1.UpdateVis();
        passiveSkillSlot2.UpdateVis();
    }

    //update the checks based on which slots have free slots in them and who has available skills
    public void SortNewBannerNotifications()
    {
        // Priority per type: an unlocked empty slot, or a slotted skill with new scrolls, keeps
        // the banner off; only when neither holds can an unequipped skill of that type turn the
        // banner and notification on.
        if (SearchForFreeActiveSlots())
        {
            activeSkillsNewItemBanner.SetIsOn(false);
            activeSkillsNewItemNot.SetIsOn(false);
        }
        //set the notification
        else if (SearchForNewExistingActiveScrolls())
        {
            activeSkillsNewItemBanner.SetIsOn(false);
            activeSkillsNewItemNot.SetIsOn(false);
        }

        else if (isMaxLevelUnPickedSkill(SkillType.Active))
        {
            activeSkillsNewItemBanner.SetIsOn(true);
            activeSkillsNewItemNot.SetIsOn(true);
        }

        else
        {
            activeSkillsNewItemBanner.SetIsOn(false);
            activeSkillsNewItemNot.SetIsOn(false);
        }

        if (SearchForFreePassiveSlots())
        {
            passiveSkillsNewItemBanner.SetIsOn(false);
            passiveSkillsNewItemNot.SetIsOn(false);
        }
        //set the notification
        else if (SearchForNewExistingPassiveScrolls())
        {
            passiveSkillsNewItemBanner.SetIsOn(false);
            passiveSkillsNewItemNot.SetIsOn(false);
        }

        else if(isMaxLevelUnPickedSkill(SkillType.Passive))
        {
            passiveSkillsNewItemBanner.SetIsOn(true);
            passiveSkillsNewItemNot.SetIsOn(true);
        }

        else
        {
            passiveSkillsNewItemBanner.SetIsOn(false);
            passiveSkillsNewItemNot.SetIsOn(false);
        }
    }

    //search the phalanx for any empty slots
    bool SearchForFreeActiveSlots()
    {
        //active
        if (activeSkillSlot1.NoSkillInSlot() || activeSkillSlot2.NoSkillInSlot() || activeSkillSlot3.NoSkillInSlot())
        {
            // NoSkillInSlot is false for locked slots, so an empty but locked active3 does not
            // count as free here.
            return true;
        }

        return false;
    }

    //search the phalanx for any empty slots
    bool SearchForFreePassiveSlots()
    {
        //passive
        if (passiveSkillSlot1.NoSkillInSlot() || passiveSkillSlot2.NoSkillInSlot()) return true;

        return false;
    }

    //search the phalanx for any new skill scrolls of an existing skill
    bool SearchForNewExistingActiveScrolls()
    {
        // newCount belongs to each slot's SkillDisplay, which SetSkill updates through
        // SetNewScrolls when the slot holds a skill; it is read here whether or not the slot's
        // display is shown.
        if (activeSkillSlot1.skillDisplay.newCount>0 || activeSkillSlot2.skillDisplay.newCount>0 || activeSkillSlot3.skillDisplay.newCount>0)
        {
            return true;
        }

        return false;
    }
    //search the phalanx for any new skill scrolls of an existing skill
    bool SearchForNewExistingPassiveScrolls()
    {
        if (passiveSkillSlot1.skillDisplay.newCount>0 || passiveSkillSlot2.skillDisplay.newCount > 0)
        {
            return true;
        }

        return false;
    }

    //see if we have an unpicked skill of this type worth showing
    bool isMaxLevelUnPickedSkill(SkillType skillType)
    {
        // Returns true on the first unequipped (isOn false) skill of the given type whose level is
        // below soulLevel + 3 or which is not yet at max level. At soulLevel 1, an unequipped
        // skill at level 5 that is at max level fails both tests and is skipped, while one at
        // level 3 passes since 3 < 4. A hero with no skills of the type gives false.
        foreach(Skill skill in hero.skills)
        {
            if (skill.GetSkillType() != skillType) continue;

            if(!skill.isOn)
            {
                if (skill.level < hero.soulLevel + 3 || !skill.IsMaxLevel())
                {
                    return true;
                }
            }
        }

        return false;
    }

    //called from the open button to trigger a skill pickable panel open
    public void OpenActiveSkillPickDialog()
    {
        SoundManager.PlaySFX(AudioEffectType.UI_CLICK1);

        // nullSlot opens the picker without targeting one slot, unlike SkillSlot's own swap
        // button, which passes its slot.
        Menus.Instance.skillPickDialog.Open(hero,SkillType.Active,AssignedSlot.nullSlot);
    }
    public void OpenPassiveSkillPickDialog()
    {
        SoundManager.PlaySFX(AudioEffectType.UI_CLICK1);

        Menus.Instance.skillPickDialog.Open(hero,SkillType.Passive,AssignedSlot.nullSlot);
    }

    /// <summary>
    /// Both panel labels are always rewritten; skillType only chooses which of the two strings is
    /// copied into the optional extra label, and any other type leaves that label untouched. Counts
    /// come from the hero passed in, not the stored one.
    /// </summary>
    public void UpdateLabels(Hero hero,SkillType skillType,TextMeshProUGUI label=null)
    {
        //create the counter
        int activeCount = 0;
        // Equipped counts come from isOn across the hero's skills of each type, while totals count
        // unlocked slots, so with two active skills on and active3 locked the active label gets
        // Active=2 and Total=2.
        foreach(Skill skill in hero.GetSkillsOfType(SkillType.Active))
        {
            if (skill.isOn) activeCount++;
        }

        int passiveCount = 0;
        foreach (Skill skill in hero.GetSkillsOfType(SkillType.Passive))
        {
            if (skill.isOn) passiveCount++;
        }

        //get the total slot count
        int activeTotal = 0;

        if (!activeSkillSlot1.isLocked()) activeTotal++;
        if (!activeSkillSlot2.isLocked()) activeTotal++;
        if (!activeSkillSlot3.isLocked()) activeTotal++;

        int passiveTotal = 0;

        if (!passiveSkillSlot1.isLocked()) passiveTotal++;
        if (!passiveSkillSlot2.isLocked()) passiveTotal++;

        //create the string
        string activeCountStr = Localization.Instance.GetFormatedText("Heroes.HeroDlg.ActiveSkills", new string[] { "Active", "Total" }, new string[] { activeCount.ToString(), activeTotal.ToString() });
        string passiveCountStr = Localization.Instance.GetFormatedText("Heroes.HeroDlg.PassiveSkills", new string[] { "Active", "Total" }, new string[] { passiveCount.ToString(), passiveTotal.ToString() });

        //set the string
        activeLabel.text = activeCountStr;
        passiveLabel.text = passiveCountStr;

        if (label != null)
        {
            if (skillType == SkillType.Active)
            {
                label.text = activeCountStr;
            }

            else if (skillType == SkillType.Passive)
            {
                label.text = passiveCountStr;
            }
        }
    }

    /// <summary>
    /// Refreshes only the soul skill description for the given hero's current level and soulLevel;
    /// the icon and name set by SetHero stay as they are.
    /// </summary>
    public void UpdateSoulSkillVis(Hero hero)
    {
        SkillAsset soulSkillAsset = hero.unitAsset.soulSkillDef.skillAsset;
        soulSkillDescTxt.text = soulSkillAsset.GetSkillDesc((int)hero.level, (int)hero.soulLevel);
    }


    /// <summary>
    /// UnlockSlot clears the lock and may auto-assign a free skill into the slot; labels and
    /// banners are not recomputed here and change only through UpdateLabels and
    /// SortNewBannerNotifications.
    /// </summary>
    public void UnlockActiveSkillSlot3()
    {
        activeSkillSlot3.UnlockSlot();
    }

    public void UnlockPassiveSkillSlot2()
    {
        passiveSkillSlot2.UnlockSlot();
    }

    //returns a specific 'slot' - index is 0-indexed and represents each skill in 'skill slots list' in the onCreate of this class
    public SkillSlot GetSpecificSkillSlot(int slotIndex)
    {
        // Index 0 to 4 follows Awake's order; anything outside that range throws
        // ArgumentOutOfRangeException from the List indexer.
        return skillSlotList[slotIndex];
    }
}
