using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

//same as message popup displayer, but instead of displaying the tooltip on mouse
//it displays on pointer down and counts down 0.5f then shows. when you let go
//it auto hides the tooltip too!
public class TapAndHoldMessagePopupDisplayer : MonoBehaviour, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler {
	
	public Vector3 messagePopupOffset;
	public string titleStr;
	public string messageStr;
	public string titleLocStr; //if set it will override hard coded von titleStr 
	public string messageLocStr;//if set it will override hard coded von messageStr
	public bool active = true;

	bool disableDisplayedOnNextFrame = false;
	public bool isDisplayed = false;
	
	float pointerDownCountdownDuration = 0.5f;
	float pointerDownCountdown;
	bool btnDown;
	
	void Awake()
	{
		if(!string.IsNullOrEmpty(messageLocStr))
		{
			messageStr = Localization.Instance.GetText (messageLocStr);
		}
		if(!string.IsNullOrEmpty(titleLocStr))
		{
			titleStr = Localization.Instance.GetText (titleLocStr);
		}
	}

	public void OnPointerExit(PointerEventData data)
	{
		OnPointerUp (data);
	}

	public void OnPointerDown(PointerEventData data)
	{
		pointerDownCountdown = pointerDownCountdownDuration;
		btnDown = true;
	}

	public void OnPointerUp(PointerEventData data)
	{
		btnDown = false;
		
		if(isDisplayed)
		{
			HideMsg ();
		}
	}

	public void ShowMsg()
	{
		if(SceneManager.GetActiveScene().name != "MenusScene"){
			return;
		}
		
		if(!active)return;
		if(titleStr == null || titleStr == string.Empty){
			if(messageStr == null || messageStr == string.Empty){
				return;
			}
		}
		
		isDisplayed = true;
		Menus.Instance.messagePopup.gameObject.transform.position = new Vector3( gameObject.transform.position.x + messagePopupOffset.x, gameObject.transform.position.y + messagePopupOffset.y, gameObject.transform.position.z);
		Menus.Instance.messagePopup.ShowMessage(messageStr,titleStr,2f,2f);
	}
	
	public void HideMsg()
	{
		//to fix error when end play mode while button in tooltip down
		if(SceneManager.GetActiveScene().name == "NewBattle"){
			return;
		}
		
		disableDisplayedOnNextFrame = true;
		Menus.Instance.messagePopup.HideMessage ();
	}
	
	void Update()
	{
		if(btnDown && pointerDownCountdown > 0){
			pointerDownCountdown -= Time.deltaTime;
			//finally, after holding button down we show the message!
			if(pointerDownCountdown <= 0){
				ShowMsg();
			}
		}
		
		if(disableDisplayedOnNextFrame)
		{
			disableDisplayedOnNextFrame = false;
			isDisplayed = false;
		}
	}
}
