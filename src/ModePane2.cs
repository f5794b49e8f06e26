/*
 * Drives one difficulty card on the play mode screen. Init fixes the card's difficulty and the
 * popup it shares with its sibling cards, and it must run before SetAdventure, which reads that
 * difficulty to fill the level text, lock message, chest preview, hero loot icon and the gold and
 * training rewards. Disable and Enable switch between the locked look and the active button. The
 * pointer handlers show the shared hero loot popup while the icon is held.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using TMPro;
using SmartLocalization;
using Secure;

public class ModePane2 : MonoBehaviour
{
    public List<Sprite> borderSprites = new List<Sprite>();
    public List<Sprite> chestSprites;
    public TextMeshProUGUI modeNameTxt;
    public Text advLevelTxt;
    public GameObject lockObj;
    public GameObject rewardObj;
    public Image modeBorder;
    public Button selectModeBtn;
    public TextMeshProUGUI rewardGoldTxt;
    public TextMeshProUGUI rewardTPTxt;

    public GameObject chestsObj;
    public Image chestImg;
    public GameObject rubyChest;

    public GameObject heroLootObj;

    public Image heroBorder;
    public Image heroLootImg;

    public GameObject lootModeHighlightObj;
    public Image lootImg;
    public TextMeshProUGUI lblRewards;

    HeroLootPopup heroLootPopup;

    /// <summary>
    /// None means this mode has no hero loot, and it also keeps the popup from opening.
    /// </summary>
    UnitCode heroLootHeroType = UnitCode.None;
    Difficulty diff;


    public void Init(Difficulty diff, HeroLootPopup heroLootPopup)
    {
        lblRewards.text = Localization.Instance.GetText("PlayModeDlg.Rewards");

        this.diff = diff;
        this.heroLootPopup = heroLootPopup;
    }

    public void SetAdventure(AdventureData advData)
    {
        // Clears any highlight left over from the adventure shown before.
        HighlightMode(false);

        int adventureLevel = advData.adventureDef.GetAdventureLevel(diff);
        modeNameTxt.text = DifficultyUtil.GetString(diff);
        advLevelTxt.text = Localization.Instance.GetFormatedText("PlayModeDlg.DifficultyLevel", "Level", adventureLevel.ToString());

        // The owning panel calls Disable or Enable before this, so a locked card keeps the first
        // border sprite that Disable set. activeInHierarchy also reads false when a parent is
        // inactive, and in that case the difficulty border is applied even to a locked card. The
        // index is the difficulty's integer value minus one, so a value of 1 picks the first
        // sprite.
        if (!lockObj.activeInHierarchy)
            modeBorder.sprite = borderSprites[((int)diff) - 1];

        lockObj.GetComponent<MessagePopupDisplayer>().titleStr = Localization.Instance.GetText("PlayModeDlg.PrerequisiteHeading");
        lockObj.GetComponent<MessagePopupDisplayer>().messageStr = advData.GetPreReqStr(diff);

        chestsObj.SetActive(false);
        rubyChest.SetActive(false);
        chestImg.enabled = false;

        //Get First mission loot set and display it to the user.
        CombatLoot adventureLoot = new CombatLoot(GameMode.Adventure, advData.adventureDef, diff, null);
        adventureLoot.CreateTreasureChest();
        if (adventureLoot.HasTreasureChest() && advData.IsUnlocked(diff))
        {
            //if it is ruby treasure chest
            if (adventureLoot.treasureChests[0].chestType == TreasureChestType.Ruby)
            {
                chestsObj.SetActive(true);
                rubyChest.SetActive(true);
                rubyChest.GetComponentInChildren<ChestPopupDisplayer>().chestName =
                    Localization.Instance.GetFormatedText("PlayModeDlg.Chest", "ChestType", adventureLoot.treasureChests[0].chestName);
                rubyChest.GetComponentInChildren<ChestPopupDisplayer>().lootSet = adventureLoot.treasureChests[0].lootSet;
            }
            else
            {
                chestsObj.SetActive(true);
                chestImg.enabled = true;
                // Chest sprites are indexed by the raw difficulty value, unlike border sprites, so
                // a value of 1 picks the second chest sprite.
                chestImg.sprite = chestSprites[((int)diff)]; // -1 + 1
                chestImg.gameObject.GetComponentInChildren<ChestPopupDisplayer>().chestName =
                    Localization.Instance.GetFormatedText("PlayModeDlg.Chest", "ChestType", adventureLoot.treasureChests[0].chestName);
                chestImg.gameObject.GetComponentInChildren<ChestPopupDisplayer>().lootSet = adventureLoot.treasureChests[0].lootSet;
            }
        }

        heroLootObj.SetActive(false);

        // The hero loot border uses the hero's rarity value as its index into the global border
        // list.
        heroLootHeroType = PlayerProfile.Instance.heroLoots.GetHeroLootForMode(advData.adventureID, diff);
        if (heroLootHeroType != UnitCode.None)
        {
            UnitAsset heroAsset = DataAsset.Instance.def.GetUnit(heroLootHeroType);
            heroLootObj.SetActive(true);
            heroLootImg.sprite = heroAsset.icon;
            heroBorder.sprite = DataAsset.Instance.def.globalAssets.rarityIconBorders[((int)heroAsset.rarity)];
        }

        rewardGoldTxt.text = adventureLoot.enemyRewards.enemyGold.ToString("N0");
        rewardTPTxt.text = adventureLoot.enemyRewards.enemyTrainningPoints.ToString("N0");
    }

    public void HighlightMode(bool value, UnitCode unitCode = UnitCode.None, ComponentType compType = ComponentType.None)
    {
        if (value)
        {
            lootModeHighlightObj.SetActive(true);

            // A unit icon takes precedence over a component sprite. With neither given, the
            // highlight keeps whatever image it showed before.
            if (unitCode != UnitCode.None)
                lootImg.sprite = DataAsset.Instance.def.GetUnit(unitCode).icon;
            else if (compType != ComponentType.None)
                lootImg.sprite = DataAsset.Instance.def.globalAssets.GetComponentSprite(compType);
        }
        else
        {
            lootModeHighlightObj.SetActive(false);
        }
    }

    public void Disable()
    {
        lockObj.SetActive(true);
        modeBorder.sprite = borderSprites[0];
        selectModeBtn.interactable = false;
        modeNameTxt.color = Color.gray;
    }
    public void Enable()
    {
        lockObj.SetActive(false);
        selectModeBtn.interactable = true;
        modeNameTxt.color = Color.white;
    }

    public void ShowHeroLootPopup()
    {
        if (heroLootHeroType == UnitCode.None)
            return;
        heroLootPopup.SetHeroType(heroLootHeroType);
        // The popup is shared by all cards, so each time it is moved onto this card's hero loot
        // icon.
        heroLootPopup.transform.position = heroLootObj.transform.position;
        heroLootPopup.Show();
    }

    public void HideHeroLootPopup()
    {
        heroLootPopup.Hide();
    }
    public void PointerExitHeroLoot()
    {
        HideHeroLootPopup();
    }

    /// <summary>
    /// Pressing shows the popup, and releasing or leaving the icon hides it.
    /// </summary>
    public void PointerDownHeroLoot()
    {
        ShowHeroLootPopup();
    }
    public void PointerUpHeroLoot()
    {
        HideHeroLootPopup();
    }
}
