using UnityEngine;
public class ReporterMessageReceiver : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	void OnHideReporter(){//called when reporter hide button is tapped
	}
	void OnShowReporter(){ //called when reporter show button is tapped
	}
	
	void OnLog (Reporter.Log log) {
	}
	
}
