/*
 * Lists every shop item on the Potion tab. Open destroys the previous panes and builds fresh ones
 * from the data asset before showing the menu. Back only hides it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using SmartLocalization;

public class PotionShopMenu : Menu 
{
	public Button backBtn;
	public ShopPotionPane shopPotionPanePrefab;
	public GameObject shopContainer;
	public TextMeshProUGUI titleTxt;
	
	private List<ShopPotionPane> shopPotionPanes;
	
	private void Awake() {
		titleTxt.text = Localization.Instance.GetText("PotionShopMenu.Title");
		backBtn.onClick.AddListener(BackClicked);
	}
	
	public void Open() {
		CreateShopPanes();
		Show();
	}
	
	private void ClearShopPanes() {
		foreach (Transform child in shopContainer.transform) {
			// Unity's Destroy takes effect at the end of the frame, so removing children here does
			// not disturb the loop over the transform.
			Destroy(child.gameObject);
		}
	}
	
	private void CreateShopPanes() {
		ClearShopPanes();
		
		shopPotionPanes = new List<ShopPotionPane>();
		
		foreach (ShopItemDef shopItemDef in DataAsset.Instance.def.shopItems) {
			if (shopItemDef.shopTab == ShopTab.Potion) {
				ShopPotionPane shopPane = Instantiate(shopPotionPanePrefab);
				GameObject shopPaneObj = shopPane.gameObject;
				shopPaneObj.transform.SetParent(shopContainer.transform, false);
				shopPane.Init(shopItemDef);
				shopPotionPanes.Add(shopPane);
			}
		}
	}
	
	public override void BackClicked() {
		Hide();
	}
}
