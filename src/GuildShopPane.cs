/*
 * Draws one guild shop item. Init binds the item and fills its text and background, and may swap
 * the background for a downloaded icon that is cached for an hour under a per-SKU key. UpdateVis,
 * called by the menu after loads and spends, redraws the fill bar and chooses between the claim,
 * assign, sold-out and greyed-out states. A one-second repeating timer keeps the countdown current
 * while the pane is enabled. Button clicks only raise PaneClickedEvent, and the owning menu
 * decides what to do.
 */
using UnityEngine;
using SmartLocalization;
using Renromex.Players.Caching;
using Renromex.Players.LocalStorage;
using RSG;
using TMPro;
using UnityEngine.UI;

public class GuildShopPane : MonoBehaviour {

	public RawImage backgroundImg;

	public GameObject imgSpinner;
	
	public TextMeshProUGUI titleTxt;
	public TextMeshProUGUI descTxt;
	
	public GameObject timeLeftObj;
	public TextMeshProUGUI timeLeftTxt;
	
	public Image fillBar;
	public TextMeshProUGUI fillTxt;
	public GameObject fillGlow;
	
	public Button claimBtn;
	public GameObject claimCountObj;
	public TextMeshProUGUI claimCountTxt;
	
	public Button assignButton;

	public Animator purchaseAnimator;
	
	public GameObject soldOutObj;
	
	/// <summary>
	/// Stays null until Init. MakeNewPane activates the pane before calling Init, which is why
	/// UpdateTimer guards against null.
	/// </summary>
	[HideInInspector]
	public GuildShopItem guildShopItem;
	
	public delegate void PaneClickedEventHandler(GuildShopPane pane);
	public event PaneClickedEventHandler PaneClickedEvent;


	//Localisation Text
	public	TextMeshProUGUI lblClaimBtn;
	public	TextMeshProUGUI lblAssignBtn;
	public	TextMeshProUGUI lblNoGuildMarksBtn;

	private static float CACHE_TIME_MINUTES = 60.0f;
	/// <summary>
	/// The cache is static, so every pane shares one cache and a re-created pane can reuse a
	/// fetched icon within 60 minutes.
	/// </summary>
	private static Cache cache = new PromiseCache();
	private Texture2D iconTex;

	private void Awake() {
		lblClaimBtn.text       = Localization.Instance.GetText  ("GuildShop.ClaimBtn");
		lblAssignBtn.text      = Localization.Instance.GetText  ("GuildShop.AssignBtn");
		lblNoGuildMarksBtn.text= Localization.Instance.GetText  ("GuildShop.NoGuildMarksBtn");
		claimBtn.onClick.AddListener(PaneClicked);
		assignButton.onClick.AddListener(PaneClicked);
	}

	public virtual void Init(GuildShopItem guildShopItem) {
		// The default background is set first, so the pane still has an image if the icon is
		// missing or fails to load.
		backgroundImg.texture = ResourcesHelper.Load<Sprite>("UI/Guild/guildStoreBG_items").texture;
		this.guildShopItem = guildShopItem;
		
		LootSet tempLootSet = guildShopItem.skuItem.GetLootSet();
		titleTxt.text = guildShopItem.skuItem.FormatTitle(tempLootSet);
		descTxt.text = guildShopItem.skuItem.FormatDesc(tempLootSet);
		timeLeftObj.SetActive (!guildShopItem.fixedItem);

		if (guildShopItem.skuItem.Icon != null) {
			imgSpinner.SetActive(true);
			string url = guildShopItem.skuItem.Icon;
			var loader = new LocalStorageBackedHttpDataLoader(url, GameController.Instance.StartCoroutine).SetUp();
			string cacheKey = string.Format("guildShopItem-{0}", guildShopItem.skuItem.id);
			cache.Get(cacheKey, CACHE_TIME_MINUTES, loader)
				.Then(delegate(object bytes) {
					// The 1x1 size is only a placeholder; LoadImage resizes the texture to the
					// decoded image.
					if (iconTex != null) {
						Destroy(iconTex);
					}
					var tempTex = new Texture2D(1, 1, TextureFormat.ARGB32, false);
					tempTex.LoadImage((byte[]) bytes);
					iconTex = tempTex;
					backgroundImg.texture = tempTex;
				}, delegate(System.Exception reason) {
				})
			.Then(delegate {
				imgSpinner.SetActive(false);
			});
		}
	}
	
