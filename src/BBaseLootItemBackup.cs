/*
 * Renders one loot reward into a UI tile built from fixed, named images and labels, and shows its
 * title and message while the tile is pressed. Display and Awake hand off to each other so that
 * DisplayItem runs only once both have happened. DisplayItem calls DisplayItemNew, which hides
 * every image, restores the quantity label layout, and fills up to four icon slots from the shared
 * loot theme. DisplayItemOrig instead renders per loot type, setting titles, messages, rarity
 * frames and bonus text from the reward subclasses. The pointer handlers and bonus animation match
 * the image-array tile, but here the labels and images are dereferenced without null checks.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class BBaseLootItemBackup : MonoBehaviour, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{
    private static int displayCallCountHack = 0;

    public TextMeshProUGUI itemQtyTxt;
    public TextMeshProUGUI bonusQtyTxt;

    public Image imgIconBG;
    public Image imgIconBorder;
    public Image imgIcon;
    public Image imgHero;
    /// <summary>
    /// Public copy of the reward, set at the start of each rendering.
    /// </summary>
    public ILoot newReward;

    public Image imgRecipe;
    public Image imgSoulStone;

    public Image imgSkillScrollBG;
    public Image imgAncientSkillScrollBG;
    public Image imgSkillScroll;

    public TextMeshProUGUI descriptionTxt;

    public Animator bonusTxtAnimator;

    public MessagePopupDisplayer externalMsgPopup;
    public GameObject msgPopup;
    public Text titleTxt;
    public Text msgTxt;

    /// <summary>
    /// Set during rendering when a bonus exists; read by AnimateBonusQty.
    /// </summary>
    private bool showBonusTxtAnimation = false;

    /// <summary>
    /// Guards the one-time capture of the quantity label's authored layout into the fields below.
    /// </summary>
    private bool qtyLayoutSaved = false;
    private TextAlignmentOptions qtyAlignment;
    private float qtyFontSize;
    private float qtyCharacterSpacing;
    private float qtyLineSpacing;
    private Vector2 qtyAnchoredPosition;
    private Vector2 qtySizeDelta;

    /// <summary>
    /// Vertical local offset of msgPopup above the tile.
    /// </summary>
    private float messagePopupDistance = 110f;

    public GameObject scaleMeObj;

    bool awakeCalled = false;
    bool displayCalled = false;

    private ILoot reward;
    private Sprite sprite;

    /// <summary>
    /// Sets its flag and draws only if Display has already stored a reward, so a reward passed
    /// before Awake is drawn here.
    /// </summary>
    public void Awake()
    {
        awakeCalled = true;

        if (displayCalled)
        {
            DisplayItem();
        }
    }

    /// <summary>
    /// Stores the reward and sprite; if Awake has already run, the tile is drawn immediately and
    /// redrawn on every later call.
    /// </summary>
    public void Display(ILoot reward, Sprite sprite)
    {
        this.reward = reward;
        this.sprite = sprite;
        displayCalled = true;

        if (awakeCalled)
        {
            DisplayItem();
        }
    }

    public void DisplayItem()
    {
        bool isSupportedType = true
            && (reward.GetLootType() == LootType.ArmorSet
            || reward.GetLootType() == LootType.BattleChest
            || reward.GetLootType() == LootType.BattleKey
            || reward.GetLootType() == LootType.Component
            || reward.GetLootType() == LootType.Defense
            || reward.GetLootType() == LootType.DungeonKeys
            || reward.GetLootType() == LootType.EventPoints
            || reward.GetLootType() == LootType.None
            || reward.GetLootType() == LootType.Food
            || reward.GetLootType() == LootType.Gold
            || reward.GetLootType() == LootType.GoldMultiplier
            || reward.GetLootType() == LootType.GuildMarks
            || reward.GetLootType() == LootType.Hero
            || reward.GetLootType() == LootType.GuildShopResourcesPack
            || reward.GetLootType() == LootType.HeroPortal
            || reward.GetLootType() == LootType.HeroRandomSkillScroll
            || reward.GetLootType() == LootType.KeeperXP
            || reward.GetLootType() == LootType.Monster
            || reward.GetLootType() == LootType.Platinum
            || reward.GetLootType() == LootType.Prestige
            || reward.GetLootType() == LootType.RandomSkillScroll
            || reward.GetLootType() == LootType.Recipe
            || reward.GetLootType() == LootType.SkillPoints
            || reward.GetLootType() == LootType.SkillPointsMultiplier
            || reward.GetLootType() == LootType.SoulStone
            || reward.GetLootType() == LootType.StarterHero
            || reward.GetLootType() == LootType.TowerTrophies
            || reward.GetLootType() == LootType.TrainingPoints
            || reward.GetLootType() == LootType.TrainingPointsMultiplier
            || reward.GetLootType() == LootType.Valor
            || reward.GetLootType() == LootType.WizardTowerTickets
            || reward.GetLootType() == LootType.HeroicMissionSoulStone
            || reward.GetLootType() == LootType.Weapon);

        DisplayItemNew();

        displayCallCountHack++;
    }

    private void DisplayItemNew()
    {
        newReward = reward;

        // Every image and the bonus and description labels start hidden, so only what this reward
        // uses is shown. In this path imgHero, imgRecipe, imgSoulStone, imgIconBG and
        // imgIconBorder stay hidden.
        imgIcon.gameObject.SetActive(false);
        imgIconBG.gameObject.SetActive(false);
        imgIconBorder.gameObject.SetActive(false);
        imgSkillScrollBG.gameObject.SetActive(false);
        imgAncientSkillScrollBG.gameObject.SetActive(false);
        imgHero.gameObject.SetActive(false);
        imgRecipe.gameObject.SetActive(false);
        imgSoulStone.gameObject.SetActive(false);
        imgSkillScroll.gameObject.SetActive(false);

        bonusQtyTxt.gameObject.SetActive(false);

        descriptionTxt.gameObject.SetActive(false);

        // Fixed slot order for the reward's layouts: imgSkillScrollBG, imgAncientSkillScrollBG,
        // imgSkillScroll, then imgIcon. A reward may therefore supply at most four layouts, and it
        // needs at least as many sprites as layouts.
        Image[] allIcons = new Image[] { imgSkillScrollBG, imgAncientSkillScrollBG, imgSkillScroll, imgIcon };

        imgIcon.gameObject.SetActive(false);

        LootType lootType = reward.GetLootType();

        // The first call records the label's authored layout; every call restores it, so a
        // description layout from an earlier reward is undone.
        if (!qtyLayoutSaved)
        {
            qtyAlignment = itemQtyTxt.alignment;
            qtyFontSize = itemQtyTxt.fontSize;
            qtyCharacterSpacing = itemQtyTxt.characterSpacing;
            qtyLineSpacing = itemQtyTxt.lineSpacing;
            qtyAnchoredPosition = itemQtyTxt.rectTransform.anchoredPosition;
            qtySizeDelta = itemQtyTxt.rectTransform.sizeDelta;
            qtyLayoutSaved = true;
        }

        itemQtyTxt.alignment = qtyAlignment;
        itemQtyTxt.fontSize = qtyFontSize;
        itemQtyTxt.characterSpacing = qtyCharacterSpacing;
        itemQtyTxt.lineSpacing = qtyLineSpacing;
        itemQtyTxt.rectTransform.anchoredPosition = qtyAnchoredPosition;
        itemQtyTxt.rectTransform.sizeDelta = qtySizeDelta;

        // The label is hidden when FormatQty returns null or empty text.
        itemQtyTxt.text = LootUtil.FormatQty(reward);
        itemQtyTxt.gameObject.SetActive(!string.IsNullOrEmpty(itemQtyTxt.text));

        showBonusTxtAnimation = false;

        // Here bonusQtyTxt must be assigned. For example, a bonus of 5 writes "+5" and arms
        // AnimateBonusQty.
        if (reward.GetBonusQuantity() > 0)
        {
            bonusQtyTxt.text = "+" + reward.GetBonusQuantity().ToString();
            showBonusTxtAnimation = true;
        }

        LootItemSpriteLayout[] layouts = reward.GetLayouts();
        Sprite[] iconSprites = reward.GetSprites();

        LootRewardTheme theme = DataAsset.Instance.def.globalAssets.lootRewardTheme;
        // Slot i takes sprite i and the theme's layout for layout i; slots past the layout count
        // stay hidden from the reset above.
        for (int i = 0; i < layouts.Length; i++)
        {
            LootRewardItemThemeSpriteLayout layout = theme.GetRewardItemLayout(layouts[i]);

            allIcons[i].sprite = iconSprites[i];

            allIcons[i].gameObject.SetActive(true);

            layout.Apply(allIcons[i]);
        }

        // titleTxt and msgTxt must be assigned, and each is shown only when its text is non-empty.
        titleTxt.text = reward.GetItemTitle();
        titleTxt.gameObject.SetActive(!string.IsNullOrEmpty(titleTxt.text));

        msgTxt.text = reward.GetItemMessage();
        msgTxt.gameObject.SetActive(!string.IsNullOrEmpty(msgTxt.text));

        // A non-empty description replaces the quantity text in the same label with a fixed
        // centred layout and forces the label visible.
        if (!string.IsNullOrEmpty(reward.GetItemDescription()))
        {
            itemQtyTxt.text = reward.GetItemDescription();

            itemQtyTxt.alignment = TextAlignmentOptions.Center;
            itemQtyTxt.fontSize = 30;
            itemQtyTxt.characterSpacing = -2;
            itemQtyTxt.lineSpacing = -20;
            itemQtyTxt.rectTransform.anchoredPosition = new Vector2(-10.7f, -25.1f);
            itemQtyTxt.rectTransform.sizeDelta = new Vector2(130, 63.8f);

            itemQtyTxt.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Per-type rendering. It starts with the main icon and the quantity label visible, an empty
    /// title, the reward's name as the message and the passed sprite on imgIcon; the switch below
    /// then overrides these for specific loot types.
    /// </summary>
    private void DisplayItemOrig()
    {
        newReward = reward;

        imgIcon.gameObject.SetActive(true);
        imgIconBG.gameObject.SetActive(false);
        imgIconBorder.gameObject.SetActive(false);
        imgSkillScrollBG.gameObject.SetActive(false);
        imgAncientSkillScrollBG.gameObject.SetActive(false);
        imgHero.gameObject.SetActive(false);
        imgRecipe.gameObject.SetActive(false);
        imgSoulStone.gameObject.SetActive(false);
        imgSkillScroll.gameObject.SetActive(false);
        itemQtyTxt.gameObject.SetActive(true);

        bonusQtyTxt.gameObject.SetActive(false);

        descriptionTxt.gameObject.SetActive(false);

        titleTxt.text = string.Empty;
        msgTxt.text = reward.GetName();
        imgIcon.sprite = sprite;

        // The quantity shows when the reward asks for it or when it exceeds one; quantity 1
        // without AlwaysDisplayQuantity hides the label.
        bool alwaysShowQuantity = reward.AlwaysDisplayQuantity() || reward.GetQuantity() > 1;

        int qty = 0;

        if (alwaysShowQuantity)
        {
            qty = reward.GetQuantity();

            // Values below 1000, including negative ones, are printed as they are.
            if (qty < 1000)
            {
                itemQtyTxt.text = reward.GetQuantity().ToString();
            }
            else if (qty >= 1000 && qty < 1000000)
            {
                // The comma just before the decimal point divides by 1000, so 12345 shows as
                // "12.3K" and 4000 as "4K".
                itemQtyTxt.text = reward.GetQuantity().ToString("#,#0,.#K", System.Globalization.CultureInfo.InvariantCulture);
            }
            else
            {
                // Two commas before the decimal point divide by a million, so 2500000 shows as
                // "2.5M" and 12000000 as "12M".
                itemQtyTxt.text = reward.GetQuantity().ToString("#,##0,,.#M", System.Globalization.CultureInfo.InvariantCulture);
            }
        }
        else
        {
            itemQtyTxt.gameObject.SetActive(false);
        }

        // Loot types without a case keep the defaults set above.
        switch (reward.GetLootType())
        {
            // The message names the component type through ComponentTypeParser.
            case LootType.Component:
                titleTxt.text = "Component";
                msgTxt.text = ComponentTypeParser.Format(((LootComponent)reward).componentType);
                break;

            // The shared recipeCode is cast to a weapon, armor set or unit code according to
            // recipeType, and that asset's name becomes the message; any other recipe type keeps
            // the reward's name as the message.
            case LootType.Recipe:
                imgRecipe.gameObject.SetActive(true);
                LootRecipe lootRecipe = ((LootRecipe)reward);

                if (lootRecipe.recipeType == LootRecipeType.WEAPON)
                {
                    titleTxt.text = "Weapon Crafting Recipe";
                    msgTxt.text = DataAsset.Instance.def.GetWeapon((WeaponCode)(((LootRecipe)reward)).recipeCode).WeaponName;
                }
                else if (lootRecipe.recipeType == LootRecipeType.ARMOR_SET)
                {
                    titleTxt.text = "Armor Crafting Recipe";
                    msgTxt.text = DataAsset.Instance.def.GetArmorSet((ArmorSetCode)(((LootRecipe)reward)).recipeCode).ArmorSetName;
                }
                else if (lootRecipe.recipeType == LootRecipeType.MACHINE)
                {
                    titleTxt.text = "Machine Crafting Recipe";
                    msgTxt.text = DataAsset.Instance.def.GetUnit((UnitCode)(((LootRecipe)reward)).recipeCode).UnitName;
                }
                break;

            // Soul stones swap the generic icon for imgHero showing the passed sprite, with the
            // soul stone overlay on top.
            case LootType.SoulStone:
                imgHero.gameObject.SetActive(true);
                imgHero.sprite = sprite;
                imgIcon.gameObject.SetActive(false);
                imgSoulStone.gameObject.SetActive(true);
                break;

            case LootType.HeroicMissionSoulStone:
                imgHero.gameObject.SetActive(true);
                imgHero.sprite = sprite;
                imgIcon.gameObject.SetActive(false);
                imgSoulStone.gameObject.SetActive(true);
                // The heroic mission variant also shows "Chance Of" on the description label.
                descriptionTxt.gameObject.SetActive(true);
                descriptionTxt.text = "Chance Of";
                break;

            // Rarity enum values index rarityIconBorders and rarityIconBGSprites directly, so both
            // arrays need an entry for every rarity value; machines, weapons, armor sets and
            // starter heroes repeat this pattern.
            case LootType.Monster:
                imgIconBorder.gameObject.SetActive(true);
                imgIconBG.gameObject.SetActive(true);
                UnitAsset monster = ((LootMonster)reward).GetMonster();
                imgIconBorder.sprite = DataAsset.Instance.def.globalAssets.rarityIconBorders[(int)monster.rarity];
                imgIconBG.sprite = DataAsset.Instance.def.globalAssets.rarityIconBGSprites[(int)monster.rarity];
                titleTxt.text = "Monster";
                // For example, monster level 3 gives "Lv3 " followed by the unit name.
                msgTxt.text = "Lv" + ((LootMonster)reward).monsterLevel.ToString() + " " + monster.UnitName;
                break;

            case LootType.Defense:
                imgIconBorder.gameObject.SetActive(true);
                imgIconBG.gameObject.SetActive(true);
                UnitAsset defense = ((LootDefense)reward).GetDefense();
                imgIconBorder.sprite = DataAsset.Instance.def.globalAssets.rarityIconBorders[(int)defense.rarity];
                imgIconBG.sprite = DataAsset.Instance.def.globalAssets.rarityIconBGSprites[(int)defense.rarity];
                titleTxt.text = "Machine";
                msgTxt.text = "Lv" + ((LootDefense)reward).defenseLevel.ToString() + " " + defense.UnitName;
                break;

            case LootType.Weapon:
                titleTxt.text = reward.GetName();
                imgIconBorder.gameObject.SetActive(true);
                imgIconBG.gameObject.SetActive(true);
                WeaponAsset weapon = ((LootWeapon)reward).GetWeapon();
                imgIconBorder.sprite = DataAsset.Instance.def.globalAssets.rarityIconBorders[(int)weapon.rarity];
                imgIconBG.sprite = DataAsset.Instance.def.globalAssets.rarityIconBGSprites[(int)weapon.rarity];
                msgTxt.text = "Lv" + ((LootWeapon)reward).GetLevel().ToString() + " " + ((LootWeapon)reward).GetName();
                break;

            case LootType.ArmorSet:
                titleTxt.text = reward.GetName();
                imgIconBorder.gameObject.SetActive(true);
                imgIconBG.gameObject.SetActive(true);
                ArmorSetAsset armorSet = ((LootArmorSet)reward).GetArmorSet();
                imgIconBorder.sprite = DataAsset.Instance.def.globalAssets.rarityIconBorders[(int)armorSet.rarity];
                imgIconBG.sprite = DataAsset.Instance.def.globalAssets.rarityIconBGSprites[(int)armorSet.rarity];
                msgTxt.text = "Lv" + ((LootArmorSet)reward).GetLevel().ToString() + " " + ((LootArmorSet)reward).GetName();
                break;

            // Skill scrolls draw the scroll sprite over the owning hero's small icon, with a
            // half-scale rarity circle behind it; here the hero is looked up from the skill code.
            // Ancient scrolls get the ancient sprite and background, and every other scroll type
            // gets the normal ones.
            case LootType.FixedSkillScroll:
                {
                    imgSkillScroll.gameObject.SetActive(true);
                    imgIcon.gameObject.SetActive(false);
                    imgHero.gameObject.SetActive(true);
                    UnitAsset skillScrollHero = DataAsset.Instance.def.GetUnitWithSkill((reward as LootFixedSkillScroll).skillCode);
                    imgIconBG.gameObject.SetActive(true);
                    imgIconBG.transform.localScale = new Vector3(0.5f, 0.5f);

                    if (((LootFixedSkillScroll)reward).skillScrollType == SkillScrollType.Ancient)
                    {
                        imgSkillScroll.sprite = DataAsset.Instance.def.globalAssets.lootRewardTheme.skillScrollAncientSprite;
                        imgAncientSkillScrollBG.gameObject.SetActive(true);
                        titleTxt.text = skillScrollHero.UnitName + "\nAncient Skill Scroll";
                    }
                    else
                    {
                        imgSkillScroll.sprite = DataAsset.Instance.def.globalAssets.lootRewardTheme.skillScrollNormalSprite;
                        imgSkillScrollBG.gameObject.SetActive(true);
                        titleTxt.text = skillScrollHero.UnitName + "\nSkill Scroll";
                    }

                    imgHero.sprite = skillScrollHero.smallIcon;
                    imgIconBG.sprite = DataAsset.Instance.def.globalAssets.heroRaritySmallCircleSprites[(int)skillScrollHero.rarity];
                    msgTxt.text = ((LootFixedSkillScroll)reward).GetSkill().SkillName;
                    break;
                }
            // Uses the same layout as a fixed scroll, but the hero comes from heroCode.
            case LootType.HeroRandomSkillScroll:
                {
                    imgSkillScroll.gameObject.SetActive(true);
                    imgIcon.gameObject.SetActive(false);
                    imgHero.gameObject.SetActive(true);
                    UnitAsset skillScrollHero = DataAsset.Instance.def.GetUnit(((LootHeroRandomSkillScroll)reward).heroCode);
                    imgIconBG.gameObject.SetActive(true);
                    imgIconBG.transform.localScale = new Vector3(0.5f, 0.5f);

                    if (((LootHeroRandomSkillScroll)reward).skillScrollType == SkillScrollType.Ancient)
                    {
                        imgSkillScroll.sprite = DataAsset.Instance.def.globalAssets.lootRewardTheme.skillScrollAncientSprite;
                        imgAncientSkillScrollBG.gameObject.SetActive(true);
                        titleTxt.text = skillScrollHero.UnitName + "\nAncient Skill Scroll";
                    }
                    else
                    {
                        imgSkillScroll.sprite = DataAsset.Instance.def.globalAssets.lootRewardTheme.skillScrollNormalSprite;
                        imgSkillScrollBG.gameObject.SetActive(true);
                        titleTxt.text = skillScrollHero.UnitName + "\nSkill Scroll";
                    }

                    imgHero.sprite = skillScrollHero.smallIcon;
                    imgIconBG.sprite = DataAsset.Instance.def.globalAssets.heroRaritySmallCircleSprites[(int)skillScrollHero.rarity];
                    // The message names the scroll kind and adds "s" when the quantity exceeds
                    // one; for example, quantity 3 gives the hero name followed by " Normal Skill
                    // Scrolls".
                    if (((LootHeroRandomSkillScroll)reward).skillScrollType == SkillScrollType.Standard)
                    {
                        msgTxt.text = skillScrollHero.UnitName + " Normal Skill Scroll" + (reward.GetQuantity() > 1 ? "s" : string.Empty);
                    }
                    else
                    {
                        msgTxt.text = skillScrollHero.UnitName + " Ancient Skill Scroll" + (reward.GetQuantity() > 1 ? "s" : string.Empty);
                    }
                    break;
                }
            // Random scrolls keep the generic icon and change only the message.
            case LootType.RandomSkillScroll:
                if (((LootRandomSkillScroll)reward).skillScrollType == SkillScrollType.Standard)
                {
                    msgTxt.text = "Random Normal Skill Scroll";
                }
                else
                {
                    msgTxt.text = "Random Ancient Skill Scroll";
                }
                break;

            // Gold, training points and artisan points read their bonus from type-specific fields
            // instead of GetBonusQuantity; a bonus of 0 leaves the flag as it was.
            case LootType.Gold:
                LootGold lootGold = reward as LootGold;
                if (lootGold.bonusGold > 0)
                {
                    bonusQtyTxt.text = "+" + lootGold.bonusGold.ToString();

                    showBonusTxtAnimation = true;
                }
                break;

            case LootType.TrainingPoints:
                LootTrainingPoints lootTrainingPoints = reward as LootTrainingPoints;
                if (lootTrainingPoints.bonusTP > 0)
                {
                    bonusQtyTxt.text = "+" + lootTrainingPoints.bonusTP.ToString();

                    showBonusTxtAnimation = true;
                }
                break;

            case LootType.ArtisanTrainingPoints:
                LootArtisanTrainingPoints lootArtisanTrainingPoints = reward as LootArtisanTrainingPoints;
                if (lootArtisanTrainingPoints.bonusAP > 0)
                {
                    bonusQtyTxt.text = "+" + lootArtisanTrainingPoints.bonusAP.ToString();

                    showBonusTxtAnimation = true;
                }
                break;

            // The message is the rarity name followed by " Battle Chest", and the title is the
            // reward's name.
            case LootType.BattleChest:
                titleTxt.text = reward.GetName();
                LootBattleChest lootBC = (LootBattleChest)(reward);
                msgTxt.text = BattleChestRarityParser.ToString(lootBC.rarity) + " Battle Chest";
                break;

            case LootType.HeroPortal:
                msgTxt.text = ((LootHeroPortal)reward).GetName();
                break;

            case LootType.Hero:
                msgTxt.text = ((LootHero)reward).GetName();
                break;

            // Starter heroes get the rarity frame and background for the hero's rarity, with
            // "Hero" as the title.
            case LootType.StarterHero:
                imgIconBorder.gameObject.SetActive(true);
                imgIconBG.gameObject.SetActive(true);
                UnitAsset starterHero = ((LootStarterHero)reward).GetHero();
                imgIconBorder.sprite = DataAsset.Instance.def.globalAssets.rarityIconBorders[(int)starterHero.rarity];
                imgIconBG.sprite = DataAsset.Instance.def.globalAssets.rarityIconBGSprites[(int)starterHero.rarity];
                titleTxt.text = "Hero";
                msgTxt.text = starterHero.UnitName;
                break;
        }
    }

    #region POINTER EVENTS

    /// <summary>
    /// Pointer down shows the popup, while pointer up and pointer exit both hide it, so it stays
    /// only while a press continues over the tile.
    /// </summary>
    public void OnPointerExit(PointerEventData data)
    {
        HideMsg();
    }

    public void OnPointerDown(PointerEventData data)
    {
        ShowMsg();
    }

    public void OnPointerUp(PointerEventData data)
    {
        HideMsg();
    }

    private void ShowMsg()
    {
        Scene scene = SceneManager.GetActiveScene();

        // The local popup is used when no external displayer is set or when the active scene is
        // NewBattle; every other case goes to the external displayer.
        if (externalMsgPopup == null || scene.name == "NewBattle")
        {
            float x = GetComponent<RectTransform>().localPosition.x;
            float halfW = msgPopup.GetComponent<RectTransform>().rect.width / 2;
            // Screen.width / 2 is integer division. Near the right edge, for example, Screen.width
            // 720 (halfS 360), halfW 150 and x 250 give 400 >= 360, which shifts the popup by -75.
            float halfS = Screen.width / 2;

            float xOffet = 0f;

            if (x - halfW <= -halfS)
            {
                xOffet = 75f;
            }
            else if (x + halfW >= halfS)
            {
                xOffet = -75f;
            }

            msgPopup.transform.localPosition = new Vector3(xOffet, messagePopupDistance, 0);
            msgPopup.SetActive(true);
        }
        else if (externalMsgPopup != null && scene.name != "NewBattle")
        {
            // The external popup always takes the current label texts, so titleTxt and msgTxt must
            // be assigned.
            externalMsgPopup.titleStr = titleTxt.text;
            externalMsgPopup.messageStr = msgTxt.text;

            externalMsgPopup.ShowMsg();
        }

        // The title label is hidden when its text is empty and shown otherwise.
        if (titleTxt.text == string.Empty)
        {
            titleTxt.gameObject.SetActive(false);
        }
        else
        {
            titleTxt.gameObject.SetActive(true);
        }
    }

    private void HideMsg()
    {
        Scene scene = SceneManager.GetActiveScene();

        // Uses the same scene and popup test as ShowMsg, so the popup that gets hidden matches the
        // one that was shown.
        if (externalMsgPopup == null || scene.name == "NewBattle")
        {
            msgPopup.SetActive(false);
        }
        else if (externalMsgPopup != null && scene.name != "NewBattle")
        {
            externalMsgPopup.HideMsg();
        }
    }

    #endregion

    /// <summary>
    /// Shows the bonus label and fires "TextUp" only if the last rendering armed a bonus;
    /// bonusTxtAnimator must be assigned then.
    /// </summary>
    public void AnimateBonusQty()
    {
        if (showBonusTxtAnimation)
        {
            bonusQtyTxt.gameObject.SetActive(true);

            bonusTxtAnimator.SetTrigger("TextUp");
        }
    }
}
