/*
 * Makes an object follow a named bone of a DragonBones armature each frame, placing it at the bone
 * position plus an offset turned by the bone's rotation. The static GetTransform does the same
 * calculation once, for a spawn point, without any facing logic. Update mirrors the offset when
 * the owning unit faces left.
 */
using UnityEngine;

public class BMatchBonePositionView : MonoBehaviour
{
    public string boneName;
    public DragonBonesArmatureView armature;
    public Vector3 offset;
    private BUnitView _unitView;
    private BUnitView UnitView
    {
        get
        {
            // Looks up the BUnitView above the armature once and caches it for later calls.
            if (this._unitView == null)
            {
                this._unitView = this.armature.GetComponentInParent<BUnitView>();
            }
            return _unitView;
        }
    }

    private bool IsFacingRight()
    {
        return this.UnitView.IsFacingRight();
    }

    public static void GetTransform (out Vector3 outPos, out Quaternion outRot, string boneName,
        DragonBonesArmatureView armature, Vector3 offset)
    {
        float boneRot = armature.GetBoneRot(boneName) * Mathf.Rad2Deg;
        Quaternion rot = Quaternion.Euler(0, 0, -boneRot);
        Vector3 offsetRotated = rot * offset;
        // The rotated offset is moved 0.01 lower on z so the attached object does not sit at the
        // bone's own depth.
        offsetRotated.z -= 0.01f;
        outPos = armature.GetBonePos(boneName, Vector3.zero) + offsetRotated;
        outRot = rot;
    }

    public void Update ()
    {
        if (this.armature == null)
        {
            return;
        }

        if (!this.armature.HasBone(this.boneName))
        {
            return;
        }

        float boneRot = armature.GetBoneRot(this.boneName) * Mathf.Rad2Deg;
        // Example facing left with the bone at 30 degrees: rot is +30 and an offset (1, 0, 0)
        // becomes (-1, 0, 0) before rotating; the last step then sets local z to -30.
        Quaternion rot = Quaternion.Euler(0, 0, this.IsFacingRight() ? -boneRot : boneRot);

        Vector3 rotOffset = offset;
        if (!this.IsFacingRight())
        {
            rotOffset.x *= -1;
        }

        Vector3 offsetRotated = rot * rotOffset;
        offsetRotated.z -= 0.01f;
        this.transform.localRotation = rot;
        this.transform.position = armature.GetBonePos(this.boneName, Vector3.zero) + offsetRotated;

        if (!this.IsFacingRight())
        {
            this.transform.localEulerAngles = new Vector3(0, 0, -this.transform.localEulerAngles.z);
        }
    }
}
