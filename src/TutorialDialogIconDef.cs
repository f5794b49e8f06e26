using UnityEngine;

/// <summary>
/// A dialog icon
/// </summary>
[System.Serializable]
public class TutorialDialogIconDef
{
	public string locKey; //short description of the icon..
	public BDialogIcon leftIcon;
	public BDialogIcon rightIcon;
} //end class
