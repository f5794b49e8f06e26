/*
 * Shows a small badge for a hero's current activity: an icon while defending a tower, or a
 * countdown while on a heroic mission. SetUnit or OnEnable refresh the badge, and while it is
 * enabled UpdateTimer runs every second to redraw the countdown.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroStatusVis : MonoBehaviour {

	public List<Sprite> activitySprites;
	public UnityEngine.UI.Image activityImg;
	public GameObject timerObj;
	public TMPro.TextMeshProUGUI timerTxt;

	//the current hero
	private Unit 			unit;
	//the current mission to check on
	private HeroicMission mission;

	public bool disabled;

	public void SetUnit ( Unit unit ) {
		this.unit = unit;
		// The mission is cleared so a timer from the previous unit is never shown.
		mission = null;
		UpdateVis();
	}
	void OnEnable(){
		InvokeRepeating( "UpdateTimer", 1, 1);
		UpdateVis();
	}
	void OnDisable(){
		CancelInvoke ("UpdateTimer");
	}
	/// <summary>
	/// Hides the whole badge when disabled, when there is no unit, or for any activity without a
	/// case.
	/// </summary>
	public void UpdateVis() {
		if ( disabled || unit == null ) {
			this.gameObject.SetActive( false );
			return;
		}
		this.gameObject.SetActive(true);
		activityImg.enabled = false;
		timerObj.SetActive( false );

		ActivityStatusType activityStatusType = Secure.PlayerProfile.Instance.GetActivityStatus( unit );
		switch ( activityStatusType ) {
		case ActivityStatusType.None:

			this.gameObject.SetActive( false );
			
			break;
		case ActivityStatusType.DefendingTower:

			this.gameObject.SetActive( true );
			activityImg.enabled = true;
			// The sprite list is indexed by the enum's integer value.
			activityImg.sprite = activitySprites[ (int)activityStatusType ];

			break;
	
		case ActivityStatusType.HeroicMission:

			this.gameObject.SetActive( true );
			timerObj.SetActive( true );
			mission = Secure.PlayerProfile.Instance.heroicMissions.GetMissionHeroIsOn( unit.unitCode );
			UpdateTimer();
			
			break;
		default :
			
			this.gameObject.SetActive( false );
			
			break;
		}
	}

	public void UpdateTimer () {
		// Returns early when the hero has no mission, as with every activity other than a heroic
		// mission.
		if ( mission == null ) return;

		System.TimeSpan span = mission.GetTimeUntilCompletetion();
		// Under an hour shows minutes and seconds, so 5m3s becomes "05:03"; otherwise hours are
		// added, so 1h5m3s becomes "1:05:03".
		if ( span.Hours == 0 ) 
			timerTxt.text = string.Format("{0:00}:{1:00}", span.Minutes, span.Seconds);
		else
			timerTxt.text = string.Format("{0:0}:{1:00}:{2:00}", span.Hours, span.Minutes, span.Seconds );	
	}
}
