/*
 * Groups and converts DamageType values. Single types stand for themselves, while the group values
 * Elements, Magic, PhysicalAndElements, All and AllResistances expand into member types through a
 * static map and lists that are built lazily and shared by every caller. IsType uses those groups
 * to test whether one type falls under another. The remaining methods translate to resist types,
 * skill stat types and localized names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DamageTypeUtil
{
	/// <summary>
	/// Built on the first GetDamageTypes call and kept for the life of the process.
	/// </summary>
	private static Dictionary<DamageType, DamageType[]> _damageTypeMap;
	private static List<DamageType> _allElementTypes;
	private static List<DamageType> _physicalAndElementsTypes;

	public static DamageType FromResType(ResistType resType)
	{
		switch (resType)
		{
			// Resist names differ from damage names: armor maps to Physical and ice to Cold.
			case ResistType.armor: return DamageType.Physical;
			case ResistType.fire: return DamageType.Fire;
			case ResistType.ice: return DamageType.Cold;
			case ResistType.lightning: return DamageType.Lightning;
			case ResistType.poison: return DamageType.Poison;
			case ResistType.light: return DamageType.Light;
			case ResistType.shadow: return DamageType.Shadow;
			case ResistType.stun: return DamageType.Stun;
			default:
				Debug.LogError("Unable to convert " + resType);
				return DamageType.None;
		}
	}

	public static DamageType[] GetDamageTypes(DamageType damageType)
	{
		if (_damageTypeMap == null)
		{
			_damageTypeMap = new Dictionary<DamageType, DamageType[]>();
			_damageTypeMap[DamageType.Physical] = new[] { DamageType.Physical };
			_damageTypeMap[DamageType.Lightning] = new[] { DamageType.Lightning };
			_damageTypeMap[DamageType.Fire] = new[] { DamageType.Fire };
			_damageTypeMap[DamageType.Cold] = new[] { DamageType.Cold };
			_damageTypeMap[DamageType.Poison] = new[] { DamageType.Poison };
			_damageTypeMap[DamageType.Light] = new[] { DamageType.Light };
			_damageTypeMap[DamageType.Shadow] = new[] { DamageType.Shadow };
			_damageTypeMap[DamageType.Stun] = new[] { DamageType.Stun };
			_damageTypeMap[DamageType.TrueDamage] = new[] { DamageType.TrueDamage };
			// Elements and Magic expand to the same six elemental types. All adds Physical and
			// TrueDamage but not Stun, while AllResistances adds Stun but neither Physical nor
			// TrueDamage.
			_damageTypeMap[DamageType.Elements] = new[] { DamageType.Lightning, DamageType.Fire, DamageType.Cold, DamageType.Poison, DamageType.Light, DamageType.Shadow };
			_damageTypeMap[DamageType.PhysicalAndElements] = new[] { DamageType.Physical, DamageType.Lightning, DamageType.Fire, DamageType.Cold, DamageType.Poison, DamageType.Light, DamageType.Shadow };
			_damageTypeMap[DamageType.All] = new[] { DamageType.TrueDamage, DamageType.Physical, DamageType.Lightning, DamageType.Fire, DamageType.Cold, DamageType.Poison, DamageType.Light, DamageType.Shadow };
			_damageTypeMap[DamageType.Magic] = new[] { DamageType.Lightning, DamageType.Fire, DamageType.Cold, DamageType.Poison, DamageType.Light, DamageType.Shadow };
			_damageTypeMap[DamageType.AllResistances] = new[] { DamageType.Lightning, DamageType.Fire, DamageType.Cold, DamageType.Poison, DamageType.Light, DamageType.Shadow, DamageType.Stun };
		}
		
		// None has no entry, so passing it, or any other unmapped value, throws
		// KeyNotFoundException from the dictionary indexer.
		return _damageTypeMap[damageType];
	}

	// Compares to damagetypes to check if they are the same or if one is a collection of the other.
	public static bool IsType(DamageType a, DamageType b)
	{
		// Only the second argument is treated as a group: IsType(Fire, Elements) is true, but
		// IsType(Elements, Fire) falls through to false.
		if (a == b)
			return true;

		if (b == DamageType.All)
			return IsAllType(a);

		if (b == DamageType.PhysicalAndElements)
			return IsPhysicalOrElementType(a);

		if (b == DamageType.Elements || b == DamageType.Magic)
			return IsElementType(a);

		return false;
	}

	public static bool IsElementType(DamageType damageType)
	{
		return Elements.Contains(damageType);
	}

	public static bool IsAllType(DamageType damageType)
	{
		return damageType != DamageType.None && damageType != DamageType.Stun;
	}

	public static bool IsPhysicalOrElementType(DamageType damageType)
	{
		return PhysicalAndElementsTypes.Contains(damageType);
	}

	public static List<DamageType> Elements
	{
		get
		{
			// The same list instance is returned on every call, so anything that adds to or
			// removes from it changes the result for every later caller.
			if (_allElementTypes == null)
			{
				_allElementTypes = new List<DamageType>();
				_allElementTypes.AddRange(new[] { DamageType.Lightning, DamageType.Fire, DamageType.Cold, DamageType.Poison, DamageType.Light, DamageType.Shadow });
			}

			return _allElementTypes;
		}
	}

	public static List<DamageType> PhysicalAndElementsTypes
	{
		get
		{
			if (_physicalAndElementsTypes == null)
			{
				_physicalAndElementsTypes = new List<DamageType>();
				// Same members as the PhysicalAndElements map entry in a different order;
				// IsPhysicalOrElementType only checks membership.
				_physicalAndElementsTypes.AddRange(new[] { DamageType.Lightning, DamageType.Fire, DamageType.Cold, DamageType.Poison, DamageType.Light, DamageType.Shadow, DamageType.Physical });
			}

			return _physicalAndElementsTypes;
		}
	}

	public static String CombatFormat(DamageType resType)
	{
		// Physical is shown under the Armor key in combat text, whereas DamageTypeToString below
		// uses the enum name for every type.
		if (resType == DamageType.Physical)
			return Localization.Instance.GetText("Enum.DamageType.Armor");

		return Localization.Instance.GetText("Enum.DamageType." + resType);
	}

	public static String DamageTypeToString(DamageType resType)
	{
		return Localization.Instance.GetText("Enum.DamageType." + resType);
	}

	public static SkillStatsType ConvertToSkillStatsTypeRes(DamageType damageType)
	{
		switch (damageType)
		{
			case DamageType.Physical: return SkillStatsType.IncArmor;
			case DamageType.Fire: return SkillStatsType.IncFireRes;
			case DamageType.Cold: return SkillStatsType.IncIceRes;
			case DamageType.Lightning: return SkillStatsType.IncLightingRes;
			case DamageType.Poison: return SkillStatsType.IncPoisonRes;
			case DamageType.Light: return SkillStatsType.IncLightRes;
			case DamageType.Shadow: return SkillStatsType.IncShadowRes;
			case DamageType.Stun: return SkillStatsType.IncStunRes;
			default:
				// Group values and None land here, log an error and come back as IncArmor.
				Debug.LogError("Invalid type");
				return SkillStatsType.IncArmor;
		}
	}
}
