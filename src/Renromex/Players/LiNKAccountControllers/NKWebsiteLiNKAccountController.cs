/*
 * Opens the account panel by asking the shared account controller to log in through the website
 * provider, discarding both success and failure of the returned promise. The constructor registers
 * this class's public provider field on that controller's provider set.
 */
using Renromex.Players;
using Renromex.Framework.Utils;
using Renromex.LiNK;
using Renromex.LiNK.AuthenticationProviders;
using RSG;

namespace Renromex.Players.LiNKAccountControllers
{ 
	public class NKWebsiteLiNKAccountController
	{
		public AuthenticationProvider<NKWebsiteToken> NKWebsiteAuthenticationProvider;

		readonly LiNKAccountController liNKAccountController;
	
		public NKWebsiteLiNKAccountController (LiNKAccountController liNKAccountController)
		{
			this.liNKAccountController = liNKAccountController;
			liNKAccountController.AuthenticationProviders.NKWebsite = this.NKWebsiteAuthenticationProvider;
		}

		public void OpenAccountPanel ()
		{
			liNKAccountController.LoginToAuthProvider(AuthProviderType.NKWebsite).Then( () => {	}, (reason) => {} );
		}
	}
}
