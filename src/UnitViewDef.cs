/*
 * Holds the names, scale, colour, animator and skin data used to display a unit, and derives
 * skin-specific names from them. Skeleton and armature names get a suffix per skin, and the
 * armature scale is fixed when formatVersion is 1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UnitViewDef
{
	public string skeletonName;
	public string armatureName;
	public float armatureScale = 1.0f;
	public Color baseColor = Color.white;
	public string weaponEffectBone;
	public string weaponSkinAtlasTheme;
	public List<string> weaponSkinBoneNames;
	public RuntimeAnimatorController animator;
	public string tempCharacterSkin;
	public int formatVersion;
	public List<UnitSkin> ValidSkins;

	/// <summary>
	/// Both lists must be non-null, since AddRange rejects null. The copies are new lists, so
	/// adding or removing entries on one leaves the other intact.
	/// </summary>
	public UnitViewDef Clone()
	{
		UnitViewDef d = new UnitViewDef();
		d.skeletonName = skeletonName;
		d.armatureName = armatureName;
		d.weaponEffectBone = weaponEffectBone;
		d.armatureScale = armatureScale;
		d.weaponSkinAtlasTheme = weaponSkinAtlasTheme;
		d.weaponSkinBoneNames = new List<string>();
		d.weaponSkinBoneNames.AddRange(weaponSkinBoneNames);
		d.animator = animator;
		d.tempCharacterSkin = tempCharacterSkin;
		d.baseColor = baseColor;
		d.formatVersion = formatVersion;
		d.ValidSkins = new List<UnitSkin>();
		d.ValidSkins.AddRange(ValidSkins);
		return d;
	}

	/// <summary>
	/// E.g. skeletonName "hero" with Skin2 gives "hero_2" in GetSkeletonName; Normal and any
	/// unlisted skin add nothing.
	/// </summary>
	public string GetSkinPostfix(UnitSkin skin)
	{
		switch(skin)
		{
		case UnitSkin.Normal:
			return string.Empty;
		case UnitSkin.Skin1:
			return "_1";
		case UnitSkin.Skin2:
			return "_2";
		}

		return string.Empty;
	}

	public string GetSkeletonName(UnitSkin skin)
	{
		return skeletonName + GetSkinPostfix(skin);
	}

	public string GetArmatureName(UnitSkin skin)
	{
		return armatureName + GetSkinPostfix(skin);
	}

	/// <summary>
	/// Format version 1 ignores the armatureScale field and returns 0.625; any other version
	/// returns the field.
	/// </summary>
	public float GetArmatureScale()
	{
		if(formatVersion == 1)
		{
			return 0.625f;
		}
		else
		{
			return armatureScale;
		}
	}
}
