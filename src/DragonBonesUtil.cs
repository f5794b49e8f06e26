/*
 * Holds a bone-position helper that ignores its arguments and always returns Vector3.zero.
 */
using UnityEngine;
using DragonBones.Objects;
using DragonBones.Armatures;
using DragonBones;

public class DragonBonesUtil
{
	public DragonBonesUtil() {}

	public static Vector3 GetBonePos(Armature armature, string boneName, Vector3 targetPos)
	{
		return Vector3.zero;
	}
}
