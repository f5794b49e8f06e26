/*
 * Holds a player's guild membership state and the timers that block rejoining after leaving or
 * being kicked. Validate must be called with the owning profile before LeaveGuild, KickedFromGuild
 * or SetGuildID, because SetGuildID writes through that profile. Each change of guild id runs
 * through SetGuildID. That method resets the join-related boss portal rewards, clears guild shop
 * purchases through heroBattleData, zeroes the active Prestige score, refreshes chat and saves. A
 * pending join does not count as membership until GuildJoinRequestAccepted clears the flag.
 */
using System;
using Newtonsoft.Json;
using Secure;

[Serializable]
public class GuildData
{
    public string guildID;
    public bool guildJoinPending = false;
    public bool acceptedGuildTermsAndConditions = false;
    public bool is13OrOlder = false;
    public DateTime joinedGuildDate;
    /// <summary>
    /// Cooldown in hours, shared by the leave cooldown and the kicked-guild cooldown.
    /// </summary>
    public const int hoursTillCanJoinGuildAgain = 24;
    public DateTime cantJoinGuildUntil;
    public int guildLeaveCount = 0;
    public DateTime cantJoinKickedGuildUntil;
    public string kickedGuildID;

    /// <summary>
    /// Back-reference set at runtime by Validate. Both serializers skip it, so it is not saved with
    /// the guild data.
    /// </summary>
    [NonSerialized]
    [JsonIgnore]
    private PlayerProfile profile;

    public GuildData() { }

    public void Validate(PlayerProfile profile)
    {
        this.profile = profile;
    }

    public void LeaveGuild()
    {
        guildLeaveCount++;

        // The first leave is free: the count goes from 0 to 1 and no cooldown is set. From the
        // second leave on (count 2, 3, ...), joining is blocked for 24 hours of server time.
        if (guildLeaveCount > 1)
        {
            cantJoinGuildUntil = TimeUtils.ServerTimeUTC + TimeSpan.FromHours(hoursTillCanJoinGuildAgain);
        }

        SetGuildID(null);
    }

    public void KickedFromGuild(string kickedGuildID)
    {
        this.kickedGuildID = kickedGuildID;
        // This timer is stored next to kickedGuildID and kept apart from cantJoinGuildUntil. A
        // kick does not raise guildLeaveCount.
        cantJoinKickedGuildUntil = TimeUtils.ServerTimeUTC + TimeSpan.FromHours(hoursTillCanJoinGuildAgain);

        SetGuildID(null);
    }

    public void SetGuildID(string guildID, bool joinPending = false)
    {
        // Setting the same id again, including null to null, does nothing, so none of the resets
        // or saves below repeat.
        if (this.guildID != guildID)
        {
            this.guildID = guildID;
            this.guildJoinPending = joinPending;
            joinedGuildDate = TimeUtils.ServerTimeUTC;

            profile.bossPortal.appliedJoinGuildRewards = false;

            profile.heroBattleData.ChangeGuild(guildID);

            // Reads the flag just assigned from joinPending. A pending join credits the quest
            // later, in GuildJoinRequestAccepted.
            if (guildID != null && !guildJoinPending)
            {
                profile.quests.JoinedAGuild();
            }

            if (GuildChatController.Instance != null)
                GuildChatController.Instance.PlayerLinkIDOrGuildChanged();

            GameEvent gameEvent = PlayerProfile.Instance.gameEventManager.GetActiveGameEvent(SKUEventType.Prestige);
            if (gameEvent != null)
                gameEvent.score = 0;

            GuildMember.SavePlayerInfo();

            profile.Save(true);
        }
    }

    public void GuildJoinRequestAccepted()
    {
        guildJoinPending = false;

        profile.quests.JoinedAGuild();

        if (GuildChatController.Instance != null)
            GuildChatController.Instance.PlayerLinkIDOrGuildChanged();

        GuildMember.SavePlayerInfo();

        profile.Save(true);
    }

    public bool IsInGuild()
    {
        // A non-null id with a pending join is a request, not membership.
        return guildID != null && guildJoinPending == false;
    }

    public bool IsPlayerAllowedToChat()
    {
        return (IsInGuild() && is13OrOlder);
    }
}
