/*
 * Follows a named bone of a UnitPreview in the same way as the armature version: the bone's radian
 * angle becomes a negated Z rotation, and the offset turns with it. The static GetTransform gives
 * the pose without moving anything.
 */
using UnityEngine;

public class BMatchPreviewBonePosition : MonoBehaviour 
{
	public string boneName;
	public UnitPreview armature;
	public Vector3 offset;
	
	public static void GetTransform(out Vector3 outPos, out Quaternion outRot, string boneName, 
		UnitPreview armature, Vector3 offset)
	{
		var angle = armature.GetBoneRot(boneName) * 57.29578f;
		var quaternion = Quaternion.Euler(0, 0, -angle);
		// The offset is rotated by the bone's rotation, so it stays in the bone's frame while the
		// bone turns.
		var rotatedOffset = quaternion * offset;
		// void rendering issue
		rotatedOffset.z -= 0.01f;
		outPos = armature.GetBonePos(boneName, Vector3.zero);
		outPos += rotatedOffset;
		outRot = quaternion;
	}
	
	public void Update()
	{
		var angle = armature.GetBoneRot(boneName) * 57.29578f;
		var quaternion = Quaternion.Euler(0, 0, -angle);
		var rotatedOffset = quaternion * offset;
		// void rendering issue
		rotatedOffset.z -= 0.01f;
		
		transform.localRotation = quaternion;
		transform.position = armature.GetBonePos(boneName, Vector3.zero);
		transform.position += rotatedOffset;
	}
}
