/*
 * Shows a game event's reward brackets as a list of panes, highlights the bracket the player or
 * guild has reached, and counts down to the event's end. Open fetches the active event, builds one
 * pane per completed reward bracket, then asks the event to refresh its rank. RetrieveRankComplete
 * later marks the matching pane and moves the "you" marker onto it. The gameEvent field set by
 * Open is read by AddRecord and by UpdateTimer, which does nothing until Open has run.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// One reward bracket row. panelColors needs at least four entries: the first three for the top
/// rows and the fourth for all others.
/// </summary>
public class WeeklyPrizePane : MonoBehaviour {
    public TextMeshProUGUI percTxt;
    public BRewardItemsPanel rewards;
    public Image bgImg;
    public GameObject glowObj;
    public GameObject shinyObj;
    public List<Color> panelColors;
}

public class WeeklyPrizesDialog : Menu {
    public Button backBtn;
    public TextMeshProUGUI lblTitle;
    public TextMeshProUGUI endsInTxt;

    public GameObject content;
    public WeeklyPrizePane recordPrefab;

    public GameObject youObj;
    /// <summary>
    /// Local X offset of the "you" marker inside the pane it is moved into.
    /// </summary>
    public float youObjOffsetX = 266.5f;
    public TextMeshProUGUI youObjTxt;

    List<WeeklyPrizePane> weeklyPrizePanes = new List<WeeklyPrizePane>();

    string prefixStr;
    GameEvent gameEvent;

    void Awake() {
        backBtn.onClick.AddListener(BackClicked);
        lblTitle.text = Localization.Instance.GetText("Catacombs.WeeklyRewardsDlg.Title");
    }

    void OnEnable() {
        // First tick comes almost immediately, then one every second while enabled.
        InvokeRepeating("UpdateTimer", 0.03f, 1f);
    }

    void OnDisable() {
        CancelInvoke("UpdateTimer");
    }

    public void Open(SKUEventType eventType) {
        Show();
        gameEvent = Secure.PlayerProfile.Instance.gameEventManager.GetActiveGameEvent(eventType);
        // Assumes an active event exists for the type; the timer updates this text afterwards.
        endsInTxt.text = Localization.Instance.GetFormatedText("Catacombs.WeeklyRewardsDlg.EndsIn", "Time", TimeUtils.TimeRemainingToTKFormat(gameEvent.GetTimeRemainning()));

        if (gameEvent.ForGuilds()) {
            // The trailing newline puts the rank on its own line below this prefix.
            prefixStr = Localization.Instance.GetText("Catacombs.WeeklyRewardsDlg.GuildRank") + "\n";
        } else {
            prefixStr = Localization.Instance.GetText("Catacombs.WeeklyRewardsDlg.YourRank") + "\n";
        }

        ListRewards(gameEvent);

        youObj.SetActive(false);
        // The marker stays hidden until the rank result arrives and matches a pane.
        gameEvent.RefreshRank(RetrieveRankComplete);
    }

    void ListRewards(GameEvent gameEvent) {
        List<SKUEventRewardBracket> rewardBrackets = gameEvent.GetCompletedRewardBrackets();
        for (int i = 0; i < rewardBrackets.Count; ++i) {
            SKUEventRewardBracket rewardBracket = rewardBrackets[i];
            AddRecord(rewardBracket, i);
        }
    }

    void AddRecord(SKUEventRewardBracket rewardBracket, int index) {
        WeeklyPrizePane weeklyPrize = Instantiate(recordPrefab);
        // Passing false keeps the prefab's local layout rather than its world position.
        weeklyPrize.transform.SetParent(content.transform, false);

        if (gameEvent.DisplayRank()) {
            weeklyPrize.percTxt.text = Localization.Instance.GetFormatedText("BossPortalRewardsDlg.CurrentRank", "Rank", rewardBracket.name);
        } else {
            // The threshold is a fraction formatted as a percent, e.g. 0.1 shows as 10%.
            weeklyPrize.percTxt.text = Localization.Instance.GetFormatedText("Catacombs.WeeklyRewardsDlg.TopFormat", "Value", rewardBracket.threshold.ToString("0%"));
        }

        weeklyPrize.rewards.DisplayRewards(rewardBracket.GetLootSet());
        weeklyPrize.rewards.SkipAnimation();

        weeklyPrize.glowObj.SetActive(false);
        weeklyPrize.shinyObj.SetActive(false);
        // Indices 0 to 2 get their own colors and the shiny overlay; every later row uses the
        // fourth color.
        if (index < 3) {
            weeklyPrize.bgImg.color = weeklyPrize.panelColors[index];
            weeklyPrize.shinyObj.SetActive(true);
        } else {
            weeklyPrize.bgImg.color = weeklyPrize.panelColors[3];
        }

        weeklyPrizePanes.Add(weeklyPrize);
    }

    void RetrieveRankComplete(bool valid, GameEvent gameEvent) {
        if (!valid) {
            Debug.LogWarning("Warning: Could not retrieve rank for weekly prize dialog");
            return;
        }

        int completedIndex = gameEvent.GetCompletedRewardIndex();
        for (int i = 0; i < weeklyPrizePanes.Count; ++i) {

            // Pane indices follow the bracket order from ListRewards, so the completed index picks
            // the matching pane.
            if (i == completedIndex) {
                WeeklyPrizePane weeklyPrize = weeklyPrizePanes[i];
                weeklyPrize.glowObj.SetActive(true);
                youObj.SetActive(true);

                if (gameEvent.DisplayRank()) {
                    // rank is zero-based, so 0 displays as 1.
                    youObjTxt.text = prefixStr + Localization.Instance.GetFormatedText("BossPortalRewardsDlg.CurrentRank", "Rank", ((int)gameEvent.rank + 1).ToString());
                } else {
                    youObjTxt.text = prefixStr + gameEvent.GetPlacingPercentStr();
                }
                // Reparenting makes the marker move with that pane.
                youObj.transform.SetParent(weeklyPrize.transform);
                youObj.transform.localPosition = new Vector3(youObjOffsetX, 0, 0);
            }
        }
    }

    public override void BackClicked() {
        Hide();
    }

    void UpdateTimer() {
        if (gameEvent == null) {
            return;
        }
        // Zero or negative remaining time shows the ended text.
        if (gameEvent.GetTimeRemainning().Ticks <= 0) {
            endsInTxt.text = Localization.Instance.GetText("Catacombs.WeeklyRewardsDlg.Ended");
        } else {
            endsInTxt.text = Localization.Instance.GetFormatedText("Catacombs.WeeklyRewardsDlg.EndsIn", "Time", TimeUtils.TimeRemainingToTKFormat(gameEvent.GetTimeRemainning()));
        }
    }
}
