/*
 * Shows another guild's details and lets a player with no guild join or apply to it. Open
 * subscribes to the guild's score event, fills the header and starts an asynchronous member load.
 * When the load finishes, the menu finds the leader, subscribes to the leader's info event, fills
 * the member panel and checks whether the player already appears among the members. Close removes
 * both subscriptions before hiding, so each Open should be paired with a Close. Joining first
 * checks the local cooldowns, then reloads the guild from the server and revalidates it before
 * calling JoinGuild.
 */
using UnityEngine;
using UnityEngine.UI;
using Renromex.LiNK;
using Renromex.LiNK.DataModels;
using Renromex.Framework.Utils;
using System;


public class OtherGuildMenu : Menu
{
    public Button backBtn;
    public Button joinBtn;
    public Button applyBtn;

    public TMPro.TextMeshProUGUI guildNameTxt;
    public TMPro.TextMeshProUGUI guildLeaderNameTxt;
    public TMPro.TextMeshProUGUI guildThisWeekTrophiesTxt;
    public TMPro.TextMeshProUGUI guildStatusTxt;
    public TMPro.TextMeshProUGUI guildMessageTxt;
    public GuildMemberPanel membersPanel;
    public GameObject fullMenuSpinner;
    public TMPro.TextMeshProUGUI lblGuildPrestige;
    public TMPro.TextMeshProUGUI lblGuildStatus;
    public TMPro.TextMeshProUGUI lblGuildMessage;
    public TMPro.TextMeshProUGUI lblGuildMembers;
    public TMPro.TextMeshProUGUI lblJoinBtn;
    public TMPro.TextMeshProUGUI lblApplyBtn;
    public TMPro.TextMeshProUGUI lblGuildLeader;

    /// <summary>
    /// These hold the objects whose events this menu subscribes to, so Close can unsubscribe from
    /// the same instances.
    /// </summary>
    Guild guild;
    GuildMember leader;

    /// <summary>
    /// Both buttons share one handler because ShowViewerContext shows at most one of them, chosen
    /// by the guild's status.
    /// </summary>
    void Awake()
    {
        Localization local = Localization.Instance;
        lblGuildPrestige.text = Localization.Instance.GetText("OtherGuildDlg.GuildPrestige");
        lblGuildStatus.text = Localization.Instance.GetText("OtherGuildDlg.GuildStatus");
        lblGuildMessage.text = Localization.Instance.GetText("OtherGuildDlg.GuildMessage");
        lblGuildMembers.text = Localization.Instance.GetText("OtherGuildDlg.GuildMembers");
        lblJoinBtn.text = Localization.Instance.GetText("OtherGuildDlg.JoinBtn");
        // The apply label reuses a key from the guilds dialog's sort options.
        lblApplyBtn.text = Localization.Instance.GetText("GuildsDlg.SortByApplyToJoin");
        lblGuildLeader.text = Localization.Instance.GetText("OtherGuildDlg.GuildLeader");

        backBtn.onClick.AddListener(BackClicked);
        joinBtn.onClick.AddListener(JoinApplyClicked);
        applyBtn.onClick.AddListener(JoinApplyClicked);

        fullMenuSpinner.SetActive(false);
    }

    public override void BackClicked()
    {
        Close();
    }

    public void Close()
    {
        if (guild != null)
        {
            guild.GuildScoreChangedEvent -= GuildScoreChanged;
        }

        if (leader != null)
        {
            leader.GuildMemberInfoChangedEvent -= GuildLeaderInfoChanged;
        }

        Hide();
    }

    public void Open(Guild guild)
    {
        this.guild = guild;

        // Only Close removes this subscription, so calling Open twice without Close leaves two
        // handlers attached.
        guild.GuildScoreChangedEvent += GuildScoreChanged;

        Show();

        guildNameTxt.text = guild.name;
        guildThisWeekTrophiesTxt.text = guild.prestige.ToString();

        // Placeholder until the members load, because the leader is looked up from the member
        // list.
        guildLeaderNameTxt.text = "???";

        ShowViewerContext();

        membersPanel.Init();

        // The callback logs any error but still calls GuildMembersLoaded, so the leader lookup and
        // panel update run on whatever members the guild holds.
        guild.LoadMembers(delegate(string error)
        {
            if (error != null)
            {
                Debug.LogWarning("Tried to load members on open of other guild menu but it failed: "+ error);
            }
            
            GuildMembersLoaded();
        }, false);
    }

    /// <summary>
    /// Recomputes the status, the tagline and the join/apply visibility from the current guild
    /// state. It runs on Open and again whenever a reload shows the guild has changed.
    /// </summary>
    void ShowViewerContext()
    {
        guildStatusTxt.text = guild.GetStatusStr();
        guildMessageTxt.text = guild.tagline;

        // Taglines are cut to 128 characters, so a 200-character tagline shows only its first 128.
        if (guild.tagline.Length > 128)
        {
            guildMessageTxt.text = guild.tagline.Substring(0, 128);
        }

        // Both buttons start hidden. Join shows only for Open guilds and Apply only for
        // OpenWithApproval, and only when the profile has no guildID and the guild is not full.
        joinBtn.gameObject.SetActive(false);
        applyBtn.gameObject.SetActive(false);

        if (Secure.PlayerProfile.Instance.guildData.guildID == null && 
            !guild.IsFull())
        {
            if (guild.status == GuildStatus.Open)
            {
                joinBtn.gameObject.SetActive(true);
            }
            else if (guild.status == GuildStatus.OpenWithApproval)
            {
                applyBtn.gameObject.SetActive(true);
            }
        }
    }

