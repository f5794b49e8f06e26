using Renromex.Framework.Utils;

/// <summary>
/// The game's persistent main object (the page scripts address it as "TKMain"); TowerPVP takes the
/// cloud environment name from it.
/// </summary>
public class TKMain : NKDontDestroySingleton<TKMain>
{
}
