using System;
using System.Collections.Generic;
using Renromex.Framework.Utils;
using Renromex.Framework.LiNK.SKU;
using Renromex.Players.Caching;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Secure;

/// <summary>
/// The news: the banners of the running events (promo banners from the keeper level they ask
/// for) and those the settings' event panel turns on (starter pack, hero pack, daily gems),
/// highest priority first, one at a time. Buttons: previous and next banner, go (what the
/// banner offers: a promo's link, the event's screen, or the pack's shop), and back. Banner
/// images come from the settings' image address and are cached.
/// </summary>
public class NewsEventDialog : Menu
{
	class Banner
	{
		public string image;
		public int priority;
		public Action go;
	}

	public Button backBtn;
	public Button prevBtn;
	public Button nextBtn;
	public Button goBtn;
	public RawImage bannerImg;
	public GameObject spinner;
	public TextMeshProUGUI pageTxt;
	public TextMeshProUGUI noNewsTxt;

	const float cacheTimeMinutes = 44640;
	static Cache cache = new PromiseCache();

	List<Banner> banners = new List<Banner>();
	int index;

	void Awake()
	{
		backBtn.onClick.AddListener(BackClicked);
		prevBtn.onClick.AddListener(PrevClicked);
		nextBtn.onClick.AddListener(NextClicked);
		goBtn.onClick.AddListener(GoClicked);
	}

	public override void BackClicked()
	{
		Hide();
	}

	public void Open()
	{
		Show();
		CollectBanners();
		index = 0;
		ShowBanner();
	}

	void CollectBanners()
	{
		banners.Clear();
		foreach (SKUEventType type in Enum.GetValues(typeof(SKUEventType)))
		{
			foreach (SKUEvent evnt in SKUSettings.Instance.GetEvents(type, true))
			{
				if (string.IsNullOrEmpty(evnt.banner))
				{
					continue;
				}
				SKUPromoBanner promo = evnt as SKUPromoBanner;
				if (promo != null && PlayerProfile.Instance.lordLevel < promo.requiredKeeperLevel)
				{
					continue;
				}
				SKUEvent shown = evnt;
				banners.Add(new Banner { image = evnt.banner, priority = evnt.bannerPriority, go = () => GoToEvent(shown) });
			}
		}

		SKUEventPanel panel = SKUSettings.Instance.eventPanel;
		if (panel.showStarterPack)
		{
			ShopItemDef starterPack = PlayerProfile.Instance.shopData.GetAvailableStarterPack();
			if (starterPack != null && panel.GetStarterPackBanner(starterPack.uid) != null)
			{
				banners.Add(new Banner { image = panel.GetStarterPackBanner(starterPack.uid), priority = panel.starterPackPriority, go = () => Menus.Instance.starterPackPromoDialog.Open(starterPack) });
			}
		}
		if (panel.showHeroPack && panel.heroPackBanners != null)
		{
			HeroPack heroPack = PlayerProfile.Instance.shopData.heroPacks.Find(p => p.IsUnlocked() && !p.bought);
			string image;
			if (heroPack != null && panel.heroPackBanners.TryGetValue(DataAsset.Instance.def.GetUnit(heroPack.heroCode).rarity, out image))
			{
				banners.Add(new Banner { image = image, priority = panel.heroPackPriority, go = () => Menus.Instance.shopItemMenu.Open(ShopTab.Heroes) });
			}
		}
		if (panel.showDailyGems && !string.IsNullOrEmpty(panel.dailyGemsBanner))
		{
			banners.Add(new Banner { image = panel.dailyGemsBanner, priority = panel.dailyGemsPriority, go = () => Menus.Instance.shopItemMenu.Open(ShopTab.Gems) });
		}

		banners.Sort((a, b) => b.priority.CompareTo(a.priority));
	}

	void GoToEvent(SKUEvent evnt)
	{
		switch (evnt.type)
		{
			case SKUEventType.PromoBanner:
				SKUPromoBanner promo = (SKUPromoBanner)evnt;
				if (!string.IsNullOrEmpty(promo.actionURL))
				{
					Application.OpenURL(promo.actionURL);
				}
				break;
			case SKUEventType.WizardsTower:
				Menus.Instance.mainMenu.WizardTowerClicked();
				break;
			case SKUEventType.Catacombs:
				Menus.Instance.mainMenu.CatacombsClicked();
				break;
			case SKUEventType.BossPortal:
				Menus.Instance.mainMenu.BossPortalClicked();
				break;
			case SKUEventType.AttackTower:
			case SKUEventType.HeroBattle:
			case SKUEventType.HeroBattlesRewardEvent:
				Menus.Instance.mainMenu.PvpClicked();
				break;
			case SKUEventType.CampaignEvent:
			case SKUEventType.DynamicCampaign:
				Menus.Instance.mainMenu.OpenCampaignScreen(-1);
				break;
			case SKUEventType.PassiveEvent:
				Menus.Instance.passiveEventsMenu.Open(((SKUPassiveEvent)evnt).passiveEventType);
				break;
			case SKUEventType.ShopSale:
			case SKUEventType.SkinSale:
			case SKUEventType.NewHero:
				Menus.Instance.shopMenu.Open();
				break;
		}
	}

	void ShowBanner()
	{
		bool any = banners.Count > 0;
		noNewsTxt.gameObject.SetActive(!any);
		noNewsTxt.text = Localization.Instance.GetText("EventsDlg.NewsEvents.Title");
		bannerImg.gameObject.SetActive(any);
		goBtn.gameObject.SetActive(any);
		prevBtn.gameObject.SetActive(index > 0);
		nextBtn.gameObject.SetActive(index < banners.Count - 1);
		pageTxt.text = any ? (index + 1) + "/" + banners.Count : string.Empty;
		if (!any)
		{
			spinner.SetActive(false);
			return;
		}

		Banner banner = banners[index];
		spinner.SetActive(true);
		string url = NKDontDestroySingleton<SKUSettingsManager>.getSingleton().GameConfig.imageUrlPrefix + banner.image;
		var loader = new LocalStorageBackedHttpDataLoader(url, GameController.Instance.StartCoroutine, null)
			.SetUp(default(Renromex.LiNK.Net.ContentEncoding), default(Renromex.LiNK.Net.ContentEncoding), true, 10);
		cache.Get("newsBanner-" + banner.image, cacheTimeMinutes, loader)
		.Then(bytes => {
			Texture2D texture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
			texture.LoadImage((byte[])bytes);
			if (banners.Count > index && banners[index] == banner)
			{
				bannerImg.texture = texture;
			}
		}, reason => {
			Debug.LogWarning("Could not load news banner " + banner.image + ": " + reason);
		})
		.Then(() => {
			spinner.SetActive(false);
		});
	}

	void PrevClicked()
	{
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK2);
		if (index > 0)
		{
			index--;
			ShowBanner();
		}
	}

	void NextClicked()
	{
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK2);
		if (index < banners.Count - 1)
		{
			index++;
			ShowBanner();
		}
	}

	void GoClicked()
	{
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK1);
		Banner banner = banners[index];
		Hide();
		banner.go();
	}
}
