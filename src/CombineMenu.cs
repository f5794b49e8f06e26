/*
 * Runs the combine screen. Open picks a category from the target item's type, then gathers
 * boosters plus that category's inventory and sorts it, while LoadPanes builds one inventory pane
 * per frame. Clicking an inventory pane moves its item into the first empty combiner slot, after a
 * confirm dialog if it is equipped or defending; clicking a filled slot empties it. Every slot
 * change calls UpdateCombineVis to recompute cost and target XP, then FilterInventoryItems to hide
 * panes that may not be fed in. Update animates the XP bar toward the target, and CombineClicked
 * spends the gold, applies the combine and prunes consumed items.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Secure;
using Beebyte.Obfuscator;

public class CombineMenu : Menu 
{
    public Button backBtn;
	public TMPro.TextMeshProUGUI titleTxt;
	public Button combineBtn;
    public GameObject combineBtnGlow;
	public TMPro.TextMeshProUGUI combineCostTxt;
	public TMPro.TextMeshProUGUI combineLabel;
	public Image combineCostImg;
	public List<string> titleTexts;
	
	public TMPro.TextMeshProUGUI itemTitleTxt;
	public Image itemImg;
	public RawImage unitImg;
	public Image itemBGImg;
			
	public Image xpBarImg;
	public Slider addedXPSlider;
	public TMPro.TextMeshProUGUI itemLevelTxt;
	public TMPro.TextMeshProUGUI xpTxt;
	public GameObject glow;

	public Animator animator;
	
	public List<CombinerPane> combinerPanes;
	public Transform inventoryContentParent;
	public CombineInventoryPane combineInventoryPanePrefab;
	
	private CombineItem combineItem;
	private CombineMenuType currType;

	private List<CombineItem> inventoryItems;
	private List<CombineInventoryPane> inventoryItemPanes = new List<CombineInventoryPane>();

	public TMPro.TextMeshProUGUI lblCombine;
	public TMPro.TextMeshProUGUI lblItems;
	
	/// <summary>
	/// Starts at int.MaxValue so a combine attempted before any cost is computed fails the gold
	/// check and redirects to the shop.
	/// </summary>
	private int currGoldCost = int.MaxValue;

	/// <summary>
	/// startXP, targetXP and currTime drive the bar animation; currTime runs from 0 to 1 over
	/// xpTimeToTake seconds, and at 1 or more Update stops redrawing.
	/// </summary>
	private float startXP;
	private float targetXP;
	
	private float currTime;
	public float xpTimeToTake = 0.4f;

	/// <summary>
	/// Holds the item awaiting a yes from the confirm dialog; ConfirmAddToCombiners reads it.
	/// </summary>
	private CombineItem itemToAdd;
	
	private void Awake()
	{	
		lblCombine.text = Localization.Instance.GetText("CombineDlg.CombineBtn");
		lblItems.text = Localization.Instance.GetText("CombineDlg.Items");
		
		backBtn.onClick.AddListener(BackClicked);
	    combineBtn.onClick.AddListener(CombineClicked);
	    
	    foreach(CombinerPane combinerPane in combinerPanes)
	    {
	        combinerPane.ClickedEvent += CombinerPaneClicked;
	    }
	    xpTxt.gameObject.SetActive(false);
	}
	
	private void OnEnable()
	{
		// Started by name so the matching StopCoroutine by name in OnDisable can stop it; it reads
		// inventoryItems, so Open must fill that list first.
		StartCoroutine("LoadPanes");

		GameController.Instance.SetStateOfCharacterPreview(true);
	}
	
	private void OnDisable()
	{
		StopCoroutine("LoadPanes");

		if(GameController.Instance != null)
			GameController.Instance.SetStateOfCharacterPreview(false);
	}
	
	/// <summary>
	/// Adds at most one pane per frame: each pass finds the first item with no pane, creates it and
	/// yields, spreading instantiation over frames. The loop ends once the pane count reaches the
	/// item count.
	/// </summary>
	private IEnumerator LoadPanes()
	{
		while(inventoryItemPanes.Count < inventoryItems.Count)
		{
			foreach(CombineItem item in inventoryItems)
			{
				if(inventoryItemPanes.Find(pane => pane.item == item) == null)
				{
                    CombineInventoryPane pane = Instantiate(combineInventoryPanePrefab);
					pane.transform.SetParent(inventoryContentParent.transform, false);
					
					pane.ClickedEvent += InventoryPaneClicked;
					// Passes the target so the pane can show its bonus against it; visibility
					// follows the same rules as FilterInventoryItems.
					pane.SetItem(item, combineItem);
					pane.gameObject.SetActive(CanCombineItem(item));

					inventoryItemPanes.Add(pane);
					break;
				}
			}
			yield return null;
		}
	}
	
	public void Open(CombineItem forItem)
	{
		// The target's runtime type picks the category; a Unit that is neither Monster nor Defense
		// leaves currType as it was.
		string titleKey = string.Empty;
		if(forItem is Weapon)
		{
			currType = CombineMenuType.Weapons;
			titleKey = "CombineDlg.Title.CombineWeapons";
		}
		else if(forItem is Armor)
		{
			currType = CombineMenuType.Armor;
			titleKey = "CombineDlg.Title.CombineArmor";
		}
		else if(forItem is Unit)
		{
			Unit unit = (Unit)forItem;
			if(unit.unitType == UnitType.Monster)
			{
				currType = CombineMenuType.Monsters;
				titleKey = "CombineDlg.Title.CombineMonsters";
			}
			else if(unit.unitType == UnitType.Defense)
			{
				currType = CombineMenuType.Defenses;
				titleKey = "CombineDlg.Title.CombineMachines";
			}	
		}
		
		titleTxt.text = Localization.Instance.GetText(titleKey);
		// Must run before the sort, since DefaultSort compares bonus multipliers against
		// combineItem.
		SetCombineItem(forItem);

		foreach(CombineInventoryPane pane in inventoryItemPanes)
		{
			Destroy(pane.gameObject);
		}
		inventoryItemPanes.Clear();

		inventoryItems = GetInventoryForType();
		inventoryItems.Sort(DefaultSort);
		
		            
		Show();
		SoundManager.PlaySFX(AudioEffectType.UI_OPENARTISANS);

		// Clears slots left from an earlier opening; passing combineItem keeps the slot bonus
		// checks on the new target.
		ClearCombinerPanes();
		UpdateCombineVis();
		FilterInventoryItems();


        BNewTutorialManager.Instance.EnterCombineMenu();
	}

	public override void BackClicked()
	{
		Hide();
	}
		
	
	private List<CombineItem> GetInventoryForType()
	{
		// ConvertAll returns a new list, so the AddRange calls below never touch the profile's own
		// lists; boosters come first, then the category's items.
		List<CombineItem> availableItems = PlayerProfile.Instance.GetItemBoosters(currType).ConvertAll<CombineItem>(x => x);
		
		switch(currType)
		{
			case CombineMenuType.Weapons:
				availableItems.AddRange(PlayerProfile.Instance.weapons.ConvertAll<CombineItem>(x => x));
				break;
			case CombineMenuType.Armor:
				availableItems.AddRange(PlayerProfile.Instance.armors.ConvertAll<CombineItem>(x => x));
				break;
			case CombineMenuType.Monsters:
				availableItems.AddRange(PlayerProfile.Instance.monsters.ConvertAll<CombineItem>(x => x));
				break;
			case CombineMenuType.Defenses:
				availableItems.AddRange(PlayerProfile.Instance.towerDefenses.ConvertAll<CombineItem>(x => x));
				break;
		}
		
		return availableItems;
	}
	
	private void ClearCombinerPanes()
	{
		foreach(CombinerPane pane in combinerPanes)
		{
			pane.SetItem(null, combineItem);
		}
	}
	
	private void SetCombineItem(CombineItem forItem)
	{
		combineItem = forItem;
		
		if(forItem is Unit)
		{
			unitImg.gameObject.SetActive(true);
			itemImg.gameObject.SetActive(false);
			GameController.Instance.uiUnitPreview.Init(((Unit)forItem).unitCode, WeaponCode.None, UnitSkin.Normal);
			GameController.Instance.uiUnitPreview.Play();
		}
		else
		{
			unitImg.gameObject.SetActive(false);
			itemImg.gameObject.SetActive(true);
			itemImg.sprite = combineItem.Icon;
		}
		
		itemTitleTxt.text = combineItem.Name;
		itemBGImg.sprite = DataAsset.Instance.def.globalAssets.GetHeroRarityLargeBorderSprites((int)forItem.Rarity);
		
		// Both ends equal means the bar starts at the item's current XP with nothing to slide.
		startXP = targetXP = combineItem.Experience;
		currTime = 0.99f;
		UpdateCombineVis();
	}

	private void UpdateCombineVis()
	{
        combineBtnGlow.SetActive(false);
		// At max level nothing can be added: the bar is full, the preview is cleared, the button
		// is disabled, and currTime is set to 1 so Update leaves the display alone.
		if(combineItem.Level >= combineItem.MaxLevel)
		{
			xpBarImg.fillAmount = 1;
			addedXPSlider.value = 0;
			itemLevelTxt.text = Localization.Instance.GetFormatedText("CombineDlg.MaxItemLevel", "MaxLevel", combineItem.MaxLevel.ToString());
			itemLevelTxt.color = Color.white;
			
			combineCostTxt.text = "0";
			combineBtn.interactable = false;						
			startXP = targetXP = combineItem.Experience;
			currTime = 1;
            glow.gameObject.SetActive(false);
			return;
		}
		
		List<CombineItem> combinerItems = GetCurrCombinerItems();
		if(combinerItems.Count == 0)
		{
			combineCostTxt.text = "0";
            combineBtn.interactable = false;
            // Restarting from the currently shown XP lets the bar slide back from wherever it is
            // instead of jumping; Lerp clamps currTime to 1. Example: start 100, target 300,
            // currTime 0.5 gives a new start of 200.
            startXP = Mathf.Lerp(startXP, targetXP, currTime);
            targetXP = combineItem.Experience;
            currTime = 0;
            glow.gameObject.SetActive(false);
        }
		else
		{
            // With all six slots filled, the extra glow on the button lights.
            if (combinerItems.Count == 6)
            {
                combineBtnGlow.SetActive(true);
            }
            combineBtn.interactable = true;
            glow.gameObject.SetActive(true);
            // These locals shadow the fields, so the animation state below is reached through
            // this.; finalXP becomes the new target.
            int startXP = 0, finalXP = 0;
            currGoldCost = int.MaxValue;
            // The formula fills startXP, finalXP and currGoldCost by reference from the target,
            // the slotted items and the player's lord level.
            DataAsset.Instance.def.formulas.combineData.GetCombineLevelAndXPForItem(combineItem, combinerItems, (int)PlayerProfile.Instance.lordLevel, ref startXP, ref finalXP, ref currGoldCost);
            combineCostTxt.text = currGoldCost.ToString();

            this.startXP = Mathf.Lerp(this.startXP, targetXP, currTime);
            this.targetXP = finalXP;
            currTime = 0;
        }
	}
	
	protected override void Update()
	{

        // currTime grows by deltaTime/xpTimeToTake, so with 0.4 s at 60 fps each frame adds about
        // 0.042 and the slide takes about 24 frames.
        if (currTime < 1)
		{
			currTime += Time.deltaTime/xpTimeToTake;
			float xp = Mathf.Lerp(startXP, targetXP, currTime);
			
			// The level reached by the interpolated XP sets the display. If it is still the
			// current level, the bar shows the item's own progress. If it is a higher level, the
			// main bar empties and the level text turns green, leaving the added-XP slider to show
			// progress within the new level.
			int itemNewLevel = DataAsset.Instance.def.formulas.combineData.GetCombineLevelForXP((int)xp);
			if(itemNewLevel == combineItem.Level)
			{
				xpBarImg.fillAmount = DataAsset.Instance.def.formulas.combineData.GetCombineXPPerc(combineItem.Level, combineItem.Experience);
				itemLevelTxt.color = Color.white;
			}
			else
			{
				xpBarImg.fillAmount = 0;
				itemLevelTxt.color = Color.green;
			}
			
			// A preview at or above max level fills the slider and shows the max-level text.
			if(itemNewLevel >= combineItem.MaxLevel)
			{
				addedXPSlider.value = 1;
				itemLevelTxt.text = Localization.Instance.GetFormatedText("CombineDlg.MaxItemLevel", "MaxLevel", combineItem.MaxLevel.ToString());
			}
			else
			{
				addedXPSlider.value = DataAsset.Instance.def.formulas.combineData.GetCombineXPPerc(itemNewLevel, xp);
				itemLevelTxt.text = Localization.Instance.GetFormatedText("CombineDlg.ItemLevel", "Level", itemNewLevel.ToString());
			}
		}

    }
	
	public void CombineClicked()
	{
		// Cost is compared with the player's gold cast to int; if gold is short, the player is
		// sent to the gold shop instead.
		if(currGoldCost <= (int)PlayerProfile.Instance.gold)
		{
			PlayerProfile.Instance.CombineItems(combineItem, GetCurrCombinerItems());
			ClearCombinerPanes();
			
			// With the slots now empty this retargets to the item's new experience and resets
			// currTime; adding 0.99 leaves only the last step of the slide, so the bar nearly
			// snaps to the result. At max level currTime becomes 1.99 and nothing animates.
			UpdateCombineVis();
            currTime += 0.99f;
			
			// Panes of consumed items are destroyed first; the remaining ones are then re-filtered
			// against the item's new level.
			CheckForRemovedItems();
			FilterInventoryItems();
			
			animator.SetTrigger("CombineClicked");
			SoundManager.PlaySFX(AudioEffectType.UI_CRAFTING);
			SoundManager.PlaySFX(AudioEffectType.UI_LEVELUP);
		}
		else
		{
			GameController.RedirectToShop(CurrencyType.Gold);
		}
	}
	
	private void CheckForRemovedItems()
	{
		// Only a change in count triggers removal, and Except matches items by their equality; the
		// list is replaced either way, so later checks see the profile's current items.
		List<CombineItem> items = GetInventoryForType();
		if(inventoryItems.Count != items.Count)
		{
			List<CombineItem> removedItems = inventoryItems.Except(items).ToList();
			foreach(CombineItem removedUnit in removedItems)
			{
				CombineInventoryPane removedUnitPane = inventoryItemPanes.Find(pane => pane.item == removedUnit);
				if(removedUnitPane != null)
				{
					inventoryItemPanes.Remove(removedUnitPane);
					Destroy(removedUnitPane.gameObject);
				}
			}
		}
		inventoryItems = items;
	}
	
	private void FilterInventoryItems()
	{	
		foreach(CombineInventoryPane pane in inventoryItemPanes)
		{
			pane.gameObject.SetActive(CanCombineItem(pane.item));
		}
	}
	
	private bool CanCombineItem(CombineItem item)
	{
		// Excludes items above the target's level, the target itself, and items already in a slot;
		// equal level is allowed.
		if(item.Level > combineItem.Level)
			return false;
		if(item == combineItem)
			return false;
		if(combinerPanes.Find(pane => pane.GetItem() == item) != null)
			return false;
		return true;
	}
	
	private int DefaultSort(CombineItem a, CombineItem b)
	{
		// Orders by bonus multiplier descending, then by level descending; for example, a at 0.5
		// against b at 0 returns -1, so a comes first.
		float xPa = a.GetBonusMultiplier(combineItem);
		float xpB = b.GetBonusMultiplier(combineItem);

		if(xPa < xpB)
			return 1;
		else if(xPa > xpB)
			return -1;

		if(a.Level < b.Level)
			return 1;
		else if(a.Level > b.Level)
			return -1;

		return 0;
	}
	
	private void InventoryPaneClicked(CombineInventoryPane pane)
	{
		// A result of -1 means every slot is filled, and the click is ignored.
		int freeSlot = IsFreeCombinerSpace();
		if(freeSlot != -1)
		{
			if(pane.item is EquippableItem)
			{
				EquippableItem equippableItem = (EquippableItem)pane.item;
				// Equipped or tower-defending items wait in itemToAdd for the dialog's yes action
				// to add them, so answering no changes nothing.
				if(equippableItem.equippedOn != UnitCode.None)
				{
					//confirm
					itemToAdd = pane.item;
					UnitAsset unitAsset = DataAsset.Instance.def.GetUnit(equippableItem.equippedOn);
					Menus.Instance.confirmDialog.AddYesAction(ConfirmAddToCombiners);
					Menus.Instance.confirmDialog.ShowYesNo(Localization.Instance.GetFormatedText("CombineDlg.ConfirmCombineEquipped", "UnitName", unitAsset.UnitName));
					return;
				}
			}
			if(pane.item is Unit)
			{
				Unit unit = (Unit)pane.item;
				if(PlayerProfile.Instance.tower.IsDefendingTower(unit.unitCode, unit.uid))
				{
					//confirm
					itemToAdd = pane.item;

					Menus.Instance.confirmDialog.AddYesAction(ConfirmAddToCombiners);
					Menus.Instance.confirmDialog.ShowYesNo(Localization.Instance.GetText("CombineDlg.ConfirmCombineDefendingUnit"));
					return;
				}
			}

			if(pane.item is EquippableItem)
			{
				SoundManager.PlaySFX(AudioEffectType.UI_EQUIPWEAPON);
			}
			else if(pane.item is Unit)
			{
				SoundManager.PlaySFX(AudioEffectType.COMBAT_BEASTYELL);
			}
			
			// The slot is filled, the preview recomputed, and the inventory re-filtered so the
			// moved item's pane is hidden.
			combinerPanes[freeSlot].SetItem(pane.item, combineItem);
			UpdateCombineVis();
			
			FilterInventoryItems();
		}
	}
	
	private void ConfirmAddToCombiners()
	{
		SoundManager.PlaySFX(AudioEffectType.UI_EQUIPWEAPON);
		
		// Looks up the free slot again at confirm time rather than reusing the one found on click.
		int freeSlot = IsFreeCombinerSpace();
		combinerPanes[freeSlot].SetItem(itemToAdd, combineItem);
		UpdateCombineVis();
		
		FilterInventoryItems();
	}
	
	private int IsFreeCombinerSpace()
	{
		// Returns the index of the first empty slot in list order.
		int i = 0;
		foreach(CombinerPane pane in combinerPanes)
		{
			if(pane.GetItem() == null)
			{
				return i;
			}
			i += 1;
		}
		return -1;
	}
	
	private List<CombineItem> GetCurrCombinerItems()
	{
		// Skips empty slots, so the result holds only the filled ones in slot order; its Count
		// drives the button state and the six-slot glow.
		List<CombineItem> items = new List<CombineItem>();
		foreach(CombinerPane pane in combinerPanes)
		{
			CombineItem item = pane.GetItem();
			if(item != null)
			{
				items.Add(item);
			}
		}
		return items;
	}
	
	private void CombinerPaneClicked(CombinerPane pane)
	{
		// Clicking an empty slot does nothing.
		if(pane.GetItem() == null)
			return;
			
		SoundManager.PlaySFX(AudioEffectType.UI_UNSELECT1);
		pane.SetItem(null, combineItem);
		UpdateCombineVis();
		
		FilterInventoryItems();
	}
}
