// Stand-in for Stan's Assets' phone platform managers (GooglePlayManager of Android Native, GameCenterManager of
// iOS Native): there is no phone platform here, so no player is ever signed in.
public class GooglePlayerTemplate
{
    public string name, playerId;
}

public class GooglePlayManager : SA_Singleton<GooglePlayManager>
{
    public GooglePlayerTemplate player;
}

public class GK_Player
{
    public string DisplayName, Id;
}

public static class GameCenterManager
{
    public static GK_Player Player;
}
