/*
 * Only holds inspector references to two input fields and a drop-down list, with no behaviour of
 * its own.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Random = UnityEngine.Random;
using NinjaLimits;
using Beebyte.Obfuscator;

public class BoosterDebugPanel : MonoBehaviour 
{
    public InputField BoosterLevelInput;
	public InputField BoosterAmountInput;
	public DropDownList rarityList;
}
