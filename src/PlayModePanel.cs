/*
 * Shows one adventure before play: its name, description and stage count, the enemies that appear
 * in it, and one card per difficulty. Awake builds the three cards and a shared hero loot popup
 * once. ShowAdventure loads campaign and adventure data, then refills the text, enemies and cards,
 * and the arrows page to neighbouring adventures in the same campaign through the same path. The
 * hero unit the screen was opened from is kept in session data so paging preserves it, and
 * clicking a card opens the party menu for that adventure and difficulty.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;
using SmartLocalization;
using Secure;

public class PlayModePanel : Menu
{
    public TextMeshProUGUI nameTxt;
    public TextMeshProUGUI descTxt;
    public TextMeshProUGUI stagesTxt;
    public Button backBtn;
    public GameObject enemyHolder;
    public GameObject enemyPanePrefab;
    public GameObject modePaneParent;
    public GameObject modePanePrefab;

    ModePane2 normalModePane;
    ModePane2 hardModePane;
    ModePane2 extremeModePane;

    public GameObject heroLootPopupPrefab;


    //campaign experiment
    public GameObject arrows;
    public Button leftArrowBtn;
    public Button rightArrowBtn;

    /// <summary>
    /// Position of the current adventure in its campaign's list, moved by the arrows.
    /// </summary>
    int pageIndex;

    AdventureData advData;
    CampaignData campData;

    public TextMeshProUGUI lblEnemyTypes;

    // Use this for initialization
    void Awake()
    {
        lblEnemyTypes.text = Localization.Instance.GetText("PlayModeDlg.EnemyTypes");

        // Removes placeholder children. Destroy takes effect at the end of the frame, so they are
        // still children while the new cards are added.
        foreach (Transform t in modePaneParent.transform)
        {
            Destroy(t.gameObject);
        }

        // The creation order fixes the order of the cards under the parent: normal, hard, extreme.
        var go0 = Instantiate(modePanePrefab);
        var go1 = Instantiate(modePanePrefab);
        var go2 = Instantiate(modePanePrefab);

        go0.transform.SetParent(modePaneParent.transform, false);
        go1.transform.SetParent(modePaneParent.transform, false);
        go2.transform.SetParent(modePaneParent.transform, false);

        normalModePane = go0.GetComponent<ModePane2>();
        hardModePane = go1.GetComponent<ModePane2>();
        extremeModePane = go2.GetComponent<ModePane2>();

        normalModePane.selectModeBtn.onClick.AddListener(() => { ModeClicked(Difficulty.Normal); });
        hardModePane.selectModeBtn.onClick.AddListener(() => { ModeClicked(Difficulty.Hard); });
        extremeModePane.selectModeBtn.onClick.AddListener(() => { ModeClicked(Difficulty.Extreme); });

        // One popup serves all three cards, and it is parented to the panel and starts hidden.
        var heroLootPopupGo = Instantiate(heroLootPopupPrefab);
        heroLootPopupGo.transform.SetParent(transform, false);
        heroLootPopupGo.SetActive(false);

        HeroLootPopup heroLootPopup = heroLootPopupGo.GetComponent<HeroLootPopup>();

        normalModePane.Init(Difficulty.Normal, heroLootPopup);
        hardModePane.Init(Difficulty.Hard, heroLootPopup);
        extremeModePane.Init(Difficulty.Extreme, heroLootPopup);

        backBtn.onClick.AddListener(BackClicked);
        leftArrowBtn.onClick.AddListener(LeftClicked);
        rightArrowBtn.onClick.AddListener(RightClicked);
    }

    public void ShowAdventure(int advID, UnitCode cameFromHeroLoot = UnitCode.None)
    {
        Show();
        ProcessShowAdventure(advID, cameFromHeroLoot);
    }

    void ProcessShowAdventure(int advID, UnitCode cameFromHeroLoot = UnitCode.None)
    {
        // Fills campData and advData by reference, and every later step reads these fields.
        bool success = PlayerProfile.Instance.GetCampaignAndAdventure(advID, ref campData, ref advData);

        pageIndex = campData.campaignDef.adventures.IndexOf(advData.adventureDef);
        // An arrow shows only when a neighbour exists on that side. With three adventures at index
        // 0, only the right arrow appears.
        leftArrowBtn.gameObject.SetActive((pageIndex > 0));
        rightArrowBtn.gameObject.SetActive((pageIndex < campData.campaignDef.adventures.Count - 1));

        if (campData.IsEvent)
        {
            nameTxt.text = advData.AdventureName;

        }
        else
        {
            // Non-event names use the campaign ID and a 1-based stage number, so the second
            // adventure gets stage 2.
            nameTxt.text = Localization.Instance.GetFormatedText("CampaignMapDlg.AdventureName",
                new string[] { "CampaignId", "Stage", "AdventureName" }, new string[] { campData.campaignID.ToString(), (campData.campaignDef.adventures.IndexOf(advData.adventureDef) + 1).ToString(), advData.AdventureName });
        }

        descTxt.text = advData.Description;
        stagesTxt.text = Localization.Instance.GetFormatedText("PlayModeDlg.Stages", "StageCount", advData.adventureDef.GetStageCount().ToString());

        ShowEnemies();

        SetupModeButtons();

        SessionData.Instance.cameFromHeroLoot = cameFromHeroLoot;
    }

    void SetupModeButtons()
    {
        // Disabling all cards first keeps cards from a previously shown adventure from staying
        // unlocked. The unlocked ones are then enabled before SetAdventure reads the lock state to
        // pick the border.
        normalModePane.Disable();
        hardModePane.Disable();
        extremeModePane.Disable();

        if (advData.IsUnlocked(Difficulty.Normal))
            normalModePane.Enable();
        if (advData.IsUnlocked(Difficulty.Hard))
            hardModePane.Enable();
        if (advData.IsUnlocked(Difficulty.Extreme))
            extremeModePane.Enable();

        normalModePane.SetAdventure(advData);
        hardModePane.SetAdventure(advData);
        extremeModePane.SetAdventure(advData);
    }

    public void HighlightMode(Difficulty highlightMode, UnitCode unitCode = UnitCode.None, ComponentType compType = ComponentType.None)
    {
        // Only the chosen card is highlighted, and the others keep their state until the next
        // SetAdventure clears them.
        if (highlightMode == Difficulty.Normal)
            normalModePane.HighlightMode(true, unitCode, compType);
        else if (highlightMode == Difficulty.Hard)
            hardModePane.HighlightMode(true, unitCode, compType);
        else if (highlightMode == Difficulty.Extreme)
            extremeModePane.HighlightMode(true, unitCode, compType);
    }

    void ModeClicked(Difficulty diff)
    {
        Menus.Instance.partyMenu.Open(GameMode.Adventure, advData.adventureID, diff);
    }

    void LeftClicked()
    {
        SoundManager.PlaySFX(AudioEffectType.UI_CLICK2, 1f);
        // At the first adventure the click plays the sound and does nothing else.
        if (pageIndex > 0)
        {
            pageIndex--;
        }
        else
        {
            pageIndex = 0;
            return;
        }

        int newAdvID = campData.campaignDef.adventures[pageIndex].advId;

        // Either branch passes on the same session value, so the hero loot origin survives paging.
        if (SessionData.Instance.cameFromHeroLoot != UnitCode.None)
            ProcessShowAdventure(newAdvID, SessionData.Instance.cameFromHeroLoot);
        else
            ProcessShowAdventure(newAdvID);
    }

    void RightClicked()
    {
        SoundManager.PlaySFX(AudioEffectType.UI_CLICK2, 1f);
        if (pageIndex < campData.campaignDef.adventures.Count - 1)
        {
            pageIndex++;
        }
        else
        {
            pageIndex = campData.campaignDef.adventures.Count - 1;
            return;
        }

        int newAdvID = campData.campaignDef.adventures[pageIndex].advId;

        if (SessionData.Instance.cameFromHeroLoot != UnitCode.None)
            ProcessShowAdventure(newAdvID, SessionData.Instance.cameFromHeroLoot);
        else
            ProcessShowAdventure(newAdvID);
    }
    public override void BackClicked()
    {
        Hide();
    }

    void ShowEnemies()
    {
        foreach (Transform t in enemyHolder.transform)
        {
            Destroy(t.gameObject);
        }

        //get list of enemies that appear in this adventure
        Dictionary<UnitCode, int> unitCounts = new Dictionary<UnitCode, int>();
        // Counts appearances across normal stages only. If stage one has two of unit A and one of
        // B, and stage two has one A, then A shows 3 and B shows 1.
        foreach (var v in advData.adventureDef.normalStages)
        {
            foreach (var t in v.units)
            {
                if (!unitCounts.ContainsKey(t.unitCode))
                    unitCounts[t.unitCode] = 1;
                else
                    unitCounts[t.unitCode]++;
            }
        }
        // Creates one pane per distinct unit, in the dictionary's enumeration order.
        foreach (UnitCode u in unitCounts.Keys)
        {
            var unitAsset = DataAsset.Instance.def.GetUnit(u);

            var go = Instantiate(enemyPanePrefab);
            go.transform.SetParent(enemyHolder.transform, false);
            go.GetComponent<EnemyPane>().Init(unitAsset, unitCounts[u]);
            var mpd = go.GetComponent<MessagePopupDisplayer>();
            mpd.titleStr = unitAsset.UnitName;
            mpd.messageStr = unitAsset.Description;
        }
    }
}
