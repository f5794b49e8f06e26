/*
 * Holds the title, icon and hero bubble for one category slot of the recipe list.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CategoryBanner : MonoBehaviour 
{
	//-----------------------
	public TMPro.TextMeshProUGUI titleTxt;
	public Image categoryIcon;

	public CraftingBubble bubble;
}
