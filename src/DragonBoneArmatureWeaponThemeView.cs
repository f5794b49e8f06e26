/*
 * Attaches weapon skins and weapon particle effects to an animated unit. Create makes one child
 * object per listed bone, each carrying a DragonBonesArmatureSkinView that swaps the theme's
 * texture onto that bone of the parent armature, and returns the skins. If any skin fails to set
 * up, the component is marked invalid and both AddWeaponEffect overloads then do nothing. Each
 * effect is spawned at the weapon bone, parented under the first weapon skin and given a follower
 * component that keeps it on that bone.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Renromex.Framework.Utils;

public class DragonBoneArmatureWeaponThemeView : MonoBehaviour
{
    public string skinThemeAtlas;
    public string theme;
    public List<string> skinnedBoneNames = new List<string>();
    public string path = "BattleWeapons";
    private bool valid = true;

    public void FixPath ()
    {
        // Removes every "_HD" in the path, e.g. "BattleWeapons_HD" becomes "BattleWeapons"; Create
        // always calls this first.
        this.path = this.path.Replace("_HD", string.Empty);
    }

    public List<DragonBonesArmatureSkinView> Create (DragonBones.Armature unitPreviewParentArmature = null)
    {
        FixPath();
        // With no atlas or no theme set, no skins are made and an empty list, not null, is
        // returned.
        if (this.skinThemeAtlas == string.Empty || this.theme == string.Empty)
        {
            return new List<DragonBonesArmatureSkinView>();
        }

        List<DragonBonesArmatureSkinView> skins = new List<DragonBonesArmatureSkinView>();
        DragonBonesArmatureView parentArmature = this.gameObject.GetComponent<DragonBonesArmatureView>();

        foreach (var boneName in this.skinnedBoneNames)
        {
            GameObject boneGo = new GameObject();
            boneGo.transform.SetParent(this.transform);
            Vector3 lscale = Vector3.one;
            // When this unit is mirrored by a negative x scale, each skin child gets an x scale of
            // -1 too.
            if (this.transform.localScale.x < 0)
            {
                lscale.x = -1;
            }
            boneGo.transform.localScale = lscale;
            boneGo.transform.localPosition = Vector3.zero;
            DragonBonesArmatureSkinView skin = boneGo.AddComponent<DragonBonesArmatureSkinView>();
            skin.parentArmature = parentArmature;
            // If a preview armature is given, the skin attaches to that armature instead of
            // parentArmature.
            skin.unitPreviewParentArmature = unitPreviewParentArmature;
            skin.swapWithTextureName = "skin/" + this.theme;
            skin.swapWithTextureAtlas = this.skinThemeAtlas;
            skin.armatureName = boneName;
            skin.skeletonName = this.skinThemeAtlas;
            skin.textureAtlasName = this.skinThemeAtlas;
            skin.path = this.path;
            skin.parentBoneName = boneName;
            try
            {
                skin.Setup();
            }
            catch (Exception _)
            {
                Debug.LogWarning("Weapon skin not found: " + this.theme);
                this.valid = false;
                return null;
            }
            skin.name = boneName;
            boneGo.layer = this.gameObject.layer;
            skins.Add(skin);
        }

        return skins;
    }

    public Transform AddWeaponEffect (DragonBonesArmatureView ownerArmature, Transform particlePrefab, Vector3 particleEffectOffset)
    {
        if (!this.valid)
        {
            return null;
        }

        if (particlePrefab != null)
        {
            Vector3 offsetZ = particleEffectOffset;
            // The 0.05 z shift goes into the spawn position, and the follower below gets the same
            // shifted offset, so both use one offset.
            offsetZ.z -= 0.05f;
            string boneName = "weapon";
            Vector3 particleOffset;
            Quaternion particleRot;
            BMatchBonePositionView.GetTransform(out particleOffset, out particleRot, boneName, ownerArmature, offsetZ);
            Transform particleInstance = GameObject.Instantiate(particlePrefab, particleOffset, particleRot);
            // Requires at least one entry in ownerArmature.weaponSkins; the effect is parented
            // under the first one.
            Transform skinPosition = ownerArmature.weaponSkins[0].transform;
            particleInstance.SetParent(skinPosition);
            BMatchBonePositionView particlePosition = particleInstance.gameObject.AddComponent<BMatchBonePositionView>();
            particlePosition.boneName = boneName;
            particlePosition.offset = particleEffectOffset;
            particlePosition.offset.z -= 0.05f;
            particlePosition.armature = ownerArmature;
            return particleInstance;
        }

        return null;
    }

    private void SetNestedLayer (Transform t, int layer)
    {
        if (!this.valid)
        {
            return;
        }

        t.gameObject.layer = layer;
        int l = t.childCount;
        for (int i = 0; i < l; i++)
        {
            this.SetNestedLayer(t.GetChild(i), layer);
        }
    }

    /// <summary>
    /// Preview variant: same placement, but through BMatchPreviewBonePosition, and the spawned
    /// effect with all its children is moved to the given layer before the follower is added; it
    /// returns nothing.
    /// </summary>
    public void AddWeaponEffect (UnitPreview ownerArmature, Transform particlePrefab, Vector3 particleEffectOffset, int layer)
    {
        if (!this.valid)
        {
            return;
        }

        if (particlePrefab != null)
        {
            Vector3 offsetZ = particleEffectOffset;
            offsetZ.z -= 0.05f;
            string boneName = "weapon";
            Vector3 particleOffset;
            Quaternion particleRot;
            BMatchPreviewBonePosition.GetTransform(out particleOffset, out particleRot, boneName, ownerArmature, offsetZ);
            Transform particleInstance = GameObject.Instantiate(particlePrefab, particleOffset, particleRot);
            Transform skinPosition = ownerArmature.weaponSkins[0].transform;
            particleInstance.SetParent(skinPosition);
            // Recurses through every descendant so the whole effect renders on the requested
            // layer.
            this.SetNestedLayer(particleInstance, layer);
            BMatchPreviewBonePosition particlePosition = particleInstance.gameObject.AddComponent<BMatchPreviewBonePosition>();
            particlePosition.boneName = boneName;
            particlePosition.offset = particleEffectOffset;
            particlePosition.offset.z -= 0.05f;
            particlePosition.armature = ownerArmature;
        }
    }
}
