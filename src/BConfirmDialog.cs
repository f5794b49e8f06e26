/*
 * A reusable dialog built on BMenu. Listeners are wired once in Awake. ShowYesNo or ShowOk fills
 * the message and labels, activates only that mode's buttons, calls Show and then places the back
 * button from the background's measured size. Each button handler hides the dialog, plays a click
 * and raises its own event. The back button raises whichever of the No or Ok events has
 * subscribers.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BConfirmDialog : BMenu{
	public GameObject resizeableBG;		//Stretchable background, used to position back button
	public Button backBtn;
	public Text descTxt;
	
	public Button yesBtn;
	public Button noBtn;
	public Button okBtn;
	
	public TextMeshProUGUI yesTxt;
	public TextMeshProUGUI noTxt;
	public TextMeshProUGUI okTxt;
	
    public delegate void YesClickedEventHandler();
    public event YesClickedEventHandler YesClickedEvent;
	
    public delegate void NoClickedEventHandler();
    public event NoClickedEventHandler NoClickedEvent;
	
    public delegate void OkClickedEventHandler();
    public event OkClickedEventHandler OkClickedEvent;
	
	void Awake(){
		yesBtn.onClick.AddListener(YesClicked);
		noBtn.onClick.AddListener(NoClicked);
		okBtn.onClick.AddListener(OkClicked);
		backBtn.onClick.AddListener(BackClicked);
		
		// The back button starts hidden.
		backBtn.gameObject.SetActive(false);
	}
	
	public void ShowYesNo(string message, string yesText = null, string noText = null){
		descTxt.text = message;
		
		// The localised default is written first and replaced only when a label is passed, so only
		// null falls back to the default.
		yesTxt.text = Localization.Instance.GetText("ConfirmDlg.YesBtn");
		if(yesText != null){
			yesTxt.text = yesText;
		}
		
		noTxt.text = Localization.Instance.GetText("ConfirmDlg.NoBtn");
		if(noText != null){
			noTxt.text = noText;
		}
		
		yesBtn.gameObject.SetActive(true);
		noBtn.gameObject.SetActive(true);
		okBtn.gameObject.SetActive(false);
		
		Show();
		
		// This runs after Show and the text changes because the back button's place is computed
		// from the background's current size.
		PositionBackBtn();
	}
	
	public void ShowOk(string message, string okText = null){
		descTxt.text = message;
		
		okTxt.text = Localization.Instance.GetText("ConfirmDlg.OkBtn");
		if(okText != null){
			okTxt.text = okText;
		}
		
		yesBtn.gameObject.SetActive(false);
		noBtn.gameObject.SetActive(false);
		okBtn.gameObject.SetActive(true);
		
		Show();
		
		PositionBackBtn();
	}

	public virtual void YesClicked(){
		Hide();
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK2);
		
		// Hide runs before the event, so a handler that shows the dialog again is not hidden
		// straight after.
		if(YesClickedEvent != null){
			YesClickedEvent();
		}
	}

	public virtual void NoClicked(){
		Hide();
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK2);
		
		if(NoClickedEvent != null){
			NoClickedEvent();
		}
	}
	
	public virtual void OkClicked(){
		Hide();
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK2);
		
		if(OkClickedEvent != null){
			OkClickedEvent();
		}
	}
	
	/// <summary>
	/// Unlike the other handlers, this one plays no sound. The choice depends on which events have
	/// subscribers rather than which mode is showing. No takes precedence, and nothing is raised if
	/// neither event has subscribers.
	/// </summary>
	public void BackClicked(){
		Hide();
		
		//Only one type of message in this dialog, call it's return handler
		if(NoClickedEvent != null){
			NoClickedEvent();
		}
		else if(OkClickedEvent != null){
			OkClickedEvent();
		}
	}
	
	protected void PositionBackBtn(){
		//Depends on dialog's anchors and pivots, so this code shouldn't break if anchors / pivots are changed.
		backBtn.gameObject.SetActive(true);
		Canvas.ForceUpdateCanvases();
		
		RectTransform resizeableBGRectTransform = resizeableBG.GetComponent<RectTransform>();
		RectTransform backBtnRectTransform = backBtn.GetComponent<RectTransform>();
		
		// Example: for a 400 by 240 background, the position is (200, (240 - 30) / 2 = 105). With
		// a centred anchor, that is the right edge and 15 units, a sixteenth of the height, below
		// the top.
		backBtnRectTransform.anchoredPosition = new Vector3(
			resizeableBGRectTransform.rect.width / 2,
			(resizeableBGRectTransform.rect.height - (resizeableBGRectTransform.rect.height / 8)) / 2,
			0);
	}
}
