/*
 * Holds inspector references to dropdowns and level fields for adding monsters, defences and
 * heroes, with no behaviour of its own.
 */
using UnityEngine;

using UnityEngine.UI;

public class UnitDebugPanel : MonoBehaviour {

	public DropDownList addMonsterList;
	public InputField monsterLevelInput;

	public DropDownList addDefenceList;
	public InputField defenceLevelInput;

	public DropDownList addHeroList;
	public InputField heroLevelInput;
	public InputField heroSoulLevelInput;
	public InputField heroSkillLevelInput;
}
