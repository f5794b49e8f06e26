/*
 * Leaderboard dialog for an active game event, covering either players or guilds. Open derives the
 * board ID from the active event and sends two independent LiNK requests. One fetches the rank of
 * the player or their guild for playerPane. The other fetches the top scoreDisplayLimit entries
 * and builds them into fresh rows under panelContainer. Guild boards start with placeholder names,
 * and a further batch request fills in names by guild ID.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using TMPro;

using Renromex.LiNK;
using Renromex.LiNK.Errors;
using Renromex.LiNK.DataModels;

public class TopAttackersDialog : Menu
{
    public Button backBtn;
    public Button weeklyPrizesBtn;
    public Transform panelContainer;
    public TopAttackersPane topAttackersPanePrefab;
    public TopAttackersPane playerPane;
    public GameObject playerLoadingObj;
    public GameObject loadingObj;
    public TextMeshProUGUI lblTitle;
    public TextMeshProUGUI noScoresTxt;
    public TextMeshProUGUI youNoScoreTxt;

    /// <summary>
    /// Number of top entries requested from the server.
    /// </summary>
    public int scoreDisplayLimit = 100;

    /// <summary>
    /// Set by Open and read by WeeklyPrizesClicked, so the prizes dialog shows the event last
    /// opened.
    /// </summary>
    private SKUEventType eventType;

    private void Awake()
    {
        backBtn.onClick.AddListener(BackClicked);
        weeklyPrizesBtn.onClick.AddListener(WeeklyPrizesClicked);

        this.noScoresTxt.text = Localization.Instance.GetText("TopAttackersDlg.NoEventScores", "There are no scores yet for this event");
    }

    public void Open(SKUEventType eventType)
    {
        Show();
        this.eventType = eventType;

        // Rows from a previous opening are destroyed before new ones are built.
        foreach (Transform child in panelContainer.transform)
        {
            Destroy(child.gameObject);
        }

        LiNKAccount account = GameController.Instance.profile.LiNKAccount;
        // An active event of this type is required, because evnt is read without a null check.
        GameEvent evnt = Secure.PlayerProfile.Instance.gameEventManager.GetActiveGameEvent(eventType);
        string eventID = evnt.eventID;

        // The guild ID is appended to the board ID, so each guild has its own boss portal player
        // board.
        if (eventType == SKUEventType.BossPortalPlayers)
        {
            eventID += "_" + Secure.PlayerProfile.Instance.guildData.guildID;
        }

        string myGuildName = Localization.Instance.GetText("TopAttackersDlg.YourGuild", "Your Guild");
        // Rank is looked up by account ID for player events and by guild ID for guild events.
        string requestID = account.ID;
        if(evnt.ForGuilds())
        {
            Guild myGuild = GuildController.guildSystem.GetGuildForID(Secure.PlayerProfile.Instance.guildData.guildID);
            if (myGuild != null)
                myGuildName = myGuild.name;

            lblTitle.text = Localization.Instance.GetText("TopAttackersDlg.TopGuilds", "Top Guilds");
            youNoScoreTxt.text = Localization.Instance.GetText("TopAttackersDlg.NoGuildScore", "Your guild has no score for this event");
            requestID = Secure.PlayerProfile.Instance.guildData.guildID;
        }
        else
        {
            lblTitle.text = Localization.Instance.GetText("Catacombs.TopPlayersDlg.Title", null);
            youNoScoreTxt.text = Localization.Instance.GetText("TopAttackersDlg.NoScore", "You have no score for this event");
        }

        // The player row and the no-score text stay hidden until the rank request answers.
        playerPane.gameObject.SetActive(false);
        youNoScoreTxt.gameObject.SetActive(false);
        playerLoadingObj.SetActive(true);
        // The two callbacks may arrive in either order. Each clears its own loading object, and
        // both can change youNoScoreTxt.
        account.Scores_GetRanks.Call(eventID, new string[] { requestID }, (err, response) =>
        {
            playerLoadingObj.SetActive(false);
            if (err != null)
            {
                Debug.LogError("TopAttackersDialog GetRank Error: " + err);
            }
            else
            {
                if (response.Length == 0)
                {
                    youNoScoreTxt.gameObject.SetActive(true);
                }
                else
                {
                    RankModel myRank = response[0];
                    // A rank of -1 or lower means no score on this board. Ranks are zero-based, so
                    // rank 0 is shown as 1.
                    bool notRanked = myRank.rank <= -1;
                    youNoScoreTxt.gameObject.SetActive(notRanked);
                    if (!notRanked)
                    {
                        playerPane.gameObject.SetActive(true);
                        if(evnt.ForGuilds())
                            playerPane.Init(myRank.rank + 1, myGuildName, -1, myRank.score, true, eventType);
                        else
                            playerPane.Init(myRank.rank + 1, account.DisplayName, (int)Secure.PlayerProfile.Instance.lordLevel, myRank.score, true, eventType);
                    }
                }
            }
        });

        loadingObj.SetActive(true);
        noScoresTxt.gameObject.SetActive(false);
        account.Scores_GetTopX.Call(eventID, scoreDisplayLimit, (err, response) =>
        {
            loadingObj.SetActive(false);
            if (err != null)
            {
                Debug.LogError("TopAttackersDialog GetScores Error: " + err);
            }
            else
            {
                // An empty board shows the no-scores text and hides the personal no-score text.
                this.noScoresTxt.gameObject.SetActive(response.Length == 0);
                if (response.Length == 0)
                {
                    youNoScoreTxt.gameObject.SetActive(false);
                }

                List<string> GuildNameFetchList = new List<string>();
                List<TopAttackersPane> GuildsFetched = new List<TopAttackersPane>();

                // Rows are numbered from 1 in the order the server returns them.
                int i = 1;
                foreach (ScoreModel score in response)
                {
                    TopAttackersPane pane = Instantiate(topAttackersPanePrefab);
                    pane.gameObject.SetActive(true);
                    pane.transform.SetParent(panelContainer, false);
					
                    if (!evnt.ForGuilds()) {
                        string lordName;
                        int lordLevel;
						
                        // Player entries carry lord level and name in their metadata. The local
                        // player's own entry uses the current account name and level instead.
                        GameEvent.ExtractMeta(score.metadata, out lordLevel, out lordName);
                        if (score.userID == account.ID) {
                            pane.Init(i, account.DisplayName, (int)Secure.PlayerProfile.Instance.lordLevel, score.score, true, eventType);
                        }
                        else {
                            pane.Init(i, lordName, lordLevel, score.score, false, eventType);
                        }
                    }
                    else {
                        if (score.userID == Secure.PlayerProfile.Instance.guildData.guildID) {
                            pane.Init(i, myGuildName, -1, score.score, true, eventType);
                        }
                        else {
                            // Other guilds get a placeholder name until the fetch below arrives.
                            // The pane's guildID is the key used to match the fetched names.
                            pane.Init(i, "?????", -1, score.score, false, eventType);
                        }
                        pane.guildID = score.userID;
                        GuildsFetched.Add(pane);
                        GuildNameFetchList.Add(score.userID);
                    }
                    i++;
                }
                // Every guild ID on the board, including the player's own, goes into one request.
                // Each returned name is applied to the row with the same ID, and on failure the
                // rows keep their current names.
                if (evnt.ForGuilds() && GuildNameFetchList.Count > 0) {
                    TKProfileService profileService = TKProfileService.getSingleton();
                    profileService.LiNK.Guild_GetInfo.Call(GuildNameFetchList.ToArray(), (error2, response2) => {
                        if (error2 != null) {
                            Debug.LogError("Guild Name Fetch Failed: " + error2);
                            return;
                        }
                        for (int ci = 0; ci < response2.Count; ci++) {
                            GuildModel gm = response2[ci];
                            TopAttackersPane guild = GuildsFetched.Find(r => r.guildID == gm.guildID);

                            if (guild != null)
                                guild.SetName(gm.name);
                        }
                    });
                }
            }
        });
    }

    public override void BackClicked()
    {
        Hide();
    }

    private void WeeklyPrizesClicked()
    {
        // Uses the event type stored by the last Open.
        Menus.Instance.weeklyPrizesDialog.Open(eventType);
    }
}
