/*
 * Menu that rebuilds one CampaignPane per available campaign on every Refresh, puts event panes
 * first, and opens the map menu either for a clicked pane or for a campaign ID passed to Open.
 */
using Facebook.Unity;
using Secure;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CampaignPanel : Menu
{
    public Button backBtn;
    public GameObject content;
    public CampaignPane campPanePrefab;
	public TextMeshProUGUI lblTitle;

    List<CampaignPane> campaigns = new List<CampaignPane>();

    private void Awake()
    {
		lblTitle.text = Localization.Instance.GetText("CampaignDlg.Title", null);
        backBtn.onClick.AddListener(BackClicked);
        // Keeps the template hidden; clones copy its inactive state, which lets AddCampPane set
        // their data before they wake.
        campPanePrefab.gameObject.SetActive(false);
    }
	
    public void Open(int openCampaignID = -1)
    {
        SoundManager.PlaySFX(AudioEffectType.UI_OPENCAMPAIGN);
        Show();
        Refresh();
        // -1 means no direct jump; otherwise the map opens only if a pane with that ID exists and
        // its campaign is unlocked.
        if(openCampaignID != -1)
        {
            foreach(CampaignPane cp in campaigns)
            {
                if(cp.CampaignData.campaignID == openCampaignID && cp.CampaignData.IsCampaignUnlocked())
                {
                    Menus.Instance.mapMenu.Open(cp.CampaignData.campaignID);
                }
            }
        }
    }

    public override void BackClicked()
    {
        Hide();
    }
	
	private CampaignPane AddCampPane(CampaignData campaign)
    {
        CampaignPane campPane = GameObject.Instantiate(campPanePrefab);
        // The clone is still inactive here, so its Awake and OnEnable, which read the campaign,
        // run only when SetActive(true) follows.
        campPane.SetCampaign(campaign);
        // Passing false keeps the prefab's local layout values instead of preserving its world
        // position.
        campPane.transform.SetParent(content.transform, false);
        campPane.gameObject.SetActive(true);
        campPane.CampPaneClickedEvent += CampPaneClicked;
        return campPane;
    }

    void CheckAndAddPanesForCampaigns() {
        // Every call destroys all existing panes and builds new ones, so their timers and event
        // subscriptions start afresh.
        foreach (CampaignPane cp in campaigns) {
            GameObject.Destroy(cp.gameObject);
        }
        campaigns = new List<CampaignPane>();
        List<CampaignData> camps = PlayerProfile.Instance.validCampaignData;
        foreach (CampaignData c in camps) {
            // Campaigns that fail IsAvailable get no pane.
            if (c.IsAvailable()) {
                campaigns.Add(AddCampPane(c));
            }
        }
    }

    public void Refresh()
    {
		// Validation runs before validCampaignData is read to build the panes.
		PlayerProfile.Instance.ValidateDynamicCampaigns();
        CheckAndAddPanesForCampaigns();

        for (int i = campaigns.Count - 1; i >= 0; i--) {
            CampaignPane pane = campaigns[i];
            if (pane.gameObject == null || pane.deleteMe) {
                campaigns.Remove(pane);
            }
        }

        
        // Each event pane is moved to the top in list order, so events A then B end up with B
        // first and A second, both above the adventure panes.
        foreach (CampaignPane c in campaigns) {
            if (c.CampaignData.IsEvent) {
                c.gameObject.transform.SetAsFirstSibling();
            }
        }
	}
	
	private void CampPaneClicked(CampaignPane cp){
        //Open the paths menu
        Menus.Instance.mapMenu.Open(cp.CampaignData.campaignID);
    }
}
