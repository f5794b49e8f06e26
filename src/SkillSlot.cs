using UnityEngine;
using UnityEngine.UI;
using TMPro;

//This class represents an individual skill slot.

public class SkillSlot : MonoBehaviour
{
    public Button skillBtn = null;

    public Button infoBtn = null;
    public Button swapBtn = null;

    public TextMeshProUGUI infoBtnTxt = null;
    public TextMeshProUGUI swapBtnTxt = null;

    public Image skillBGImg = null;

    public GameObject lockedObj = null;

    public GameObject addSkillObj = null;
    public GameObject addSkillGlow = null;
    public GameObject emptySkillObj = null;

    public Animator animator = null;

    public GameObject skillDisplayPrefab = null;

    private SkillType skillType = SkillType.Active;
    private AssignedSlot skillSlotType = AssignedSlot.active1;

    private Hero hero = null;
    private Skill skill = null;

    private bool locked = true;
    private bool noSkill = true;

    public Color lockedColor;

    private MessagePopupDisplayer msgPopup = null;

    public TextMeshProUGUI lblAddSkill = null;
    public TextMeshProUGUI lblEmpty = null;
    public TextMeshProUGUI lblSwapSkill = null;
    public TextMeshProUGUI lblSkillInfo = null;

    bool lockedHero = false;

    public SkillDisplay skillDisplay;

    void Awake()
    {
        //set the strings
        lblAddSkill.text = Localization.Instance.GetText("Heroes.HeroDlg.AddSkillBtn");
        lblEmpty.text = Localization.Instance.GetText("Heroes.HeroDlg.NoSkills");
        lblSwapSkill.text = Localization.Instance.GetText("Heroes.HeroDlg.SwapSkillBtn");
        lblSkillInfo.text = Localization.Instance.GetText("Heroes.HeroDlg.SkillInfoBtn");

        //add listeners
        skillBtn.onClick.AddListener(Clicked);
        infoBtn.onClick.AddListener(InfoClicked);
        swapBtn.onClick.AddListener(SwapClicked);

        //create the skill display image
        GameObject displayObj = Instantiate(skillDisplayPrefab);
        displayObj.transform.SetParent(transform, false);
        displayObj.SetActive(true);
        skillDisplay = displayObj.GetComponent<SkillDisplay>();

        //get our message popup thing
        msgPopup = lockedObj.GetComponent<MessagePopupDisplayer>();
    }

    //set type
    public void Init(SkillType skillType, AssignedSlot skillSlotType)
    {
        this.skillType = skillType;
        this.skillSlotType = skillSlotType;
        //set the bg sprite
        skillBGImg.sprite = DataAsset.Instance.def.globalAssets.skillBGSprites[(int)skillType];
    }

    //set the skill, and the lockedstate
    public void SetSkill(Hero hero, bool locked)
    {
        this.hero = hero;

        this.locked = locked;

        lockedHero = !hero.isOwned;

        SkillCode assignedSkillCode = hero.GetAssignedSkill(skillSlotType);

        //if we have a skill, show it
        if (assignedSkillCode != SkillCode.None)
        {
            noSkill = false;
            skillDisplay.gameObject.SetActive(true);

            skill = hero.GetSkill(assignedSkillCode);
            skillDisplay.SetSkill(skill);
            skillDisplay.SetNewScrolls(skill);

            //turn off the empty object
            addSkillObj.SetActive(false);
            addSkillGlow.SetActive(false);
            emptySkillObj.SetActive(false);

            UpdateButtonStates();
        }
        //otherwise show empty
        else
        {
            noSkill = true;
            skill = null;
            DisableInfoBtn();

            //turn off the skill display
            skillDisplay.gameObject.SetActive(false);
            emptySkillObj.SetActive(true);

            //see if there is a free skill to add
            SearchForAvailableSkills();
        }

        //set locked state
        if(locked)
        {
            lockedObj.gameObject.SetActive(true);

            if(skillSlotType == AssignedSlot.active3)
            {
                msgPopup.messageStr = Localization.Instance.GetText("Heroes.SkillSlot.ActiveLocked");
            }
            else if(skillSlotType == AssignedSlot.passive2)
            {
                msgPopup.messageStr = Localization.Instance.GetText("Heroes.SkillSlot.PassiveLocked");
            }

            //turn off our skill icon
            skillBGImg.gameObject.SetActive(false);

            //turn off the empty object
            addSkillObj.SetActive(false);
            addSkillGlow.SetActive(false);
            emptySkillObj.SetActive(false);
        }
        else
        {
            lockedObj.gameObject.SetActive(false);
            skillBGImg.gameObject.SetActive(true);
        }
    }

