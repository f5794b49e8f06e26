using System;
using UnityEngine;

/// <summary>
/// Implement this interface to allow spawning DragonBones particles on bones in an armature.
/// </summary>
public interface IDragonBonesArmature
{

	/// <summary>
	/// Get the position of a bone in the armature.
	/// </summary>
	/// <param name="targetPos"></param> Function will append this inputted vector with bone's x and y, and 0 for z.
	Vector3 GetBonePos(String boneName, Vector3 targetPos);
}
