/*
 * Shows a detail panel for one unit: name, level, rarity art, stats, skills, resists and a 3D
 * preview. SetUnit stores the unit and an optional list to browse, marks the unit seen, and calls
 * UpdateVis to redraw everything. The arrow buttons step through that list with wrap-around, and
 * each step goes back through SetUnit. Selling asks for confirmation through the shared confirm
 * dialog. Both of its answer handlers remove both subscriptions. The character preview is switched
 * on only while the panel is enabled, and ReturnShow redraws after another menu closes.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Secure;
using UnityEngine.UI;

public class MonsterInfoPanel : Menu
{
    //PUBLIC MEMBERS
    //----------------
    //UI Elements
    public TextMeshProUGUI nameTxt;
    public TextMeshProUGUI typeTxt;
    public TextMeshProUGUI levelTxt;
    public TextMeshProUGUI rarityTxt;

    public Image rarityBanner;
    public Image rarityGemImg;
    public Image rarityBGImg;
    public Image smallRarityImg;

    public RawImage charImg;

    public TextMeshProUGUI attackTxt;
    public TextMeshProUGUI defenceTxt;
    public TextMeshProUGUI healthTxt;
    public TextMeshProUGUI armorTxt;
    public TextMeshProUGUI skillsTxt;

    public List<TextMeshProUGUI> resistLabels;
    public List<TextMeshProUGUI> resistValues;

    public Button sellBtn;
    public Button combineBtn;

    public GameObject arrows;
    public Button leftArrowBtn;
    public Button rightArrowBtn;

    /// <summary>
    /// Null until SetUnit runs. UpdateVis and the sell and combine handlers read it without a
    /// check, so SetUnit must come first.
    /// </summary>
    private Unit unit = null;

    /// <summary>
    /// Position of the current unit in orderList. It is only updated when the list holds two or
    /// more units, which is the only case where the arrows are shown.
    /// </summary>
    private int orderListIndex;
    List<Unit> orderList;

    //MessagePopupDisplayers
    public MessagePopupDisplayer msgPopup;

    //Labels
    public TextMeshProUGUI lblStatsTitle;
    public TextMeshProUGUI lblResistsTitle;
    public TextMeshProUGUI lblAttack;
    public TextMeshProUGUI lblDefense;
    public TextMeshProUGUI lblHealth;
    public TextMeshProUGUI lblArmor;
    public TextMeshProUGUI lblSellBtn;
    public TextMeshProUGUI lblCombineBtn;

    /// <summary>
    /// Uses 'new' to hide the base Menu's Awake. It sets the localized static labels and registers
    /// the button listeners once for the panel's lifetime.
    /// </summary>
    new void Awake()
    {
        var l = Localization.Instance;
        lblStatsTitle.text = l.GetText("MonsterInfoDlg.StatsTitle");
        lblResistsTitle.text = l.GetText("MonsterInfoDlg.ResistsTitle");
        lblAttack.text = l.GetText("MonsterInfoDlg.Attack");
        lblDefense.text = l.GetText("MonsterInfoDlg.Defense");
        lblHealth.text = l.GetText("MonsterInfoDlg.Health");
        lblArmor.text = l.GetText("MonsterInfoDlg.Armor");
        lblSellBtn.text = l.GetText("MonsterInfoDlg.SellBtn");
        lblCombineBtn.text = l.GetText("MonsterInfoDlg.CombineBtn");

        sellBtn.onClick.AddListener(SellBtnClicked);
        combineBtn.onClick.AddListener(CombineBtnClicked);


        leftArrowBtn.onClick.AddListener(LeftClicked);
        rightArrowBtn.onClick.AddListener(RightClicked);
    }

    void OnEnable()
    {
        GameController.Instance.SetStateOfCharacterPreview(true);
    }

    void OnDisable()
    {
        GameController.Instance.SetStateOfCharacterPreview(false);
    }
    
    public void Open()
    {
        Show();
    }

    /// <summary>
    /// With a null list or a list of one unit, the arrows are hidden and orderListIndex keeps its
    /// old value. Otherwise the index is found with IndexOf.
    /// </summary>
    public void SetUnit(Unit unit, List<Unit> orderList = null)
    {
        this.unit = unit;

        this.orderList = orderList;
        if (orderList != null && orderList.Count > 1)
        {
            orderListIndex = orderList.IndexOf(unit);

            arrows.SetActive(true);
        }
        else
        {
            arrows.SetActive(false);
        }
        unit.SetSeen();
        UpdateVis();
    }

    public void UpdateVis()
    {
        typeTxt.text = UnitRoleTypeParser.ToString(unit.unitAsset.roleType);

        GameController.Instance.uiUnitPreview.Init(unit.unitCode, WeaponCode.None, UnitSkin.Normal);
        GameController.Instance.uiUnitPreview.Play();

        nameTxt.text = unit.Name;
        msgPopup.titleStr = unit.Name;
        msgPopup.messageStr = unit.Description;

        // The level number is passed to the localized string under the placeholder name "Level".
        levelTxt.text = Localization.Instance.GetFormatedText("MonsterInfoDlg.MonsterLevel", "Level", unit.level.ToString());
        
        rarityBanner.sprite = DataAsset.Instance.def.globalAssets.rarityBannerSprites[(int)unit.unitAsset.rarity];
        rarityGemImg.sprite = DataAsset.Instance.def.globalAssets.rarityGemSprites[(int)unit.unitAsset.rarity];
        rarityBGImg.sprite = DataAsset.Instance.def.globalAssets.GetHeroRarityLargeBorderSprites((int)unit.unitAsset.rarity);
        smallRarityImg.sprite = DataAsset.Instance.def.globalAssets.rarityGemSprites[(int)unit.unitAsset.rarity];
        rarityTxt.text = RarityParser.ToString(unit.unitAsset.rarity);

        GameController.Instance.uiUnitPreview.Init(unit.unitAsset.unitCode, WeaponCode.None, UnitSkin.Normal);
        GameController.Instance.uiUnitPreview.Play();

        attackTxt.text = unit.Attack().ToString();
        defenceTxt.text = unit.Defence().ToString();
        healthTxt.text = unit.MaxHP().ToString();
        armorTxt.text = StrUtil.Perc(unit.Armor());

        //Skills
        skillsTxt.text = string.Empty;
        // Each skill is written as a green name, a localized passive tag if it has one, a colon,
        // and its description at the unit's level. A newline goes before every skill except the
        // first. Two skills give "A: desc\nB(Passive): desc".
        for (int i = 0; i < unit.skills.Count; i++)
        {
            Skill skill = unit.skills[i];
            string skillName = skill.skillDef.SkillName;
            string skillDescription = skill.GetDescription((int)unit.level);
            string passiveStr =
                (skill.GetSkillType() == SkillType.Passive) ?
                ("(" + Localization.Instance.GetText("Enum.SkillType.Passive") + ")") : string.Empty;

            if (i == 0)
            {
                skillsTxt.text += "<color=#44C010>" + skillName + passiveStr + ":</color> " + skillDescription;
            }
            else
            {
                skillsTxt.text += "\n<color=#44C010>" + skillName + passiveStr + ":</color> " + skillDescription;
            }
        }


        // resistValues is indexed in step with resistLabels, so it needs at least as many entries.
        for (int i = 0; i < resistLabels.Count; i++)
        {
            TextMeshProUGUI resistLabel = resistLabels[i];
            TextMeshProUGUI resistValue = resistValues[i];

            // The cast happens before the addition, so slot i shows the resist type whose enum
            // value is i + 3. For example, slot 0 shows value 3.
            ResistType resistType = (ResistType)i + 3;
            resistLabel.text = ResistDef.GetString(resistType);
            resistValue.text = StrUtil.Perc(unit.Resist.GetResistValue(resistType));
        }

        //Level
        combineBtn.interactable = unit.level < unit.MaxLevel;
        combineBtn.gameObject.GetComponent<MessagePopupDisplayer>().messageStr = unit.level < unit.MaxLevel ? string.Empty : Localization.Instance.GetText("SkillsInfoDlg.SkillScrollBtn.MaxLevel");
    }

    public override void BackClicked()
    {
        Hide();
    }

    public void SellBtnClicked()
    {
        SoundManager.PlaySFX(AudioEffectType.UI_CLICK1);

        //ARE YOU SURE DIALOG BOX
        string confirmMsg = Localization.Instance.GetFormatedText("MonsterInfoDlg.ConfirmSell", new string[] { "UnitName", "SellPrice" }, new string[] { unit.Name, unit.SellValue.ToString() });

        // The dialog is shown first and then subscribed to. Whichever answer comes back runs a
        // handler that removes both subscriptions, so nothing carries over to the dialog's next
        // use.
        Menus.Instance.confirmDialog.ShowYesNo(
            confirmMsg,
            Localization.Instance.GetText("MonsterInfoDlg.ConfirmSellOkBtn"),
            Localization.Instance.GetText("MonsterInfoDlg.ConfirmSellCanceBtn"));

        Menus.Instance.confirmDialog.YesClickedEvent += SellConfirmed;
        Menus.Instance.confirmDialog.NoClickedEvent += SellCancelled;
    }

    void SellConfirmed()
    {
        Menus.Instance.confirmDialog.YesClickedEvent -= SellConfirmed;
        Menus.Instance.confirmDialog.NoClickedEvent -= SellCancelled;

        // Monster and Defense units go to separate profile sell calls. Any other type only logs a
        // warning, but the panel still hides.
        if (unit.unitType == UnitType.Monster)
        {
            PlayerProfile.Instance.SellMonster(unit);
        }
        else if(unit.unitType == UnitType.Defense)
        {
            PlayerProfile.Instance.SellDefense(unit);
        }
        else
        {
            Debug.LogWarning("Selling something that shouldn't be here");
        }

        Hide();
    }

    void SellCancelled()
    {
        Menus.Instance.confirmDialog.YesClickedEvent -= SellConfirmed;
        Menus.Instance.confirmDialog.NoClickedEvent -= SellCancelled;
    }

    /// <summary>
    /// Redraws when control comes back from another menu, such as the combine menu opened below, so
    /// any change it made to the unit shows.
    /// </summary>
    public override void ReturnShow(Menu menuReturnedFrom)
    {
        UpdateVis();
    }

    void CombineBtnClicked()
    {
        Menus.Instance.combineMenu.Open(unit);
    }

    void LeftClicked()
    {
        SoundManager.PlaySFX(AudioEffectType.UI_UNSELECT1);
        // Wraps backward. At index 0 in a list of 4, the index goes to -1 and then resets to 3.
        orderListIndex--;
        if (orderListIndex < 0)
        {
            orderListIndex = orderList.Count - 1;
        }
        SetUnit(orderList[orderListIndex], orderList);
    }

    void RightClicked()
    {
        SoundManager.PlaySFX(AudioEffectType.UI_UNSELECT1);
        // Wraps forward. At index 3 in a list of 4, the index goes to 4 and then resets to 0.
        orderListIndex++;
        if (orderListIndex >= orderList.Count)
        {
            orderListIndex = 0;
        }
        SetUnit(orderList[orderListIndex], orderList);
    }

    /// <summary>
    /// Only hides the arrows. A later SetUnit call with a list of two or more units shows them
    /// again.
    /// </summary>
    public void HideArrows()
    {
        arrows.SetActive(false);
    }
}
