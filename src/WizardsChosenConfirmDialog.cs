using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>   <para>   Confirmation dialog for starting an attack on the map. Shows the estimated rewards
/// for the attack.  Event fired when user confirms the start of the attack.
/// </para>
///   <para>   User have the chance to cancel the start.  In this case the no event is fired. </para> </summary>
public class WizardsChosenConfirmDialog : Menu
{
	public TextMeshProUGUI descTxt;
	public Button yesBtn;
	public Button noBtn;
	public TextMeshProUGUI yesTxt;
	public TextMeshProUGUI noTxt;

	public BRewardItemsPanel rewardItemsPanel;


	private void Awake()
	{
		yesBtn.onClick.AddListener( YesClicked );
		noBtn.onClick.AddListener( NoClicked );
	}

	/// <summary> Show and wait for a yes/no from user. </summary>
	public void ShowYesNo( LootSet lootSet )
	{
		SoundManager.PlaySFX( AudioEffectType.UI_CLICK1 );

		// Change the desc to estimated rewards instead of stars required.
		descTxt.text = Localization.Instance.GetText( "HeroBattlesDlg.EstimatedRewards" );
		yesTxt.text = Localization.Instance.GetText( "ConfirmDlg.YesBtn" );
		noTxt.text = Localization.Instance.GetText( "ConfirmDlg.NoBtn" );

		yesBtn.gameObject.SetActive( true );
		noBtn.gameObject.SetActive( true );

		rewardItemsPanel.DisplayRewards( lootSet );

		Show();
	}

	public delegate void YesClickedEventHandler();
	public event YesClickedEventHandler YesClickedEvent;

	private void YesClicked()
	{
		Hide();
		SoundManager.PlaySFX( AudioEffectType.UI_CLICK2 );

		if ( YesClickedEvent != null )
			YesClickedEvent();
	}

	public delegate void NoClickedEventHandler();
	public event NoClickedEventHandler NoClickedEvent;

	private void NoClicked()
	{
		Hide();
		SoundManager.PlaySFX( AudioEffectType.UI_CLICK2 );

		if ( NoClickedEvent != null )
			NoClickedEvent();
	}

	/// <summary> Override </summary>
	public override void BackClicked()
	{
		Hide();

		if ( NoClickedEvent != null )
			NoClickedEvent();
	}
}
