/*
 * Builds a Game Center token from the signed-in player's display name and id once
 * GameCenter.InitIfNeeded resolves. If that init rejects, the rejection reaches the caller and no
 * token is built.
 */
using RenroMex.Framework.PlatformDependentServices;
using RSG;

namespace Renromex.LiNK.AuthenticationProviders
{
	public class GameCenterAuthProvider : AuthenticationProvider<GameCenterToken>
	{
		public RSG.IPromise<GameCenterToken> AskForAuthToken ()
		{
			return GameCenter.InitIfNeeded(true)
				.Then(() =>
				{
					var playerToken = new GameCenterToken();
					playerToken.DisplayName = GameCenterManager.Player.DisplayName;
					playerToken.Id = GameCenterManager.Player.Id;
					return playerToken;
				});
		}
	}
}
