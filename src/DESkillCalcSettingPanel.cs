/*
 * Edits a SkillCalcSetting through three input fields. DataBind shows the setting's values and
 * keeps a reference to the object, and BindToModel later parses the fields back into that same
 * object.
 */
using UnityEngine;
using UnityEngine.UI;
using Renromex;


public class DESkillCalcSettingPanel : MonoBehaviour {

	public InputField txtBaseValue;
	public InputField txtSkillLevelMod;
	public InputField txtUnitLevelMod;

	SkillCalcSetting setting;

	#region building
	public void DataBind(SkillCalcSetting setting)
	{
		this.setting = setting;
		
		txtBaseValue.text = setting.baseValue.ToString();
		txtSkillLevelMod.text = setting.skillLevelMod.ToString();
		txtUnitLevelMod.text = setting.unitLevelMod.ToString();
	}

	/// <summary>
	/// Needs an earlier DataBind. Text that can't be parsed leaves the old value and adds an error
	/// to the validator, and no range limits are applied.
	/// </summary>
	public void BindToModel(DataValidator v)
	{
		setting.baseValue = v.ValidateFloat("baseValue", setting.baseValue, txtBaseValue.text);
		setting.skillLevelMod = v.ValidateFloat("skillLevelMod", setting.skillLevelMod, txtSkillLevelMod.text);
		setting.unitLevelMod = v.ValidateFloat("unitLevelMod", setting.unitLevelMod, txtUnitLevelMod.text);
	}
	#endregion
}
