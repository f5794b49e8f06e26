/*
 * Builds a Kongregate token from the logged-in user's name, id and game auth token after the API
 * finishes initialising.
 */
using RSG;

namespace Renromex.LiNK.AuthenticationProviders
{
	public class KongregateAuthProvider : AuthenticationProvider<KongToken>
	{
		public RSG.IPromise<KongToken> AskForAuthToken ()
		{
			return InitIfNeeded()
				.Then(() =>
				{
					//If the Kong user authentication is null, no one is logged in so stop
					if (KongregateAPIBehaviour.instance.IsGuest())
					{
						// A guest resolves the promise with null instead of rejecting it, so
						// callers must check for null.
						return null;
					}

					var playerToken = new KongToken();
					playerToken.DisplayName = KongregateAPIBehaviour.instance.username;
					playerToken.UserID = KongregateAPIBehaviour.instance.userId;
					playerToken.GameAuthToken = KongregateAPIBehaviour.instance.gameAuthToken;

					return playerToken;
				});
		}

		private RSG.IPromise InitIfNeeded ()
		{
			// The promise resolves only when InitAPI calls the resolve callback it is given.
			return new RSG.Promise((resolve, reject) =>
			{
				KongregateAPIBehaviour.Init();
				KongregateAPIBehaviour.instance.InitAPI(resolve);
			});
		}
	}
}
