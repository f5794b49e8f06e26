/*
 * Serializable per-level stat made of an integer base plus a float increment per level, parsed
 * from text, written to and read from binary, and evaluated for a given level.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
[Serializable]
public class LevelValue
{
	public int baseValue;
	public float valuePerLevel;

	public LevelValue Clone()
	{
		return new LevelValue { baseValue = baseValue, valuePerLevel = valuePerLevel };
	}

	public static LevelValue Create(int baseValue, float valuePerLevel)
	{
		LevelValue lv = new LevelValue();
		lv.Init(baseValue, valuePerLevel);
		return lv;
	}
	
	public void Init(int baseValue, float valuePerLevel)
	{
		this.baseValue = baseValue;
		this.valuePerLevel = valuePerLevel;
	}

	/// <summary>
	/// Rounds up, so base 10 with 2.5 per level at level 3 gives 17.5 and returns 18.
	/// </summary>
	public int GetValue(int level)
	{
		return Mathf.CeilToInt((float)(baseValue + level * valuePerLevel));
	}

	/// <summary>
	/// Accepts "base" or "base+perLevel" with one trailing character dropped from the per-level
	/// part, so "10+2.5x" gives 10 and 2.5. Spaces are removed first, and empty text or "0" gives
	/// zeros.
	/// </summary>
	public static LevelValue Parse(string value)
	{
		LevelValue result = new LevelValue();

		if (value.Length == 0) return result;

		value = value.Replace(" ", string.Empty);

		if (value == "0") return result;

		string[] split = value.Split("+".ToCharArray());

		if (split.Length < 2)
		{
			result.baseValue = int.Parse(split[0], CultureInfo.InvariantCulture);
			return result;
		}

		string baseString = split[0];
		string perLevelString = split[1];
		perLevelString = perLevelString.Substring(0, perLevelString.Length - 1);

		result.baseValue = int.Parse(baseString, CultureInfo.InvariantCulture);
		result.valuePerLevel = float.Parse(perLevelString, CultureInfo.InvariantCulture);

		return result;
	}

	public void Write(BinaryWriter writer)
	{
		writer.Write(baseValue);
		writer.Write(valuePerLevel);
	}

	/// <summary>
	/// Reads in the same order that Write uses, an Int32 then a Single; version is not consulted.
	/// </summary>
	public void Read(BinaryReader reader, int version)
	{
		baseValue = reader.ReadInt32();
		valuePerLevel = reader.ReadSingle();
	}

	public bool IsEqual(LevelValue orig)
	{
		// Base values must match exactly, while per-level values need only match approximately.
		return orig.baseValue == baseValue && Mathf.Approximately(orig.valuePerLevel, valuePerLevel);
	}
}
