/*
 * Hosts the account web page in a plugin webview and bridges it to the shared account controller.
 * The webview is created on first open, wired to controller actions through its events, and reused
 * afterwards. On each page load, app parameters and any current account session are injected as
 * JavaScript calls. Logins started from the page show a loading state, then close the view on
 * success or show an error on failure.
 */
using System;
using Renromex.LiNK;
using Renromex.LiNK.AuthenticationProviders;

namespace Renromex.Players.LiNKAccountControllers
{
	public class MobileWebviewLiNKAccountController
	{
		readonly LiNKAccountController liNKAccountController;
		private WebviewFromPlugin webview;

		public MobileWebviewLiNKAccountController (LiNKAccountController liNKAccountController)
		{
			// Fails at construction, since every property and handler below forwards to this
			// controller.
			if (liNKAccountController == null){
				throw new ArgumentNullException("MobileWebviewLiNKAccountController:: liNKAccountController can not be null");
			}
			this.liNKAccountController = liNKAccountController;
		}

		/// <summary>
		/// These properties read and write the controller's provider set directly; nothing is
		/// stored here.
		/// </summary>
		public AuthenticationProvider<FacebookToken> Facebook{
			get{
				return liNKAccountController.AuthenticationProviders.Facebook;
			}
			set{
				liNKAccountController.AuthenticationProviders.Facebook = value;
			}
		}

		public AuthenticationProvider<GooglePlayToken> GooglePlay{
			get{
				return liNKAccountController.AuthenticationProviders.GooglePlay;
			}
			set{
				liNKAccountController.AuthenticationProviders.GooglePlay = value;
			}
		}

		public AuthenticationProvider<GameCenterToken> GameCenter{
			get{
				return liNKAccountController.AuthenticationProviders.GameCenter;
			}
			set{
				liNKAccountController.AuthenticationProviders.GameCenter = value;
			}
		}

        public AuthenticationProvider<GameCircleToken> GameCircle{
            get{
                return liNKAccountController.AuthenticationProviders.GameCircle;
            }
            set{
                liNKAccountController.AuthenticationProviders.GameCircle = value;
            }
        }

		public void OpenAccountPanel ()
		{
			// Events are subscribed only when the webview is created, so reopening does not attach
			// duplicate handlers.
			if (webview == null){
				webview = WebviewFromPlugin.Create(liNKAccountController.LiNK.Environment.ApiUrl());
				monitorWebviewEvents(webview);
			}else{ 
				webview.Open();
			}

			if (TKProfileService.getSingleton().Player.LiNKAccount != null){
				webview.ShowProfilePage();
			}else{
				webview.ShowIndexPage();
			}
		}

		void monitorWebviewEvents (WebviewFromPlugin webview)
		{
			webview.LoadedEvent += runJavascript;
			webview.RestoredEvent += restored;
			webview.CloseEvent += webview.Close;
			webview.UpdatedEvent += liNKAccountController.LoadNewLiNKAccountDetails;
			webview.LinkedEvent += liNKAccountController.LoadNewLiNKAccountDetails;
			webview.LinkingEvent += linkToAuthProvider;
			webview.LoggedInEvent += logPlayerIn;
			webview.LoginToAuthProviderEvent += loginToAuthProvider;
		}

		void restored ()
		{
		}

		/// <summary>
		/// On success hides loading and closes the view; on rejection keeps it open with an error
		/// naming the reason. Callers ignore the returned promise.
		/// </summary>
		RSG.IPromise showLoadingAndReportError (AuthProviderType authProviderType, RSG.IPromise task)
		{
			webview.ShowLoading();

			return task.Then(() => { 
				webview.HideLoading();
				webview.Close();

			}, (reason) => {
				webview.HideLoading();
				webview.ShowErrorMessage(authProviderType, "reason: " + reason);
			});
		}

		void runJavascript ()
		{
			LiNK.Api.Parameters apiParameters = liNKAccountController.LiNK.ApiParameters;
			
			// pass app info
			webview.RunJavascript("$.api.app.setAppInfo(["+apiParameters.AppID+","+apiParameters.SkuID+",'"+escapeJavascript(apiParameters.SkuSignature)+"']);");

			// pass user details
			LiNKAccount liNKAccount = TKProfileService.getSingleton().Player.LiNKAccount;
			// Session details are pushed only for an existing account, letting the page pick up
			// that session without a new login.
			if (liNKAccount != null){
				webview.RunJavascript("$.api.app.userDetailsBackup('" + escapeJavascript(liNKAccount.ID) + "', '" + escapeJavascript(liNKAccount.DisplayName) + "');");
				webview.RunJavascript("$.api.app.setSession('" + escapeJavascript(liNKAccount.SessionID) + "');");
				webview.RunJavascript("$.api.user.login.sessionIsAvailable()");			
				webview.RunJavascript("$.api.user.update.sessionIsAvailable()");
			}
		}

		static string escapeJavascript (object value)
		{
			// Backslashes are doubled first so the ones added by later replacements stay single;
			// for example O'Neil becomes O\'Neil and a line break becomes \n. A null value gives
			// an empty string.
			string text = Convert.ToString(value);
			return text.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
		}
			
		void linkToAuthProvider (AuthProviderType authProviderType)
		{
			// Unlike the login paths, linking is not wrapped in the loading and error display.
			liNKAccountController.LinkToAuthProvider(authProviderType);
		}

		void logPlayerIn (Renromex.LiNK.DataModels.LoginResponseModel loginResponseModel)
		{
			showLoadingAndReportError(AuthProviderType.LiNK, liNKAccountController.LogPlayerIn(loginResponseModel));
		}

		void loginToAuthProvider (AuthProviderType authProviderType)
		{
			showLoadingAndReportError (authProviderType, liNKAccountController.LoginToAuthProvider (authProviderType));
		}
	}
}