	public void UpdateVis() {
		UpdateFillBarVis();
		UpdateSpendModeClaimVis();
	}
	
	private void OnEnable() {
		// Ticks every second, starting at once, and stops in OnDisable, so hidden panes do no
		// work.
		InvokeRepeating("UpdateTimer", 0, 1.0f);
	}
	
	private void OnDisable() {
		CancelInvoke("UpdateTimer");
	}

	private void OnDestroy() {
		if (iconTex != null) {
			Destroy(iconTex);
			iconTex = null;
		}
	}
	private void UpdateTimer() {
		if(guildShopItem == null)
			return;
		if (!guildShopItem.fixedItem) {
			if (guildShopItem.skuItem.IsActive()) {
				System.TimeSpan tempTimeLeft = TimeUtils.GetTimeRemainning (guildShopItem.skuItem.endDate);
				timeLeftTxt.text = Localization.Instance.GetFormatedText ("GuildShop.EndsIn", "Countdown", TimeUtils.TimeRemainingToTKFormat (tempTimeLeft));
			}
			else
			{
				timeLeftTxt.text = Localization.Instance.GetText ("GuildShop.EventEnded");
			}
		}
	}
	
	private void UpdateFillBarVis() {
		int balance = guildShopItem.GetActualBalance();
		if(balance < 0)
			balance = 0;
		
		// The balance is clamped to the range 0 to currMarksPrice. A balance of 1200 on a price of
		// 1000 shows a full bar and "1000/1000"; a balance of -5 shows 0.
		if(balance > (int)guildShopItem.currMarksPrice) {
			balance = (int)guildShopItem.currMarksPrice;
		}
		
		fillBar.fillAmount = (float)balance / (float)guildShopItem.currMarksPrice;
		fillTxt.text = balance + "/" + guildShopItem.currMarksPrice;
	}
	
	/// <summary>
	/// Everything is hidden first, then one state is shown, in this priority: ready to claim, sold
	/// out, spendable. When the player has no marks, the pane shows none of them.
	/// </summary>
	protected virtual void UpdateSpendModeClaimVis() {
		fillGlow.SetActive(false);
		assignButton.gameObject.SetActive(false);
		claimBtn.gameObject.SetActive(false);
		claimCountObj.SetActive (false);
		soldOutObj.SetActive(false);
		SetDisabledColors(false);
		if (guildShopItem.ReadyToClaim ()) {
			claimBtn.gameObject.SetActive(true);
			// The count badge appears only when more than one claim is waiting.
			if(guildShopItem.ItemsToClaim() > 1) {
				claimCountObj.SetActive (true);
				claimCountTxt.text = guildShopItem.ItemsToClaim ().ToString ();
			}
		} else if (guildShopItem.IsSoldOut ()) {
			soldOutObj.SetActive (true);
			SetDisabledColors(true);
		} else if(Secure.PlayerProfile.Instance.heroBattleData.guildMarks > 0) {
			if(CanSpendOn()) {
				fillGlow.SetActive(true);
				assignButton.gameObject.SetActive(true);
			}
			else
			{
				SetDisabledColors(true);
			}
		}
	}
	
	private void SetDisabledColors(bool yes)
	{
		StateColor stateColor = GetComponent<StateColor>();
		if(stateColor != null)
		{
			stateColor.SetOn(yes);
		}
		
		StateColor[] childrenColors = GetComponentsInChildren<StateColor>(true);
		foreach(StateColor childColor in childrenColors)
		{
			childColor.SetOn(yes);
		}
	}
	
	/// <summary>
	/// An item can take marks only while it is active, not waiting to be claimed and not sold out.
	/// The menu checks this again after reloading balances.
	/// </summary>
	public bool CanSpendOn() {
		return
			!guildShopItem.ReadyToClaim()
				&&
			!guildShopItem.IsSoldOut()
				&&
			guildShopItem.IsItemActive();
	}
	
	private void PaneClicked() {
		if (this.PaneClickedEvent != null) {
			this.PaneClickedEvent(this);
		}
	}
		
	
}
