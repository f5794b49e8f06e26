/// <summary>
/// Guild enums: event message kinds with Unknown at -1 and None at 0, the guild dialog kinds, and
/// which guild screen a menu opens.
/// </summary>
public enum GuildEventMessageType
{
    Unknown = -1,
    None = 0,
    JoinedGuild = 1,
    LeftGuild = 2,
    PromotedToOfficer = 3,
    DemotedFromOfficer = 4,
    KickedFromGuild = 5,
    SpentGuildMarks = 6,
    AcceptedIntoGuild = 7,
    ContributeBossPortalGold = 8
}

public enum GuildDialogType
{
    GuildPrestige = 0,
    GuildMarks = 1,
}

public enum GuildOpenForMenu
{
    Guilds = 0,
    HeroBattles = 1,
    GuildShop = 2,
    BossPortal = 3,
}
