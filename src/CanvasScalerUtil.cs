/*
 * At aspect 1.8 or wider, e.g. 2340x1080, leans the canvas scaler's match toward width.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasScalerUtil : MonoBehaviour {

	public void Awake() {
		float deviceAspect = (float)Screen.width / (float)Screen.height;
		if (deviceAspect >= 1.8f) {
			CanvasScaler scaler = GetComponent<CanvasScaler>();
			scaler.matchWidthOrHeight = 0.35f;
		}
	}
}
