/*
 * Serializable pairing of a damage type with a bonus value, plus a factory that fills both fields.
 */
using System;
using System.Xml.XPath;
using UnityEngine;

[Serializable]
public class DamageTypeBonus
{
	public static DamageTypeBonus Create(DamageType damageType, float value)
	{
		return new DamageTypeBonus
		{
			damageType = damageType,
			value = value
		};
	}

	public DamageType damageType;

	public float value;
}
