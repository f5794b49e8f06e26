using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A button of the main menu. featureUnlockType names the feature it leads to (None when it is
/// always open); glowObj is lit when that feature unlocks, until the button is clicked.
/// </summary>
public class MainMenuBtnMob : MonoBehaviour
{
	public Button btn;
	public FeatureUnlockType featureUnlockType = FeatureUnlockType.None;
	public GameObject glowObj;

	void Awake()
	{
		if (btn == null)
		{
			btn = GetComponent<Button>();
		}
		if (glowObj != null)
		{
			glowObj.SetActive(false);
		}
		btn.onClick.AddListener(Clicked);
	}

	void Clicked()
	{
		if (glowObj != null)
		{
			glowObj.SetActive(false);
		}
	}
}