    //see if we have no skill in this slot and we aren't locked atm
    public bool NoSkillInSlot()
    {
        if (locked) return false;

        return noSkill;
    }

    //just updates the skill particles
    public void UpdateVis()
    {
        skillDisplay.UpdateVis();
        UpdateButtonStates();
    }

    //shows the right button state for the current skill
    void UpdateButtonStates()
    {
        if (skill == null) return;

        if (skill.level == Skill.maxHeroSkillLevel)
        {
            EnableInfoBtn();
        }
        else if(Secure.PlayerProfile.Instance.skillPoints>0 || Secure.PlayerProfile.Instance.HasSkillScroll(skill.skillCode))
        {
            EnableUpgradeBtn();
        }
        else
        {
            EnableInfoBtn();
        }
    }

    //if this is a free slot, see if we can assign any skills in it based on what is free
    void SearchForAvailableSkills()
    {
        //if we are locked or the hero is locked, stay locked
        if(locked || lockedHero)
        {
            addSkillObj.SetActive(false);
            addSkillGlow.SetActive(false);
            emptySkillObj.SetActive(false);
            return;
        }

        //if we have some skills that are unemployed
        if(hero.HasUnassignedScroll(skillType) || hero.GetUnassignedSkills(skillType).Count > 0)
        {
            //find an available skill of the right type and slot, and assign it
            SkillCode skillCode = hero.FindAvailableSkill(skillType);

            if (skillCode != SkillCode.None)
            {
                AutoAssignSkill(skillCode);
                emptySkillObj.SetActive(false);
            }
            else
            {
                addSkillObj.SetActive(true);
                addSkillGlow.SetActive(true);
                emptySkillObj.SetActive(false);
            }
        }
        else
        {

            addSkillObj.SetActive(false);
            addSkillGlow.SetActive(false);
            emptySkillObj.SetActive(true);
        }
    }

    void AutoAssignSkill(SkillCode skillCode)
    {
        skill = hero.GetSkill(skillCode);

        //set this skillslot with our skill
        hero.AssignSkill(skillSlotType, skillCode);
        Secure.PlayerProfile.Instance.Save(false);

        //update the UI shiz
        noSkill = false;
        skillDisplay.gameObject.SetActive(true);
        skillDisplay.SetSkill(skill);
        UpdateButtonStates();
    }

    //when this slot is clicked
    void Clicked()
    {
        if (locked)
        {
            return;
        }

        //if there is no skill to show, do the equip dialog
        if (noSkill || lockedHero)
        {
            SwapClicked();
            return;
        }

        //otherwise show the info dialog
        InfoClicked();
    }

    void InfoClicked()
    {
        if (locked) return;

        SoundManager.PlaySFX(AudioEffectType.UI_CLICK1);

        //activate the pop up for this hero
        Menus.Instance.skillInfoDialog.Open();
        Menus.Instance.skillInfoDialog.SetHeroSkill(hero, skill, skillType, skillSlotType);

    }

    void SwapClicked()
    {
        if (locked) return;

        SoundManager.PlaySFX(AudioEffectType.UI_CLICK1);

        Menus.Instance.skillPickDialog.Open(hero,skillType,skillSlotType);
    }

    void EnableInfoBtn()
    {
        infoBtn.interactable = true;
        infoBtnTxt.color = Color.white;
        infoBtnTxt.text = "Info";
    }
    void EnableUpgradeBtn()
    {
        infoBtn.interactable = true;
        infoBtnTxt.color = Color.white;
        infoBtnTxt.text = "Upgrade";
    }
    void EnableSwapBtn()
    {
        swapBtn.interactable = true;
        swapBtnTxt.color = Color.white;
    }

    void DisableInfoBtn()
    {
        infoBtn.interactable = false;
        infoBtnTxt.color = Color.grey;
        infoBtnTxt.text = "INFO";
    }
    void DisableSwapBtn()
    {
        swapBtn.interactable = false;
        swapBtnTxt.color = Color.grey;
    }

    //gets the skill associated with this slot
    public Skill GetSkill()
    {
        return skill;
    }

    //returns whether the slot is locked or not
    public bool isLocked()
    {
        return locked;
    }

    //unlocks the slot, called externally when the dialog opens
    public void UnlockSlot()
    {
        lockedObj.gameObject.SetActive(false);
        locked = false;
        skillBGImg.gameObject.SetActive(true);
        SearchForAvailableSkills();
    }
}
