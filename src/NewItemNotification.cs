using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Secure;
using TMPro;

public class NewItemNotification : MonoBehaviour {

	public List<CollectableType> typesToNotify;
	public GameObject objectToHideShow;
    public Text newItemCountTxt;    //optional display, you can use one or the other...both won't hurt
    public TextMeshProUGUI newItemCountTxtPro;	//optional display, you can use one or the other...both won't hurt
	
	Hero forHero;

	bool isOn = true;	// this is so a page may globally turn on an off if emabled notification (so the page must passively control the notifications);

	public void SetIsOn(bool isOn){
		if(this.isOn==isOn){
			return;
		}
		this.isOn = isOn;
		DisplayNewCount ();
	}

	void OnEnable () {
		//sign in to the Changed event so we can get changes on the counts
		PlayerProfile.Instance.CollectableNewChangedEvent+=new PlayerProfile.CollectableNewChangedEventHandler(DisplayNewCount);	
		DisplayNewCount();			// and now update the display
	}

	// This MUST be here as all objects/event handlers are destroyed between play sessions in edit mode. 
	// When we sign into an event on an object dir sessions are destryoed but the event handler is still signed in
	// so we get one "extra notifcation" for each play session. So we MUST sign off when disabling
	void OnDisable () {
		PlayerProfile.Instance.CollectableNewChangedEvent-=new PlayerProfile.CollectableNewChangedEventHandler(DisplayNewCount);
	}

	public void SetForHero(Hero forHero)
	{
		this.forHero = forHero;
		DisplayNewCount ();
	}

	// switches the displayed count to reflect the count of new items the player profile knows about
	void DisplayNewCount()
	{
		if (!isOn) {
			objectToHideShow.SetActive (false);
			return;
		}
		
		if(forHero != null && !forHero.isOwned)
        {
			objectToHideShow.SetActive (false);
			return;
		}

        int count = PlayerProfile.Instance.GetNewCollectableCount(typesToNotify, forHero);

		// if there is no new count we hide the object
		if (count <=0) {
			objectToHideShow.SetActive (false);

        } else { // otherwise we show the notification and display it

			// now work out what text if any we will display with the notification
			objectToHideShow.SetActive (true);		// we want to display a count

			string displayCount = count.ToString ();

			if (count>9){	// then we will display a "9+"
				displayCount = "9+"; 
			}

            if (newItemCountTxt != null) {
                newItemCountTxt.text = displayCount;
            }
            if (newItemCountTxtPro != null) {
                newItemCountTxtPro.text = displayCount;
            }
        }
	}
}
