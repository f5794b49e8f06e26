/*
 * Supplies a website login token copied from three public fields that callers must set first,
 * returning an already resolved promise without any network call.
 */
using RSG;

namespace Renromex.LiNK.AuthenticationProviders
{
	public class NKWebsiteAuthenticationProvider : AuthenticationProvider<NKWebsiteToken>
	{
		public string userID;
		public string token;
		public string displayName;

	
		public IPromise<NKWebsiteToken> AskForAuthToken ()
		{
			NKWebsiteToken nkWebsiteToken = new NKWebsiteToken();
			nkWebsiteToken.UserID = this.userID;
			nkWebsiteToken.Token = this.token;
			nkWebsiteToken.DisplayName = this.displayName;

			return Promise<NKWebsiteToken>.Resolved(nkWebsiteToken);
		}
	}
}
