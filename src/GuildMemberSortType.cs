/// <summary>
/// Guild member sort keys; MaxValue counts the keys and is not a key itself.
/// </summary>
public enum GuildMemberSortType
{
    Default     = 0,
    Prestige    = 1,
    KeeperLevel = 2,
    Rank        = 3,
    Name        = 4,
    LastOnline  = 5,

    MaxValue    = 6
}
