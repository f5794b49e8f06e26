/*
 * Shows a star count as a single sprite picked from starImgArray, and hides the object when the
 * count is below one.
 */
using System.Collections.Generic;
using Renromex.Adonis;
using UnityEngine;
using UnityEngine.UI;

public class StarDisplay : MonoBehaviour
{
	public List<Sprite> starImgArray; 
	public Image starImg;

	private int starCount;
	
	public void SetStars(int howMany)
	{
		starCount = howMany;
		if (starCount < 1)
		{
			Hide();
			return;
		}
		Show();
		
		// Counts start at 1, so 3 stars use sprite index 2.
		int starIndex = starCount - 1;
		starImg.sprite = starImgArray[starIndex];
	}

	public void AddStar()
	{
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
