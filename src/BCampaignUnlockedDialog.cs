/*
 * Shows the dialog that announces a newly unlocked campaign after a win. Show fades out the
 * victory panel, fills the name, index and both icons from the campaign data, and hides OK. The
 * intro animation's event then reveals OK. Clicking OK fires the "Close" trigger, and the closing
 * animation's event plays a click and returns to the main menu with a win status.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BCampaignUnlockedDialog : MonoBehaviour
{
	public BGameControllerView gameControllerView;
	public Image imgCampaign;
	public Image imgLockedCampaign;
	public TextMeshProUGUI lblCampaignName;
	public TextMeshProUGUI lblCampaignIndex;
	public Button btnOk;
	public TextMeshProUGUI lblOk;
	public Animator animatorController;
	public TextMeshProUGUI lblTitle;
	
	public void Show( CampaignData campaignData )
	{
        lblTitle.text = Localization.Instance.GetText("Combat.CampaignUnlockedDlg.Title");
        lblOk.text = Localization.Instance.GetText("Combat.CampaignUnlockedDlg.OkBtn");
 
        gameControllerView.uiController.completePanelView.TransitionOut();
		gameObject.SetActive( true );
		lblCampaignName.text = campaignData.CampaignName;
		lblCampaignIndex.text = campaignData.campaignID.ToString();
		imgCampaign.sprite = campaignData.campaignDef.GetIconSprite();
		imgLockedCampaign.sprite = campaignData.campaignDef.GetLockedIconSprite();

		// OK stays hidden until the intro animation's event calls OnStartAnimationComplete.
		btnOk.gameObject.SetActive( false );
	}
	
	public void OnStartAnimationComplete()
	{
		btnOk.gameObject.SetActive( true );	
	}

	public void btnOkClicked()
	{
		animatorController.SetTrigger( "Close" );
		// Hiding the button right after setting the trigger stops a second click from firing
		// "Close" again while the close animation plays.
		btnOk.gameObject.SetActive( false );
	}

	public void OnEndAnimationComplete()
	{
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK2, 1f);
		gameControllerView.ReturnToMainMenu(AnalyticsManager.CombatStatus.Win);
	}
}
