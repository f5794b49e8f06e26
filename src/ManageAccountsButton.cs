using Renromex.Players.LiNKAccountControllers;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Opens the account panel where the player signs in or manages the linked account: the maker's
/// website sign-in on the web build, Kongregate's on Kongregate, the account web view elsewhere.
/// On a button it answers the button's clicks.
/// </summary>
public class ManageAccountsButton : MonoBehaviour
{
	MobileWebviewLiNKAccountController mobileController;

	void Awake()
	{
		Button button = GetComponent<Button>();
		if (button != null)
		{
			button.onClick.AddListener(OnLoginButton);
		}
	}

	public void OnLoginButton()
	{
		LiNKAccountController controller = TKProfileService.getSingleton().Player.LiNKAccountController;
		if (TKProfileService.onKong)
		{
			KongregateLiNKAccountController.LoginHandler();
		}
		else if (TKProfileService.onNK)
		{
			new NKWebsiteLiNKAccountController(controller).OpenAccountPanel();
		}
		else
		{
			if (mobileController == null)
			{
				mobileController = new MobileWebviewLiNKAccountController(controller);
			}
			mobileController.OpenAccountPanel();
		}
	}
}
