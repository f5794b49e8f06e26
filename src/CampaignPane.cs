/*
 * Drives one campaign pane in the campaign menu. SetCampaign binds the data, fills the title,
 * number and event parts, then UpdateUnlock chooses the locked or unlocked image, the chests, the
 * button state and the locked-reason popup. A pane that is unlocked but not yet seen keeps its
 * locked look until OnEnable starts the unlock animation, whose finish callback marks it seen and
 * refreshes it. Event panes tick a countdown every second and destroy themselves when it runs out.
 * Icons for dynamic campaigns are fetched over HTTP through a cache shared by all panes.
 */
using DG.Tweening;
using Facebook.Unity;
using Renromex.Players;
using RSG;
using Renromex.Players.Caching;
using Renromex.Players.Services;
using Renromex.Players.Services.Attributes;
using Newtonsoft.Json;
using RenromexLibs.SimpleJSON;
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class CampaignPane : MonoBehaviour
{

    /// <summary>
    /// Signature of the click event the owning panel subscribes to; the pane passes itself so the
    /// handler can read its CampaignData.
    /// </summary>
    public delegate void CampPaneClickedEventHandler(CampaignPane pane);
    
    public Image campaignImg;
    public TextMeshProUGUI campaignTitleTxt;
    public GameObject adventureCampaignObj;
    public TextMeshProUGUI campaignNumberTxt;
    public GameObject eventCampaignObj;
    public TextMeshProUGUI eventCampaignTimerTxt;
    public GameObject glowObj;
    public Animator unlockedAnimator;
    public GameObject bronzeChest;
    public GameObject silverChest;
    public GameObject goldChest;
    public GameObject rubyChest;
    public MessagePopupDisplayer popupDisplayer;
    public RawImage dynamicImg;
    public GameObject dynamicImgSpinner;


    /// <summary>
    /// Set only by SetCampaign, and read by OnEnable and the timer, so it has to be assigned before
    /// the pane is activated.
    /// </summary>
    private CampaignData campaign;
    /// <summary>
    /// Result of IsCampaignUnlocked from the last UpdateUnlock; OnEnable uses it to decide whether
    /// to show or play the unlock animation.
    /// </summary>
    private bool unlocked = false;
    /// <summary>
    /// Set once the event countdown reaches zero, so the panel's Refresh can drop this pane from
    /// its list.
    /// </summary>
    public bool deleteMe;
    /// <summary>
    /// Keeps UpdateEventTimer from being scheduled twice, since both SetCampaign and OnEnable start
    /// it.
    /// </summary>
    bool timerEnabled = false;
    /// <summary>
    /// Texture created by the last dynamic icon load, released when replaced or on destroy.
    /// </summary>
    private Texture2D loadedTexture;


    //Cache stuff

    static private Cache cache = new PromiseCache() as Cache;
    /// <summary>
    /// 4 * 60 = 240 minutes of cache life; because the cache is static, panes rebuilt on every
    /// panel refresh reuse icons already downloaded.
    /// </summary>
    static private float CACHE_TIME_MINUTES = 4 * 60.0f;
    
	public CampaignData CampaignData {get { return campaign; } }

    void Awake() {
        // Clicks reach PaneClicked only while the button is interactable, and UpdateUnlock allows
        // that only for unlocked campaigns whose unlock has been seen.
        GetComponent<Button>().onClick.AddListener(PaneClicked);        
		dynamicImgSpinner.SetActive(false);
    }
	
	void OnEnable(){
		if(campaign.skuEvent != null && !timerEnabled){
			timerEnabled = true;
			// Restarts the countdown, with no initial delay, after OnDisable cancelled it.
			InvokeRepeating("UpdateEventTimer", 0, 1);
		}

		//Show the unlock animation if there is one, and the campaign hasn't been seen yet
		if(unlocked){
			if(campaign.hasUnlockBeenSeen){
				// State 2 shows the settled unlocked look without animating; state 1, set by
				// PlayUnlockAnimation, plays the animation.
				unlockedAnimator.SetInteger("State",2);
			} else {
				// Waits 1.5 s after enabling before animating; the button stays disabled until the
				// animation calls UnlockAnimationFinished.
				Invoke("PlayUnlockAnimation", 1.5f);
			}
		}
	}
	
	void OnDisable(){
		timerEnabled = false;
		CancelInvoke("UpdateEventTimer");
	}

	void OnDestroy(){
		if(loadedTexture != null){
			Destroy(loadedTexture);
		}
	}
	
	void UpdateEventTimer(){
		TimeSpan timeRemainning = TimeUtils.GetTimeRemainning(campaign.skuEvent.endDate);	
		eventCampaignTimerTxt.text = Localization.Instance.GetFormatedText("Campaign.EndsIn", "Countdown", TimeUtils.TimeRemainingToTKFormat(timeRemainning));

		// Once no time is left, flags the pane and destroys it; OnDisable then runs during
		// destruction and cancels the repeating call.
		if(timeRemainning.Ticks <= 0){
			deleteMe = true;
			Destroy(this.gameObject);
		}
	}
	
	public void SetCampaign(CampaignData campaign){
        this.campaign = campaign;
        campaignTitleTxt.text = campaign.CampaignName;
        // Shows the 1-based position among the campaign definitions, e.g. the definition at index
        // 2 shows "3".
        campaignNumberTxt.text = (DataAsset.Instance.def.campaigns.IndexOf(campaign.campaignDef) + 1).ToString();

        adventureCampaignObj.SetActive(!campaign.IsEvent);
        eventCampaignObj.SetActive(campaign.IsEvent);
        glowObj.SetActive(campaign.IsEvent);

        // Only one of the two images stays visible: dynamic campaigns use the downloaded RawImage,
        // all others the sprite Image.
        if (campaign.campaignDef.isDynamic)
        {
            campaignImg.gameObject.SetActive(false);
        }
        else
        {
            dynamicImg.gameObject.SetActive(false);
        }
		
		if(campaign.skuEvent != null && !timerEnabled){
			timerEnabled = true;
			InvokeRepeating("UpdateEventTimer", 0, 1);
		}
		
		// Must come after campaign is stored, because it reads it to pick the image, the chests
		// and the popup text.
		UpdateUnlock();
	}
	
	//Show the new campaign unlocked animation
    private void PlayUnlockAnimation() {
        unlockedAnimator.SetInteger("State", 1);
    }
	//Called by the unlock animating when its finished
    public void UnlockAnimationFinished() {
		// Marking it seen makes UpdateUnlock switch to the unlocked image, enable the button and
		// show chests, and stops OnEnable from replaying the animation.
		campaign.hasUnlockBeenSeen = true;
		UpdateUnlock();
    }
	
	//Update the display information based on if the campaign is unlocked for play
    void UpdateUnlock() {
		// Three outcomes: unlocked and seen gives an interactive pane with chests; unlocked but
		// unseen looks locked with no chests until the animation ends; locked is disabled with an
		// explanatory popup.
		unlocked = campaign.IsCampaignUnlocked();
		// The popup is active only for locked panes.
		popupDisplayer.active = !unlocked;
        if (unlocked) {
			//Campaign unlocked, always display that its unlocked
			if(campaign.hasUnlockBeenSeen){
				GetComponent<Button>().interactable = true;
				LoadImage(false);	//Show the image as unlocked
				//Update which chests the player has
				UpdateChests(false);
			} else {
				//Don't allow access to the campaign from the menus as we're playing the unlock animation
				GetComponent<Button>().interactable = false;
				LoadImage(true);	//Show the image as locked while we do the unlock animation
				//Hide chests while we do the unlock animation
				UpdateChests(true);
			}
		} else {
			//Campaign locked, always display that its locked
			GetComponent<Button>().interactable = false;
			LoadImage(true);		//Show the image as locked
			//Hide chests while locked
			UpdateChests(true);
			
			//Make it clear to the player why the campaign is locked, and never mention the sku
			popupDisplayer.titleStr = Localization.Instance.GetText("Campaign.Locked", null);
            popupDisplayer.messageStr = campaign.GetLockedReason();
        }
    }
	
	/// <summary>
	/// Passing true hides all four chests. Otherwise bronze, silver and gold follow chest
	/// availability on Normal, Hard and Extreme, and ruby shows when the player has a daily chest
	/// for this campaign ID.
	/// </summary>
	public void UpdateChests(bool locked){
		if(locked){
			bronzeChest.SetActive(false);
            silverChest.SetActive(false);
            goldChest.SetActive(false);
			rubyChest.SetActive(false);
		} else {
			bronzeChest.SetActive(campaign.IsChestAvailable(Difficulty.Normal));
            silverChest.SetActive(campaign.IsChestAvailable(Difficulty.Hard));
            goldChest.SetActive(campaign.IsChestAvailable(Difficulty.Extreme));
			
			DailyChest ruby = Secure.PlayerProfile.Instance.dailyChests.GetChestForCampaign(campaign.campaignID);
			if(ruby == null){
				rubyChest.SetActive(false);
            } else {
				rubyChest.SetActive(true);
			}
		}
	}
	
	public event CampPaneClickedEventHandler CampPaneClickedEvent;	
    public void PaneClicked()
    {
        // Null when nothing has subscribed; the panel subscribes in AddCampPane.
        if (CampPaneClickedEvent != null) {
            CampPaneClickedEvent(this);
        }
    }
	
	private void LoadImage(bool locked){
        //if campaign type is Dynamic, load from remote url
        if (campaign.campaignDef.isDynamic)
        {
            if (locked)
            {
                // Dynamic definitions are cast to DynamicCampaignAsset to get icon URLs; the
                // second argument keeps the locked and unlocked icons under separate cache keys.
                LoadSKUImage(((DynamicCampaignAsset)campaign.campaignDef).LockedIcon, "Locked");
            }
            else
            {
                LoadSKUImage(((DynamicCampaignAsset)campaign.campaignDef).Icon, "Unlocked");
            }
        }
        else //otherwise load from local resources folder
        {
            if (locked)
            {
                campaignImg.sprite = campaign.campaignDef.GetLockedIconSprite();
            }
            else
            {
                campaignImg.sprite = campaign.campaignDef.GetIconSprite();
            }
        }
    }

    private void LoadSKUImage(string imgURL, string lockedCacheKey)
    {
		// A missing URL leaves the current texture as it is and never shows the spinner.
		if(imgURL == null) {
			return;
		}
		
		dynamicImgSpinner.SetActive(true);
		// The loader runs its coroutines on GameController.Instance rather than on this pane.
		var loader = new LocalStorageBackedHttpDataLoader(imgURL, p => GameController.Instance.StartCoroutine(p), null);
		loader.SetUp(Renromex.LiNK.Net.ContentEncoding.PLAIN, Renromex.LiNK.Net.ContentEncoding.PLAIN, true, 10);

		// e.g. a campaign named "Jungle" shown locked gives the key "campaignImg-Jungle-Locked".
		string cacheKey = String.Format("campaignImg-{0}-{1}", campaign.CampaignName, lockedCacheKey);
		cache.Get(cacheKey, CACHE_TIME_MINUTES, loader).Then(bytes => {
			// The 1x1 size is only a starting size; Texture2D.LoadImage resizes the texture to the
			// decoded image.
			Texture2D texture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
			texture.LoadImage((byte[])bytes);
			dynamicImg.texture = texture;
			if(loadedTexture != null){
				Destroy(loadedTexture);
			}
			loadedTexture = texture;
		}, reason => {
			//Silently ignore when no img is found
		}).Then(() => {
			// Runs after either handler, so the spinner is hidden on success and on failure alike.
			dynamicImgSpinner.SetActive(false);
		});
	}
}
