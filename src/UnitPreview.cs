/*
 * Builds and animates a DragonBones preview of one unit, with its skin and weapon, and aims a
 * preview camera at it. Init and Clear store the unit, weapon and skin and call RefreshArmature.
 * RefreshArmature tears everything down in TidyUp and then rebuilds through CreateArmature,
 * SetupArmature and AddWeapon. Update advances the armature each frame and plays a victory pose
 * when triggerVictoryPose is set, then goes back to Idle after 0.75 seconds. GetBoneRot and
 * GetBonePos read bone transforms for other code.
 */
using Com.Norbenia.Utils;
using DragonBones;
using DragonBones.Display;
using DragonBones.Objects;
using DragonBones.Textures;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class UnitPreview : MonoBehaviour {

    private UnitCode unitCode;
    private WeaponCode weaponCode;
    private UnitSkin skin;
    private Armature armature;

    private GameObject armatureDisplay;
    public Camera unitPreviewCamera;
    public UnitAsset unitAsset;


    public bool triggerVictoryPose;
    private bool playingVictory = false;

    public List<DragonBonesArmatureSkinView> weaponSkins = null;
    private DragonBoneArmatureWeaponThemeView weaponTheme;

    private Vector3 initScale = Vector3.one;

    /// <summary>
    /// Loaded in CreateArmature and unloaded in TidyUp.
    /// </summary>
    private Texture _texturesLoaded = null;

    /// <summary>
    /// Gets skeleton and atlas data in SetupArmature, and TidyUp disposes it before every rebuild.
    /// </summary>
    private DragonBones.Factorys.UnityFactory factory = new DragonBones.Factorys.UnityFactory();

    /// <summary>
    /// Multiplies the frame time in Update, so false freezes the animation on its current frame.
    /// </summary>
    bool setPlaying = true;

    public void Init(UnitCode unitCode, WeaponCode weaponCode = WeaponCode.None, UnitSkin skin = UnitSkin.Normal)
    {
        this.unitCode = unitCode;
        this.weaponCode = weaponCode;
        this.skin = skin;
        RefreshArmature();
    }

    public void Clear()
    {
        unitCode = UnitCode.None;
        weaponCode = WeaponCode.None;
        skin = UnitSkin.None;
        RefreshArmature();
    }

    /// <summary>
    /// Releases the factory, armature, display object, texture, weapon theme and weapon skins, then
    /// asks DragonBonesManager to clean up and forces a garbage collection.
    /// </summary>
    void TidyUp()
    {
        factory.Dispose(true);
        if (armature != null) {
            armature.Dispose();
            armature = null;
        }
        if (armatureDisplay != null) {
            Destroy(armatureDisplay);
            armatureDisplay = null;
        }
        if (_texturesLoaded != null) {
            Resources.UnloadAsset(_texturesLoaded);
        }
        if (weaponTheme != null) {
            Destroy(weaponTheme);
            weaponTheme = null;
        }
        if (weaponSkins != null) {
            foreach (DragonBonesArmatureSkinView w in weaponSkins)
            {
                w.Dispose();
                Destroy(w.gameObject);
            }
            weaponSkins = null;
        }
        DragonBonesManager.Instance.Cleanup();
        System.GC.Collect();
    }

    void OnDestroy () 
	{
		TidyUp();
	}

    public void RefreshArmature()
    {
        TidyUp();
        // Every child except one named "SelectBox" is destroyed, which removes leftovers from the
        // previous build.
        foreach (Transform child in this.gameObject.transform)
        {
            if (child.name == "SelectBox")
                continue;
            Destroy(child.gameObject);
        }
        // A zero unit code leaves the preview empty after the teardown.
        if (unitCode == 0) {
            return;
        }

        UnitAsset u = DataAsset.Instance.def.GetUnit(unitCode);
        // A skin of None is looked up as Normal.
        UnitSkin unitSkin = (skin == UnitSkin.None) ? UnitSkin.Normal : skin;

        string path = "BattleCharacters";
        // SetupArmature runs the callback before it returns, with null if a JSON file is missing.
        // In that case armature ends up null and nothing animates.
        CreateArmature(path, u.view.GetArmatureName(unitSkin), u.view.GetSkeletonName(unitSkin), (Armature newArmature) =>
        {
            armature = newArmature; // Set after creation to get around Unity being single threaded.
        });

        // Set even when the armature failed to load, so Update still positions the camera for this
        // unit.
        unitAsset = u;
    }

    public void Play()
    {
        setPlaying = true;
    }

    public void Stop()
    {
        setPlaying = false;
    }

	void Update () {
        if (armature != null) {
            // The time step is zero when playback is stopped.
            armature.AdvanceTime(Time.deltaTime * (setPlaying ? 1 : 0));
        }
        if (unitPreviewCamera != null && unitAsset != null) 
        {
            // Only x and y come from the unit's preview settings, so the camera keeps its own
            // depth.
            unitPreviewCamera.transform.localPosition = new Vector3(unitAsset.unitPreviewSettings.position.x, unitAsset.unitPreviewSettings.position.y, unitPreviewCamera.transform.localPosition.z);
            unitPreviewCamera.orthographicSize = unitAsset.unitPreviewSettings.cameraSize;
        }

        // The flag is cleared when the pose starts, and playingVictory stops a second trigger
        // until VictoryTimer ends.
        if( triggerVictoryPose && !playingVictory && armature != null ) { // no armature without its art
            triggerVictoryPose = false;
            playingVictory = true;
            armature.Animation.GotoAndPlay("Victory", -1.0f, -1.0f, float.NaN, 0, null, "sameLayerAndGroup", true, true, true);
            StartCoroutine( VictoryTimer() );
        }
	}

    IEnumerator VictoryTimer() {
        yield return new WaitForSeconds(0.75f);
        playingVictory = false;
        if (armature != null)
            armature.Animation.GotoAndPlay("Idle", -1.0f, -1.0f, float.NaN, 0, null, "sameLayerAndGroup", true, true, true);
    }

    public void ReturnIdleAnim() {
        triggerVictoryPose = false;
        playingVictory = false;
        if(armature != null)
            armature.Animation.GotoAndPlay("Idle", -1.0f, -1.0f, float.NaN, 0, null, "sameLayerAndGroup", true, true, true);
    }

    void SetupArmature(string path, string armatureName, string skeletonName, Texture _textures, Action<Armature> callback)
    {
        // Files are expected at path/armatureName/skeleton.json and texture.json. If either one is
        // missing, the callback gets null and nothing is built.
        TextAsset assetSkeleton = ResourcesHelper.Load<TextAsset>(path + "/" + armatureName + "/skeleton.json");

		if (assetSkeleton == null) {
			callback(null);
			return;
		}

        TextReader tr = new StringReader(assetSkeleton.text);
        Dictionary<string, object> jsonObject = Json.Deserialize(tr) as Dictionary<string, object>;

        SkeletonData skeletonData = DragonBones.Objects.ObjectDataParser.ParseSkeletonData(jsonObject);

        assetSkeleton = ResourcesHelper.Load<TextAsset>(path + "/" + armatureName + "/texture.json");
		if (assetSkeleton == null) {
			callback(null);
			return;
		}
        tr = new StringReader(assetSkeleton.text);

        jsonObject = Json.Deserialize(tr) as Dictionary<string, object>;
        AtlasData atlasData = DragonBones.Objects.AtlasDataParser.ParseAtlasData(jsonObject);
        TextureAtlas textureAtlas = new TextureAtlas(_textures, atlasData);

        // Both pieces of data are registered under skeletonName, which BuildArmature below uses to
        // find them.
        factory.AddSkeletonData(skeletonData, skeletonName); // Need an extra paramater skeletonName to fix renaming. This will get overridden by the first parameter when we load the skeleton json.
        factory.AddTextureAtlas(textureAtlas, null); // same as above
        
        // The display object is a child of this object and takes its layer, so the preview
        // camera's culling applies to it.
        armatureDisplay = new GameObject();
        armatureDisplay.transform.SetParent(this.gameObject.transform);
        armatureDisplay.name = "ArmatureDisplay";
        armatureDisplay.layer = this.gameObject.layer;
        armatureDisplay.transform.localPosition = Vector3.zero;
        armatureDisplay.transform.localScale = Vector3.one;
        Armature _armature = factory.BuildArmature(armatureName, null, skeletonName, null, null, armatureDisplay);

        _armature.AdvanceTime(0.0f);
        MeshRenderer renderer = armatureDisplay.GetComponent<MeshRenderer>();
        renderer.sortingOrder = 0;
        renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        renderer.receiveShadows = false;
        renderer.useLightProbes = false;

        armature = _armature;
        _armature.Animation.GotoAndPlay("Idle", 0.0f, -1.0f, 0.0f, 0, null, "sameLayerAndGroup", true, true, true);

        UnitAsset u = DataAsset.Instance.def.GetUnit(unitCode);
        string testSkin = u.view.tempCharacterSkin;
        // A non-empty test skin replaces the "character" bone's display and doubles the scale.
        // Otherwise the scale is initScale times the unit's armature scale, so 0.5 gives (0.5,
        // 0.5, 1).
        if (testSkin.Length > 0)
        {
            ReplaceTestSkin(u, testSkin, armatureName, textureAtlas, factory);
        } else {
            Vector3 newScale = new Vector3(initScale.x * u.view.GetArmatureScale(), initScale.y * u.view.GetArmatureScale(), 1);
            transform.localScale = newScale;
        }

        // Must run after armature and armatureDisplay are assigned, because it attaches to both.
        AddWeapon();

        callback(_armature);
    }
    
    public void CreateArmature(string path, string armatureName, string skeletonName, Action<Armature> callback)
    {
        // The texture is loaded from path/armatureName/armatureName.
        _texturesLoaded = ResourcesHelper.Load<Texture>(path + "/" + armatureName + "/" + armatureName);
        SetupArmature(path, armatureName, skeletonName, _texturesLoaded, callback);
    }

    void AddWeapon()
    {
        // The theme component is always added, but weapon skins and the particle effect are only
        // created for a real weapon code.
        weaponTheme = armatureDisplay.gameObject.AddComponent<DragonBoneArmatureWeaponThemeView>();
        weaponTheme.path = "BattleWeapons_HD";
        UnitAsset u = DataAsset.Instance.def.GetUnit(unitCode);
        weaponTheme.skinThemeAtlas = u.GetWeaponSkinAtlasTheme();
        if (weaponCode != WeaponCode.None)
        {
            weaponTheme.theme = weaponCode.ToString();
        }
        weaponTheme.skinnedBoneNames.Clear();
        weaponTheme.skinnedBoneNames.AddRange(u.view.weaponSkinBoneNames);

        if (weaponCode != WeaponCode.None)
        {
            weaponSkins = weaponTheme.Create(armature);
        }

        if (weaponCode != WeaponCode.None)
        {
            WeaponAsset weaponAsset = DataAsset.Instance.def.GetWeapon(weaponCode);
            weaponTheme.AddWeaponEffect(this, weaponAsset.particlePrefab, weaponAsset.particleEffectOffset, gameObject.layer);
        }
    }

    public void ReplaceTestSkin(UnitAsset unitAsset, string replaceSkin, string armatureName, TextureAtlas textureAtlas, DragonBones.Factorys.UnityFactory factory)
    {
        // Swaps the bone named "character" for the replaceSkin texture from the current atlas,
        // then doubles the scale that SetupArmature would otherwise have used.
        DragonBones.Bone bone = armature.GetBone("character");
        UnityBoneDisplay replaceTestSkinDisplay = (UnityBoneDisplay)factory.GetTextureDisplay(replaceSkin, armatureName, float.NaN, float.NaN);
        bone.Display = replaceTestSkinDisplay;

        Vector3 newScale = new Vector3(initScale.x * 2.0f * unitAsset.view.GetArmatureScale(), initScale.y * 2.0f * unitAsset.view.GetArmatureScale(), 1);
        transform.localScale = newScale;
    }

    public float GetBoneRot(string boneName)
    {
        // Returns 0 when there is no armature or no bone with that name.
        if (armature == null)
            return 0.0f;

        DragonBones.Bone bone = armature.GetBone(boneName);
        if (bone == null)
            return 0.0f;

        return bone.Global.Rotation;
    }

    public Vector3 GetBonePos(string boneName, Vector3 targetPos)
    {
        if (armature == null)
            return Vector3.zero;

        DragonBones.Bone bone = armature.GetBone(boneName);
        if (bone == null)
            return Vector3.zero;

        Vector3 newTargetPos = targetPos;

        Vector3 rootBonePos = gameObject.transform.position;

        // The display's parent is this object, so this is this object's own x scale.
        float scale = armatureDisplay.transform.parent.transform.localScale.x;

        float multiplier = 0.01f * scale;

        newTargetPos = rootBonePos;

        // Bone units are multiplied by 0.01 × scale, and Y is subtracted. With scale 2, a bone at
        // (100, 50) lands 2 right and 1 below this object's position.
        newTargetPos.x += bone.Global.X * multiplier;
        newTargetPos.y -= bone.Global.Y * multiplier;

        return newTargetPos;
    }
}
