using UnityEngine.UI;
using UnityEngine;

public class PlatformSpecificImage : MonoBehaviour {

	void Awake () {
		if (!TKProfileService.onKong && !TKProfileService.onNK) {
			this.gameObject.SetActive (false);
			return;
		}
			
		this.gameObject.SetActive (true);
		Image img = GetComponent<Image> ();


		if (img == null) {
			return;
		}

		if (TKProfileService.onKong) {
			img.sprite = DataAsset.Instance.def.globalAssets.currencySprites [2];
		} else if (TKProfileService.onNK) {
			img.sprite = DataAsset.Instance.def.globalAssets.currencySprites [3];
		}
	}
}
