/*
 * Every frame, places and rotates this object at a named bone of a DragonBonesArmature, plus an
 * offset that turns with the bone. The static GetTransform returns the same position and rotation
 * without moving anything.
 */
using UnityEngine;

public class BMatchBonePosition : MonoBehaviour 
{
	public string boneName;
	public DragonBonesArmatureView armature;
	public Vector3 offset;

	public static void GetTransform(out Vector3 outPos, out Quaternion outRot, string boneName, DragonBonesArmatureView armature, Vector3 offset)
	{
		// The multiplier converts radians to degrees, and the angle is negated before it becomes a
		// Z rotation.
		var angle = armature.GetBoneRot(boneName) * 57.29578f;
		var quaternion = Quaternion.Euler(0, 0, -angle);
		// Rotating the offset keeps it fixed relative to the bone, so an attachment point on a
		// swinging limb follows the limb's tip.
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
