/*
 * Skin armature that lends its textures to a bone of another armature. Start is empty, so nothing
 * happens until Setup is called; Setup builds this armature, hides all of its bones and puts the
 * swap texture on the parent bone, linking that bone's slot to this armature. End clears the
 * display and the slot link again.
 */
using DragonBones;
using UnityEngine;

public class DragonBonesArmatureSkinView : DragonBonesArmatureView
{
    public DragonBonesArmatureView parentArmature;
    public string parentBoneName;
    public string swapWithTextureName;
    public string swapWithTextureAtlas;
    public DragonBones.Armature unitPreviewParentArmature;
    private Bone attachBone;

    public override void Start() { }

    public void Setup()
    {
        this.Create();

        if (this.parentArmature != null || this.unitPreviewParentArmature != null)
        {
            DragonBonesManager manager = DragonBonesManager.Instance;
            // The preview armature wins when set; otherwise parentArmature must be non-null.
            Armature parentArmature = this.unitPreviewParentArmature == null ? this.parentArmature.armature : this.unitPreviewParentArmature;
            this.attachBone = parentArmature.GetBone(this.parentBoneName);
            // The cast throws if a different display type comes back;
            // DragonBoneArmatureWeaponThemeView.Create catches failures thrown from Setup.
            DragonBones.Display.UnityBoneDisplay display = (DragonBones.Display.UnityBoneDisplay)manager.factory.GetTextureDisplay(
                this.swapWithTextureName, this.swapWithTextureAtlas, float.NaN, float.NaN);

            foreach (var b in this.armature.GetBones(true))
            {
                b.Visible = false;
            }

            if (this.attachBone != null)
            {
                this.attachBone.Display = display;
                this.attachBone.Slot.setArmature(this.armature);
            }
            else
            {
                Debug.LogWarning("Bone not found: " + this.gameObject.transform.parent.gameObject.name + ":" + this.parentBoneName);
            }
        }
    }

    public void End()
    {
        if (this.attachBone != null)
        {
            this.attachBone.Display = null;
            this.attachBone.Slot.setArmature(null);
        }
    }
}
