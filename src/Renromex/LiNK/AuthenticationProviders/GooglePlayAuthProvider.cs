/*
 * Builds a Google Play token from the current player's name and player id once
 * GooglePlay.InitIfNeeded resolves. If that init rejects, the rejection passes on to the caller
 * and no token is built.
 */
using RenroMex.Framework.PlatformDependentServices;
using RSG;

namespace Renromex.LiNK.AuthenticationProviders
{
	public class GooglePlayAuthProvider : AuthenticationProvider<GooglePlayToken>
	{
		public RSG.IPromise<GooglePlayToken> AskForAuthToken ()
		{
			return GooglePlay.InitIfNeeded(true)
				.Then(() =>
				{
					var playerToken = new GooglePlayToken();
					playerToken.DisplayName = GooglePlayManager.Instance.player.name;
					playerToken.PlayerID = GooglePlayManager.Instance.player.playerId;
					return playerToken;
				});
		}
	}
}
