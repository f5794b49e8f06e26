/*
 * Shows one campaign as a horizontally scrolling map. It loads the campaign's map prefab, places
 * one MapIcon per adventure at the prefab's markers, can download per-adventure icon images, then
 * scrolls smoothly to the last selected adventure. SetCampaign rebuilds the map only when the
 * campaign ID changes and otherwise just refreshes the icons. Focus scrolling runs in Update until
 * the target is reached or the user drags.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using TMPro;
using Renromex.Players.Caching;

using CodeStage.AntiCheat.ObscuredTypes;
using Renromex.Players.LocalStorage;
using Renromex.LiNK.Net;
using Secure;

public class MapPanel : Menu {

	private const float MIN_MAP_SIZE = 2048f;
	private const float MAP_MARGIN_RIGHT = 220f;
	private const float MAP_DECO_MARGIN = 400f;
	
	public float newAdvFocusSpeed;
	public TextMeshProUGUI campaignNameTxt;
	public TextMeshProUGUI campaignNumberTxt;
	public GameObject eventCampaignStar;
	public Button backBtn;
	public Button toTownBtn;
	public ScrollRect mapScrollRect;
	public List<string> mapPrefabNames;
	public GameObject mapIconPrefab;
	public TextMeshProUGUI lblBackToTown;

	private CampaignData campaign;
	private List<GameObject> mapIcons;
	/// <summary>
	/// Downloaded icon textures are kept here so InitMap can destroy them when the map is replaced.
	/// </summary>
	private List<Texture2D> dynamicTextures = new List<Texture2D>();

	private GameObject daMap;

	private bool focus;
	MapIcon mapIconFocus;
	float mapTargetPos;

	/// <summary>
	/// Multiplied by Screen.width to give a small horizontal offset for the focused icon, e.g. 2
	/// units on a 1000-pixel-wide screen.
	/// </summary>
	float screenWidthPercentage = 0.002f;
	
	void Awake () {
		lblBackToTown.text = Localization.Instance.GetText("CampaignMapDlg.BackToTownBtn");
		backBtn.onClick.AddListener(BackClicked);
		toTownBtn.onClick.AddListener(ToTownClicked);
	}

	public void Open(int campaignID) {
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK1, 1.0f);
		Show();
		SetCampaign(campaignID);
	}
	
	private void SetCampaign(int campaignID) {
		// Reopening the same campaign keeps the existing map and icons; only their visuals are
		// refreshed.
		if(campaign!= null && campaignID == campaign.campaignID) {
			UpdateMapIcons();		// Campaign did not change - just update the current map
		} else {
			campaign = PlayerProfile.Instance.GetCampaign(campaignID);

			campaignNameTxt.text = campaign.CampaignName;
			
			eventCampaignStar.SetActive(campaign.IsEvent);
			campaignNumberTxt.gameObject.SetActive(!campaign.IsEvent);
			campaignNumberTxt.text = campaign.campaignID.ToString();
			
			InitMap();
		}
		
		CampaignData player = PlayerProfile.Instance.GetCampaign(campaign.campaignID);
		FocusLastSelectedMap(player.lastSelectedAdvID);
	}

	private void InitMap() {
		// Destroy current map
		if(daMap != null) {
			Destroy(daMap);
		}
		foreach(Texture2D dynTex in dynamicTextures) {
			Destroy(dynTex);
		}
		dynamicTextures.Clear();

		// Instantiate new map
		string mapPath = "MenusMobile/Maps/" + (campaign.IsEvent ? mapPrefabNames[0] : mapPrefabNames[campaign.campaignID]);
		GameObject mapPrefab = Resources.Load(mapPath) as GameObject;
		daMap = Instantiate(mapPrefab);
		daMap.transform.SetParent(mapScrollRect.transform, false);
		mapScrollRect.content = daMap.GetComponent<RectTransform>();

		// Create the map points
		CreateMapIcons(daMap);

		// Update current map
		UpdateMapIcons();
	}

	/// <summary>
	/// Static, so it is shared by all panels: an icon fetched once is reused for up to four hours,
	/// keyed by its relative icon path.
	/// </summary>
	static Cache cache = new PromiseCache();
	static float CACHE_TIME_MINUTES = 4 * 60f;   // 4 hours

	private void CreateMapIcons(GameObject map) {
		Map mapComp = map.GetComponent<Map>();

		if(mapComp.advPositions.Count < campaign.adventureData.Count) {
			Debug.LogError("There are not enough map icon positions (" + mapComp.advPositions.Count + ") for the number of adventures (" + campaign.adventureData.Count + ") in this campaign!");
		}

		mapIcons = new List<GameObject>();

		for(int i = 0; i < campaign.adventureData.Count; i++) {
			GameObject mapPos = mapComp.advPositions[i];

			GameObject icon = Instantiate(mapIconPrefab);
			icon.transform.SetParent(map.transform, false);
			// Icons start inactive and are shown only by UpdateMapIcons, after their adventure
			// data is set.
			icon.SetActive(false);
			icon.transform.position = new Vector3(mapPos.transform.position.x, mapPos.transform.position.y, mapPos.transform.position.z);

			icon.GetComponent<MapIcon>().SetImage(mapPos.GetComponent<Image>().sprite);
			icon.GetComponent<MapIcon>().dynamicImg.enabled = false;

			mapIcons.Add(icon);
		}

		// Destroy all map positions
		foreach(GameObject obj in mapComp.advPositions) {
			Destroy(obj);
		}

		// Destroy unused arrows and decos
		if(campaign.IsEvent) {
			// Arrows join consecutive adventures, so N adventures keep N-1 arrows: with 5
			// adventures, arrows from index 4 onward are destroyed.
			for(int i = 0; i < mapComp.arrows.Count; i++) {
				if(i >= campaign.adventureData.Count-1) {
					Destroy(mapComp.arrows[i]);
				}
			}

			// Set map size transform
			float mapPosXWithMargin = mapIcons[mapIcons.Count-1].transform.localPosition.x + MAP_MARGIN_RIGHT;
			// Map width is the last icon's local x plus the right margin, but never under the
			// minimum: an icon at 1500 gives 1720, which is raised to 2048, while one at 3000
			// gives 3220.
			float newMapPosX = mapPosXWithMargin < MIN_MAP_SIZE ? MIN_MAP_SIZE : mapPosXWithMargin;
			daMap.GetComponent<RectTransform>().sizeDelta = new Vector2(newMapPosX, daMap.GetComponent<RectTransform>().sizeDelta.y);

			// Destroy decos outside the map borders
			foreach(GameObject deco in mapComp.decorations) {
				if(deco.transform.localPosition.x > newMapPosX + MAP_DECO_MARGIN) {
					Destroy(deco);
				}
			}
		}

		// Download dynamic images
		if(campaign.campaignDef.isDynamic) {
			DynamicCampaignAsset dynaCampaign = campaign.campaignDef as DynamicCampaignAsset;

			string defaultIcon = dynaCampaign.deCampaign.defaultAdvIconURL;
			List<GameObject> icons = mapIcons;
			foreach(DynamicAdventureDef adv in dynaCampaign.adventures) {
				// Get url
				string iconURL = adv.deAdventure.mapIconUrl;
				if(string.IsNullOrEmpty(iconURL)) {
					iconURL = defaultIcon;
				}
				// The SKU placeholder is replaced before the path is used as both the cache key
				// and the download address.
				iconURL = iconURL.Replace("{{SKUID}}", dynaCampaign.skuID);
				string fullPath = "https://static-api.assets.example/appdocs/8/assets/assets/" + iconURL;
							
				// Download
				LocalStorageBackedHttpDataLoader dataLoader = new LocalStorageBackedHttpDataLoader(fullPath, GameController.Instance.StartCoroutine, null)
					.SetUp(ContentEncoding.Identity, ContentEncoding.Identity, true, 10);

				// This callback runs later and uses the icons list built in this call. If the map
				// was rebuilt and this icon destroyed in the meantime, Unity's null check is true
				// and the texture is destroyed instead of being kept.
				cache.Get(iconURL, CACHE_TIME_MINUTES, dataLoader).Then(bytes => {
					Texture2D tex = new Texture2D(1, 1, TextureFormat.ARGB32, false);
					tex.LoadImage((byte[])bytes);
					int index = dynaCampaign.adventures.IndexOf(adv);
					GameObject icon = icons[index];
					if(icon == null) {
						Destroy(tex);
						return;
					}
					dynamicTextures.Add(tex);
					MapIcon mapIcon = icon.GetComponent<MapIcon>();
					mapIcon.iconImg.enabled = false;
					mapIcon.dynamicImg.enabled = true;
					mapIcon.dynamicImg.texture = tex;
				}, reason => {
					Debug.Log("cache.Get error " + fullPath);
				});
			}
		}
	}

	private void UpdateMapIcons() {
		int count = 0;

		foreach(AdventureData adv in campaign.adventureData) {
			GameObject icon = mapIcons[count];
			MapIcon mapIcon = icon.GetComponent<MapIcon>();
			mapIcon.SetAdventure(campaign, adv);
			mapIcon.gameObject.SetActive(true);
			count++;
		}
	}

	public void MapIconClicked(MapIcon mapIcon) {
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK2, 1.0f);

		// Stored on the campaign so the next SetCampaign scrolls back to this adventure.
		campaign.lastSelectedAdvID = mapIcon.advData.adventureID;


		Menus.Instance.playModeMenu.ShowAdventure(mapIcon.advData.adventureID);
	}

	public override void BackClicked() {
		Hide();
	}

	public void ToTownClicked() {
		Menus.Instance.mainMenu.showingTown = true;
		
		Hide();
		
		// Hide CampaignPanel if it is shown
		if(Menus.Instance.IsMenuOnTop("CampaignPanel")) {
			Menus.Instance.campaignMenu.BackClicked();
		}
	}

    private void FocusLastSelectedMap(int advID) {
        mapIconFocus = null;

        // Usually adventurID isn't set to -1, but sometimes it happens, so let's be safe 
        if(advID == -1) {
            mapIconFocus = mapIcons[0].GetComponent<MapIcon>();
        } else {
            foreach(GameObject icon in mapIcons) {
                MapIcon mapIcon = icon.GetComponent<MapIcon>();
                if(mapIcon.advData.adventureID == advID) {
                    mapIconFocus = mapIcon;
                    continue;
                }
            }
        }

        if(mapIconFocus == null) {
            Debug.LogWarning("Could not find last selected adv map icon");
            return;
        }

		// Calc target pos
		Vector3 posDiff = mapIconFocus.transform.position - daMap.transform.position;
		// Moving the map to -posDiff.x would put the icon at world x 0; the screen-width term
		// shifts that slightly.
		mapTargetPos = -posDiff.x + Screen.width*screenWidthPercentage;

		float currNormalizedScrollPos = mapScrollRect.horizontalNormalizedPosition;

		// Cap pos to left and right of map
		mapScrollRect.horizontalNormalizedPosition = 0;
		float leftEnd = daMap.transform.position.x;

		if(mapTargetPos > leftEnd) {
			mapTargetPos = leftEnd;
		}

		mapScrollRect.horizontalNormalizedPosition = 1;
		float rightEnd = daMap.transform.position.x;

		if(mapTargetPos < rightEnd) {
			mapTargetPos = rightEnd;
		}

		mapScrollRect.horizontalNormalizedPosition = currNormalizedScrollPos;
		
		// Focus!
		focus = true;
	}

	protected override void Update() {
		base.Update();

        if(focus) {
			// Lerp position
			Vector3 newPos = new Vector3(Mathf.Lerp(daMap.transform.position.x, mapTargetPos, newAdvFocusSpeed * Time.deltaTime), daMap.transform.position.y, daMap.transform.position.z);
			daMap.transform.position = newPos;
			
			// Is focus over?
			if(Mathf.Abs(daMap.transform.position.x - mapTargetPos) < 0.001f) {
				focus = false;
			}
		}
	}

	/// <summary>
	/// Dragging cancels focus so the automatic scroll does not fight the user.
	/// </summary>
	public void UserBeginDragOnMap() {
		focus = false;
	}
}
