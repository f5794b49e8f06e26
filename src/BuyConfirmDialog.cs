/*
 * Confirms an in-game currency purchase, with optional rewarded-video and shop shortcuts.
 * ShowPurchase stores the cost, currency, reward type and shop tab in fields that the button
 * handlers read later, so it must run before any click. Callers set one callback per outcome.
 * Every path that closes the dialog clears both callbacks, so each fires at most once. Buying
 * deducts and saves when the player can afford it and otherwise redirects to the shop; the video
 * path waits on an asynchronous ad result.
 */
using System;
using System.Globalization;
using Renromex.Framework.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BuyConfirmDialog : Menu
{
	public GameObject resizeableBG;

	public Button backBtn;

	public TextMeshProUGUI descTxt;

	public Button buyBtn;

	public TextMeshProUGUI buyCostTxt;

	public Image currencyIcon;

	public Button videoBtn;

	public Button shopBtn;

	public TextMeshProUGUI videoTxt;

	public TextMeshProUGUI lblVideoHeading;

	public TextMeshProUGUI lblLoading;

	public TextMeshProUGUI shopBtnTxt;

	public GameObject loadSpinner;

	private float cost;

	private CurrencyType currencyType;

	private AnalyticsManager.VideoRewardType videoRewardType;

	private ShopTab shopTab;

	private Action PurchaseSuccessEvent;

	private Action VideoSuccessEvent;

	private void Awake()
	{
		lblVideoHeading.text = Localization.Instance.GetText("BuyConfirmDlg.WatchVideo");

		lblLoading.text = Localization.Instance.GetText("BuyConfirmDlg.Loading");

		shopBtnTxt.text = Localization.Instance.GetText("ShopDlg.Title");

		// Listeners are attached once here; ShowPurchase only changes the state they read.
		buyBtn.onClick.AddListener(BuyClicked);
		backBtn.onClick.AddListener(BackClicked);
		videoBtn.onClick.AddListener(VideoClicked);
		shopBtn.onClick.AddListener(ShopClicked);
	}

	public void ShowPurchase(string message, float cost, CurrencyType currencyType, bool showVideoOption = false,
		AnalyticsManager.VideoRewardType videoRewardType = AnalyticsManager.VideoRewardType.Interstitial,
		int timeReduction = 15, ShopTab shopTab = ShopTab.None)
	{
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK1);

		this.cost = cost;
		this.currencyType = currencyType;
		this.videoRewardType = videoRewardType;
		this.shopTab = shopTab;

		Show();

		descTxt.text = message;

		string costText;

		// Costs under a million show in full with grouping in the current culture, so 12500 gives
		// "12,500". Larger costs are scaled down by the two commas before the point, so 2500000
		// gives "2.5M" with an invariant decimal point.
		if (cost < 1000000)
		{
			costText = cost.ToString("N0");
		}
		else
		{
			costText = cost.ToString("#,##0,,.#M", CultureInfo.InvariantCulture);
		}

		buyCostTxt.text = costText;

		// Restores the buttons and hides the spinner, because a previous video attempt leaves them
		// disabled when the dialog closes.
		EnableButtons();

		currencyIcon.sprite = DataAsset.Instance.def.globalAssets.currencySprites[(int) currencyType];

		if (showVideoOption)
		{
			videoBtn.gameObject.SetActive(true);
			// A zero reduction hides the time label; otherwise a value of 15 shows as "-15" inside
			// the localized text.
			videoTxt.gameObject.SetActive(timeReduction != 0);
			videoTxt.text = Localization.Instance.GetFormatedText("BuyConfirmDlg.WatchVideoTime", "Time", "-" + timeReduction);
		}
		else
		{
			videoBtn.gameObject.SetActive(false);
		}

		shopBtn.gameObject.SetActive(shopTab != ShopTab.None);
	}

	/// <summary>
	/// Assigns rather than adds, so a second call replaces the earlier listener.
	/// </summary>
	public void AddPurchaseSuccessEvent(Action listener)
	{
		PurchaseSuccessEvent = listener;
	}

	public void AddVideoSuccessEvent(Action listener)
	{
		VideoSuccessEvent = listener;
	}

	private void RemoveEvents()
	{
		PurchaseSuccessEvent = null;
		VideoSuccessEvent = null;
	}

	private void CancelClicked()
	{
		Hide();
		RemoveEvents();
	}

	public override void BackClicked()
	{
		Hide();
		RemoveEvents();
	}

	void EnableButtons()
	{
		buyBtn.interactable = true;

		videoBtn.interactable = true;

		shopBtn.interactable = true;

		loadSpinner.SetActive(false);
	}

	void DisableButtons()
	{
		buyBtn.interactable = false;
		videoBtn.interactable = false;

		loadSpinner.SetActive(true);
	}

	private void BuyClicked()
	{
		// The dialog hides before the listener runs, and the events are cleared only after it, so
		// the callback fires once for this purchase.
		if (Secure.PlayerProfile.Instance.CanAfford(cost, currencyType))
		{
			Secure.PlayerProfile.Instance.SubtractCurrency(cost, currencyType);
			Secure.PlayerProfile.Instance.Save();
			SoundManager.PlaySFX(AudioEffectType.UI_CLICK2);
			Hide();
			if (PurchaseSuccessEvent != null) PurchaseSuccessEvent();
			RemoveEvents();
		}
		else
		{
			Hide();
			RemoveEvents();
			GameController.RedirectToShop(currencyType);
		}
	}

	private void VideoClicked()
	{
		// The buy and video buttons stay disabled until the ad reports back, so another tap cannot
		// start a second purchase or ad; the shop button stays usable.
		DisableButtons();
        
	    Renromex.Framework.Utils.NKDontDestroySingleton<AdsHelper>.getSingleton().ShowRewardedIfReady((result, errorMsg) =>
	    {
	        if (result)
	        {
	            Hide();
	            if (VideoSuccessEvent != null) VideoSuccessEvent();
	            RemoveEvents();
	        }
	        else
	        {
	            Hide();
	            RemoveEvents();

	            // On failure, the ad helper's message is shown in the shared OK dialog.
	            Menus.Instance.confirmDialog.ShowOk(errorMsg);
	        }
	            
	    }, videoRewardType.ToString());
	}

	private void ShopClicked()
	{
		Menus.Instance.shopItemMenu.Open(shopTab);
	}
}
