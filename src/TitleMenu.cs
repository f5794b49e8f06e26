using Renromex.Framework.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The title scene's controller: shows how far Main's initialisation has got, its error when it fails,
/// and loads the player's profile and the menus when it succeeds.
/// </summary>
public class TitleMenu : MonoBehaviour
{
	public DataAsset dataAsset;
	public TextMeshProUGUI statusText;
	public Slider progressBar;
	public GameObject errorPanel;
	public TextMeshProUGUI errorTitleText;
	public TextMeshProUGUI errorMessageText;

	private bool menusRequested, errorShown;

	void Update()
	{
		Main main = NKSingleton<Main>.Instance;
		if (statusText.text != (main.initialiseStage ?? ""))
		{
			statusText.text = main.initialiseStage;
			Debug.Log("Title: " + main.initialiseStage);
		}
		progressBar.value = main.initialiseProgress;

		if (main.initialiseSucceeded == false && !errorShown)
		{
			errorShown = true;
			errorTitleText.text = main.initialiseErrorTitle;
			errorMessageText.text = main.initialiseErrorMessage;
			errorPanel.SetActive(true);
			Debug.LogError("Title: " + main.initialiseErrorTitle + ": " + main.initialiseErrorMessage);
		}
		else if (main.initialiseSucceeded == true && !menusRequested)
		{
			menusRequested = true;
			Secure.PlayerProfile.Init();
			NKDontDestroySingleton<SceneLoadHelper>.getSingleton().LoadLevel("MenusScene");
		}
	}
}
