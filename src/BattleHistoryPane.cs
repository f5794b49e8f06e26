/*
 * Fills one history row from a BattleHistory record: the opponent, their level, the currency
 * gains, the win or loss color and whether a replay exists. On a replay click, the owning dialog
 * passed to Init is used first to claim any pending rewards and then to supply the battle type.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BattleHistoryPane : MonoBehaviour {

    private BattleHistoryDialog battleHistoryDialog;

    public Image icon;
    public TextMeshProUGUI playerNameTxt;
    public TextMeshProUGUI playerLvlTxt;
    public TextMeshProUGUI currencyTxt;
    public Image currencyIcon;
    public TextMeshProUGUI currency2Txt;
    public Image currency2Icon;

    public Button replayBtn;

    public Sprite[] iconSprites;
    public Sprite[] currencySprites;

    public Image bgImg;
    public Color bgColorLoss;
    public Color bgColorWin;

    private BattleHistory history;

    void Awake() {
        replayBtn.onClick.AddListener(ReplayClicked);
    }

    public void Init(BattleHistoryDialog battleHistoryDialog, BattleHistory history) {
        this.battleHistoryDialog = battleHistoryDialog;
        this.history = history;

        // iconSprites holds a win/loss pair for each battle type, with the win first; a lost
        // battle of type 1 gives index 1*2+1 = 3.
        icon.sprite = iconSprites[(int)history.type * 2 + (history.won ? 0 : 1)];
        playerNameTxt.text = history.otherPlayerName;
        playerLvlTxt.text = Localization.Instance.GetFormatedText("BattleHistoryDlg.RecordLevel", "Level", history.otherPlayerKeeperLevel.ToString());

        // Both currency lines depend on the first amount alone. The second is shown, even as +0,
        // whenever the first is positive.
        if(history.currencyGained > 0) {
            currencyTxt.text = "+" + history.currencyGained;
            currencyIcon.sprite = currencySprites[(int)history.type];
            currencyTxt.gameObject.SetActive(true);
            currencyIcon.gameObject.SetActive(true);
            currency2Txt.text = "+" + history.currency2Gained;
            currency2Txt.gameObject.SetActive(true);
            currency2Icon.gameObject.SetActive(true);
        }
        else {
            currencyTxt.gameObject.SetActive(false);
            currencyIcon.gameObject.SetActive(false);
            currency2Txt.gameObject.SetActive(false);
            currency2Icon.gameObject.SetActive(false);
        }

        replayBtn.gameObject.SetActive(history.HasReplay());

        if(history.won) {
            bgImg.color = bgColorWin;
        }
        else {
            bgImg.color = bgColorLoss;
        }
    }

    private void ReplayClicked() {
        // A first click while rewards are pending only opens the reward dialog. The replay starts
        // on a later click, once the rewards are cleared.
        if(battleHistoryDialog.ProcessLoot() == false) {
            SessionData.Instance.StartReplay(history.replay, battleHistoryDialog.type, history.won);
        }
    }

}
