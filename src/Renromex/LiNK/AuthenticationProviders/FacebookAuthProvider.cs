/*
 * Gets a Facebook token through a promise chain. It initialises the SDK when needed, then logs in
 * asking for public profile and email read permissions and keeps the access token. Last, it
 * queries the Graph "/me" endpoint for the user's name. Each SDK result goes through one checker
 * that turns problems into exceptions, which reject the chain.
 */
using Facebook.Unity;
using RenroMex.Framework.PlatformDependentServices;
using RSG;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Renromex.LiNK.AuthenticationProviders
{
	public class FacebookAuthProvider : AuthenticationProvider<FacebookToken>
	{
		public RSG.IPromise<FacebookToken> AskForAuthToken ()
		{
			// The token is filled in over two steps and returned only after both succeed. A
			// rejection at any step skips the rest.
			FacebookToken newToken = new FacebookToken();
			return optionallyInit()
				.Then(() => getToken())
				.Then(token => { newToken.Token = token; })
				.Then(() => getDisplayName())
				.Then(displayName =>
				{
					newToken.DisplayName = displayName;
					return newToken;
				});
		}

		private RSG.IPromise optionallyInit ()
		{

			// When the SDK is already initialised the promise resolves at once, and FB.Init is not
			// called again.
			if (FB.IsInitialized)
			{
				return RSG.Promise.Resolved();
			}

			return new RSG.Promise((resolve, reject) =>
			{
				FB.Init(() => resolve());
			});
		}


		private RSG.IPromise<string> getToken()
		{
			return new RSG.Promise<string>((resolve, reject) =>
			{
				FB.LogInWithReadPermissions(new List<string>() { "public_profile", "email" }, result =>
				{
					// Any exception here, from the checks or from reading the dictionary, becomes
					// a rejection instead of escaping the SDK callback.
					try
					{
						checkForErrors(result, "facebook login");

						resolve(result.ResultDictionary["access_token"].ToString());
					}
					catch (Exception e)
					{
						reject(e);
					}
				});
			});
		}

		private RSG.IPromise<string> getDisplayName()
		{
			return new RSG.Promise<string>((resolve, reject) =>
			{
				FB.API("/me", HttpMethod.GET, result =>
				{
					try
					{
						checkForErrors(result, "facebook graph request");

						resolve(result.ResultDictionary["name"].ToString());
					}
					catch (Exception e)
					{
						reject(e);
					}
				});
			});
		}

		private void checkForErrors(Facebook.Unity.IResult result, string message)
		{
			// The checks run in order and the first failure throws, labelled by the caller, for
			// example "facebook login error: <text>".
			if (result == null)
			{
				throw new Exception($"{message} - no response");
			}
			if (!string.IsNullOrEmpty(result.Error))
			{
				throw new Exception($"{message} error: {result.Error}");
			}
			if (string.IsNullOrEmpty(result.RawResult))
			{
				throw new Exception($"{message} - empty response");
			}

			if (result.ResultDictionary == null)
			{
				throw new Exception($"{message} - empty response");
			}
			if (result.Cancelled)
			{
				throw new Exception($"{message} cancelled");
			}
		}
	}
}
