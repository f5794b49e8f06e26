/*
 * Shows a panel of placeholder images that copy the layout, sprite and color of a given list of
 * images. Each call is matched by StopCache, which hides the panel again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ScreenshotDummyMenu : MonoBehaviour {
    public List<Image> dummyImages = new List<Image>();
	

	public void StartCache(List<Image> imagesToCache)
	{
		gameObject.SetActive (true);


		// When too many images are passed, the error is only logged. The extra images are ignored
		// because the loop runs over dummyImages.
		if (imagesToCache.Count > dummyImages.Count) {
			Debug.LogError ("caching parameter error");
		}

		// Dummies with a matching source copy its layout and look. Any dummies left over are
		// disabled.
		for (int i = 0; i < dummyImages.Count; i++) {
			if (i < imagesToCache.Count) {
				dummyImages[i].enabled = true;
				dummyImages[i].rectTransform.anchoredPosition = imagesToCache[i].rectTransform.anchoredPosition;
				dummyImages[i].rectTransform.anchorMax = imagesToCache[i].rectTransform.anchorMax;
				dummyImages[i].rectTransform.anchorMin = imagesToCache[i].rectTransform.anchorMin;
				dummyImages[i].rectTransform.offsetMax = imagesToCache[i].rectTransform.offsetMax;
				dummyImages[i].rectTransform.offsetMin = imagesToCache[i].rectTransform.offsetMin;
				// The world position is set after the anchors and offsets, so it is the value that
				// decides where the dummy ends up.
				dummyImages[i].rectTransform.position = imagesToCache[i].rectTransform.position;
				dummyImages[i].sprite = imagesToCache[i].sprite;
				dummyImages[i].color = imagesToCache[i].color;
			} else {
				dummyImages[i].enabled=false;
			}
		}
	}

	public void StopCache()
	{
		gameObject.SetActive (false);
	}
}
