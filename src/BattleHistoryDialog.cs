/*
 * Lists up to six recent battles of one kind with a wins tally, reusing a fixed set of row panes,
 * and can hold rewards to hand out when the dialog is left. Open fills it from the profile's
 * stored history for the chosen type and clears any pending rewards. OpenForAttacksOnYourTower
 * instead takes a supplied list plus rewards and counts the wins itself. Rows are created once, on
 * the first open, and refilled on each open. Each row calls back into ProcessLoot and reads type,
 * so rewards are claimed before a replay can start.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;

public class BattleHistoryDialog : Menu {

    public Button backBtn;
    public TextMeshProUGUI titleTxt;
    public GameObject content;
    public GameObject historyPanePrefab;

    public GameObject noHistoryObj;

    public Image winsIcon;
    public TextMeshProUGUI winsLabelTxt;
    public TextMeshProUGUI totalWinsTxt;

    public TextMeshProUGUI lblNoHistory;

    public Sprite[] winsSprites;

    /// <summary>
    /// Sets both how many rows are created and how many entries are ever shown.
    /// </summary>
    private static int maxHistory = 6;
    private bool init = false;

    [HideInInspector]
    public BattleHistoryType type;

    private LootSet rewards;

    private void Awake() {
        lblNoHistory.text = Localization.Instance.GetText("BattleHistoryDlg.NoHistory");
        backBtn.onClick.AddListener(BackClicked);

        // Clears any rows placed in the scene so that child indices match only the panes made by
        // Init.
        foreach(Transform child in content.transform) {
            Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// Returns true only when a reward dialog was opened. rewards is nulled and the profile saved
    /// right away so the same loot cannot be claimed twice.
    /// </summary>
    public bool ProcessLoot() {
        if(rewards != null && rewards.HasLoot()) {
            Menus.Instance.rewardItemsDialog.Open(rewards, Localization.Instance.GetText("BattleHistoryDlg.ClaimRewardsHeading"));
            rewards = null;
            Secure.PlayerProfile.Instance.Save(true);
            return true;
        }
        return false;
    }

    public override void BackClicked() {
        ProcessLoot();
        Hide();
    }

    public void Open(BattleHistoryType type) {
        Show();

        this.type = type;
        // A plain history view never carries rewards, which also drops any left over from an
        // earlier tower-attack view.
        rewards = null;

        if(init == false) {
            Init();
        }

        // The sprite is chosen by enum value, so winsSprites needs one entry per
        // BattleHistoryType.
        winsIcon.sprite = winsSprites[(int)type];

        switch(type) {
        case BattleHistoryType.HeroBattles:
            titleTxt.text = Localization.Instance.GetText("BattleHistoryDlg.HeroBattles.Title");
            winsLabelTxt.text = Localization.Instance.GetText("BattleHistoryDlg.HeroBattles.Wins");
            totalWinsTxt.text = Secure.PlayerProfile.Instance.heroBattleData.totalWins + "/" + Secure.PlayerProfile.Instance.heroBattleData.totalGames;
            DisplayHistory(Secure.PlayerProfile.Instance.heroBattleData.battleHistory);
            break;
        case BattleHistoryType.DefendTower:
            titleTxt.text = Localization.Instance.GetText("BattleHistoryDlg.DefendTower.Title");
            winsLabelTxt.text = Localization.Instance.GetText("BattleHistoryDlg.DefendTower.Wins");
            totalWinsTxt.text = Secure.PlayerProfile.Instance.tower.pvpData.defendWins + "/" + Secure.PlayerProfile.Instance.tower.pvpData.totalDefenceGames;
            DisplayHistory(Secure.PlayerProfile.Instance.tower.pvpData.defenceResultHistory);
            break;
        case BattleHistoryType.AttackTower:
            titleTxt.text = Localization.Instance.GetText("BattleHistoryDlg.AttackTower.Title");
            winsLabelTxt.text = Localization.Instance.GetText("BattleHistoryDlg.AttackTower.Wins");
            totalWinsTxt.text = Secure.PlayerProfile.Instance.tower.pvpData.attackWins + "/" + Secure.PlayerProfile.Instance.tower.pvpData.totalAttackGames;
            DisplayHistory(Secure.PlayerProfile.Instance.tower.pvpData.attackResultHistory);
            break;
        }
    }

    public void OpenForAttacksOnYourTower(List<BattleHistory> history, LootSet rewards) {
        Show();

        type = BattleHistoryType.DefendTower;
        if(init == false) {
            Init();
        }

        int wins = 0;
        // Counts wins from the supplied list rather than from profile totals; e.g. 3 entries with
        // 2 won gives 2/3.
        foreach(BattleHistory his in history) {
            wins += his.won ? 1 : 0;
        }
        
        winsIcon.sprite = winsSprites[1];
        titleTxt.text = Localization.Instance.GetText("BattleHistoryDlg.TowerAttacked");
        winsLabelTxt.text = Localization.Instance.GetText("BattleHistoryDlg.SuccessfullyDefended");
        totalWinsTxt.text = wins + "/" + history.Count;

        this.rewards = rewards;

        DisplayHistory(history);
    }

    private void Init() {
        init = true;
        // Runs once per dialog. DisplayHistory relies on content holding exactly maxHistory
        // children.
        for(int i = 0; i < maxHistory; i++) {
            GameObject obj = GameObject.Instantiate(historyPanePrefab);
            obj.transform.SetParent(content.transform, false);
        }
    }

    private void DisplayHistory(List<BattleHistory> battleHistory) {
        noHistoryObj.SetActive(battleHistory.Count == 0);

        for(int i = 0; i < maxHistory; i++) {
            // Entries are read from the end of the list. With 3 entries, rows 0 to 2 show indices
            // 2, 1 and 0, and rows 3 to 5 are hidden. With 10 entries, the rows show indices 9
            // down to 4.
            int index = battleHistory.Count - 1 - i;
            if(index >= 0) {
                GameObject obj = content.transform.GetChild(i).gameObject;
                obj.SetActive(true);
                BattleHistoryPane pane = obj.GetComponent<BattleHistoryPane>();
                pane.Init(this, battleHistory[index]);
            }
            else {
                content.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

}