    void GuildMembersLoaded()
    {
        // The leader is found among the loaded members. A null result shows "None!" and subscribes
        // to nothing.
        leader = guild.GetGuildLeader();

        if (leader == null)
        {
            guildLeaderNameTxt.text = "None!";
        }
        else
        {
            guildLeaderNameTxt.text = leader.displayName;
            // Close removes this subscription.
            leader.GuildMemberInfoChangedEvent += GuildLeaderInfoChanged;
        }

        membersPanel.UpdateVis(guild);

        CheckIfYouWereInThisGuild();
    }

    void GuildLeaderInfoChanged()
    {
        guildLeaderNameTxt.text = leader.displayName;
    }

    public void SetWholeMenuProcessing(bool value)
    {
        // GetComponent returns null if no CanvasGroup is on this GameObject, so the menu needs
        // one.
        GetComponent<CanvasGroup>().interactable = !value; 
        fullMenuSpinner.SetActive(value);
    }

    void JoinApplyClicked()
    {
        // The global cooldown is checked first. For example, if cantJoinGuildUntil is two hours
        // ahead of server time, the two-hour span is formatted into the Countdown placeholder.
        if (Secure.PlayerProfile.Instance.guildData.cantJoinGuildUntil > TimeUtils.ServerTimeUTC)
        {
            //ahh you left recently
            TimeSpan remainingTime = Secure.PlayerProfile.Instance.guildData.cantJoinGuildUntil - TimeUtils.ServerTimeUTC;
            //humanize that time out
            string remainingTimeStr = TimeUtils.TimeRemainingToTKSentenceFormat(remainingTime);

            string message = Localization.Instance.GetFormatedText("OtherGuildDlg.CantJoinTimer", "Countdown", remainingTimeStr);
            Menus.Instance.confirmDialog.ShowOk(message);
        }
        else if (guild.guildID == Secure.PlayerProfile.Instance.guildData.kickedGuildID &&
            Secure.PlayerProfile.Instance.guildData.cantJoinKickedGuildUntil > TimeUtils.ServerTimeUTC)
        {
            // This cooldown blocks only the guild the player was kicked from.
            string message = Localization.Instance.GetText("OtherGuildDlg.CantRejoinGuild");
            Menus.Instance.confirmDialog.ShowOk(message);
        }
        else 
        {
            SetWholeMenuProcessing(true);

            // The status is captured before the reload so the code can detect a server-side status
            // change since the buttons were drawn.
            GuildStatus oldStatus = guild.status;

            guild.LoadInfo(delegate(bool error)
            {
                if (error)
                {
                    Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetText("OtherGuildDlg.ErrorLoadingGuild"));
                    // Each failure branch clears the processing state so the menu becomes usable
                    // again.
                    SetWholeMenuProcessing(false);
                }
                else if (guild.IsFull())
                {
                    Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetText("OtherGuildDlg.GuildFull"));

                    ShowViewerContext();
                    SetWholeMenuProcessing(false);
                }
                else if (guild.numMembersPending >= Guild.maxPendingMembers)
                {
                    Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetText("OtherGuildDlg.MaxApplications"));

                    ShowViewerContext();
                    SetWholeMenuProcessing(false);
                }
                else if(guild.status != oldStatus)
                {
                    Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetText("OtherGuildDlg.JoinStatusChanged"));

                    ShowViewerContext();
                    SetWholeMenuProcessing(false);
                }
                else
                {
                    guild.JoinGuild(delegate(bool joinError, bool guildFull)
                    {
                        if (joinError)
                        {
                            // guildFull separates a full-guild rejection from other join failures.
                            if (guildFull)
                            {
                                Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetText("OtherGuildDlg.GuildFull"));
                            }
                            else
                            {
                                Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetText("OtherGuildDlg.JoinError"));
                            }
                            SetWholeMenuProcessing(false);
                        }
                        else
                        {
                            // On success the processing state is not cleared here, and the view
                            // refresh comes from GuildController.
                            GuildController.Instance.RefreshPlayersView();
                        }
                    });
                }
            });
        }
    }

    void GuildScoreChanged()
    {
        guildThisWeekTrophiesTxt.text = guild.prestige.ToString();
    }

    /// <summary>
    /// A null guildID means the profile records no membership. The code scans the loaded members
    /// for the player's account ID to catch a join the profile has not recorded.
    /// </summary>
    void CheckIfYouWereInThisGuild()
    {
        //if you dont know you joined, check to see if you did just now
        if (Secure.PlayerProfile.Instance.guildData.guildID == null)
        {
            GuildMember youTheMember = guild.GetGuildMemberForID(TKProfileService.getSingleton().Player.LiNKAccount.ID);
            if (youTheMember != null)
            {
                // Membership is written first, because the chat update, the saves and the refresh
                // that follow all read the profile.
                Secure.PlayerProfile.Instance.guildData.guildID = guild.guildID;

                //update chat
                if (GuildChatController.Instance != null)
                {
                    GuildChatController.Instance.PlayerLinkIDOrGuildChanged();
                }

                //SAVE IN the important stuff~
                GuildMember.SavePlayerInfo();
                // The true argument's meaning is not shown. This call persists the profile after
                // the guildID was set.
                Secure.PlayerProfile.Instance.Save(true);

                //refresh the other menus to see if you have made it in yet and need to disable other invites
                GuildController.Instance.RefreshPlayersView();
            }
        }
    }
}
