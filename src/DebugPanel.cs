/*
 * Holds the widgets a debug screen is built from, all assigned in the inspector. They cover input
 * fields for currencies, lord and feast-hall values and mission points, and dropdowns paired with
 * level fields for weapons, armor, skill scrolls and soul stones. It also holds lists of section
 * objects and tab toggles. Only fields are declared here; the private enum names seven tabs and
 * currentTab records which one is selected.
 */
using Secure;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class DebugPanel : MonoBehaviour
{
	private enum DebugTab
	{
		Currencies = 0,
		Items = 1,
		PvE = 2,
		PvP = 3,
		Units = 4,
		Shop = 5,
		Menus = 6,
	}

	public InputField goldInput;
	public InputField tpInput;
	public InputField artisanPointsInput;
	public InputField metalInput;
	public InputField skillPointsInput;
	public InputField foodInput;
	public InputField componentInput;
	public Toggle reverseAdvCompleted;

	public DropDownList weaponList;
	public InputField weaponLevelInput;
	public DropDownList armorList;
	public InputField armorLevelInput;

	public Toggle ancientSkillScroll;
	public DropDownList skillScrollList;

	public InputField soulStoneInput;
	public DropDownList soulStoneList;

	public InputField lordLevelInput;
	public InputField lordXPInput;
	public InputField feastHallLevelInput;
	public InputField heroicPointsInput;

	public InputField missionCompletePointsInput;
	public ScrollRect scrollContainer;

	public List<GameObject> sections = new List<GameObject>();
	public List<Toggle> tabButtons = new List<Toggle>();

	private DebugTab currentTab;

}
