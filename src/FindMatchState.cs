public enum FindMatchState
{
    Searching,
    MatchFound,
    MatchNotFound,
    Loading,
    Error,
    CancelSearch,
    CanceledSearch,
}
