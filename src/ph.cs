/// <summary>
/// Balance payload for the LiNK bank calls: the value sits under the wallet name, "Boss" (the
/// BossPortalData wallet), so it is sent as { "Boss": value }.
/// </summary>
public class ph<T>
{
    public T Boss;

    public ph(T value)
    {
        Boss = value;
    }
}
