/*
 * Builds a DragonBones armature through DragonBonesManager, registers it with the world clock and
 * plays the animation picked by the float animationIndex. It switches animations only when the
 * integer part of that index changes. Start calls Create, which calls CreateArmature. The build
 * callback sets the sorting order, rebuilds weapon skins and applies an optional test skin and
 * base color. It then returns to Create, which loads the animation list and starts the current
 * clip. In play mode each Update tints the cached material, bone queries turn bone coordinates
 * into world positions, and Dispose or OnDestroy take the armature off the clock.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using DragonBones;
using DragonBones.Factorys;


/// <summary>
/// Start and Update also run in the editor, so the color tinting in Update is guarded by
/// Application.isPlaying.
/// </summary>
[ExecuteInEditMode]
public class DragonBonesArmatureView : MonoBehaviour, IDragonBonesArmature
{

	public Armature armature;

	public float animateTime;

	public string path;

	public string armatureName;

	public string skeletonName;

    public string tempCharacterSkin;

	public int sortingOrder;

	public GameObject armatureDisplay;

	/// <summary>
	/// Float index into animations; Update switches clip only when its FloorToInt changes, so
	/// moving from 2.0 to 2.9 stays on clip 2.
	/// </summary>
	public float animationIndex;

	public List<string> animations;

	public List<DragonBonesArmatureSkinView> weaponSkins;
    /// <summary>
    /// Set only in play mode by Create; in the editor it stays null, and SetColor and Update skip
    /// it.
    /// </summary>
    [HideInInspector]
    public Material material;

    /// <summary>
    /// Guards ReplaceTestSkin so that the transform scale is doubled only once.
    /// </summary>
    private bool localSkinScaleApplied;

    public BUnitView unit;

    public Transform weaponEffectInstance;


	[HideInInspector]
	public string textureAtlasName;

	// The preivous animation index we setted.
	private float prevAnimationIndex = -1;

    /// <summary>
    /// Applied in play mode each Update to the material's alpha and to every weapon skin.
    /// </summary>
    public float alpha = 1f;
    /// <summary>
    /// When not white, Update blends it halfway with color.
    /// </summary>
    public Color baseColor = Color.white;
    public Color color = Color.white;

	public DragonBones.Animation.DBAnimation Animation
	{
		get
		{
			if (armature == null)
			{
				return null;
			}
			return armature.Animation;
		}
	}

	/// <summary>
	/// Clamps animationIndex into the range 0 to animations.Count-1; an empty list sets it to -1.
	/// </summary>
	private void ValidateAnimationIndex()
	{
		if (animations == null)
		{
			return;
		}
		int index = (int)animationIndex;
		if (index < 0)
		{
			animationIndex = 0;
		}
		else if (index >= animations.Count)
		{
            animationIndex = animations.Count - 1;
		}
	}
    /// <summary>
    /// Sets the material color at once; in play mode Update overwrites it each frame with color
    /// blended with baseColor and alpha.
    /// </summary>
    public void SetColor(Color color)
    {
        if (material != null)
        {
            material.color = color;
        }
        this.color = color;
    }

    private bool firstIdle = true;
	// Update is called once per frame
	public void Update()
    {
        // While the game is paused with timeScale 0, clips neither switch nor get retinted.
        if (Time.timeScale == 0)
        {
            return;
        }
		// Example: prevAnimationIndex 1.0 and animationIndex 2.7 give indices 1 and 2, so clip 2
		// starts.
		int fromIdx = Mathf.FloorToInt(prevAnimationIndex);
        int toIdx = Mathf.FloorToInt(animationIndex);
		if (fromIdx != toIdx && armature != null)
		{
            ValidateAnimationIndex();
            // toIdx was taken before clamping, so it is clamped again to stay within animations.
            if (toIdx >= animations.Count)
            {
                toIdx = animations.Count - 1;
            }
			string newanimationName = animations[toIdx];
			// The first Idle starts at once and is then advanced a random 0 to 100 seconds, so
			// units entering Idle together start their loops at different points.
			if (firstIdle && newanimationName == "Idle")
            {
                armature.Animation.GotoAndPlay(newanimationName, 0f, -1f, 
				                               0f, 0, null, "sameLayerAndGroup",
				                               true, true, true);
                
                armature.AdvanceTime(UnityEngine.Random.Range(0f, 100f));
                firstIdle = false;
            }
			else
            {
				armature.Animation.GotoAndPlay(newanimationName, -1f, -1f, 
	                                           float.NaN, 0, null, "sameLayerAndGroup",
	                                           true, true, true);
                // A stunned unit is frozen on the new clip unless that clip is Hurt.
                if (unit != null && unit.IsStunned() && newanimationName != "Hurt")
                {
                    armature.Animation.Stop();
                }
            }
           
			// Stores the clamped index so that the next frame compares against the clip just
			// started.
			prevAnimationIndex = animationIndex;
		}

        if (Application.isPlaying)
        {
            Color newcolor = color;
            if (baseColor != Color.white)
            {
                // Example: baseColor red (1,0,0) with color white gives (1,0.5,0.5), and alpha
                // then replaces the result's a.
                newcolor = Color.Lerp(baseColor, newcolor, 0.5f);
            }
            newcolor.a = alpha;
            if (material != null)
            {
                material.color = newcolor;
            }
            if (weaponSkins != null)
            {
                foreach (DragonBonesArmatureSkinView skin in weaponSkins)
                {
                    skin.alpha = alpha;
                }
            }
        }
    }


    /// <summary>
    /// Returns 0 when there is no armature or no such bone, which can't be told apart from a real
    /// rotation of 0.
    /// </summary>
    public float GetBoneRot(string boneName)
    {
        if (armature == null)
        {
            return 0f;
        }
        
        Bone characterBone = armature.GetBone(boneName);
        if (characterBone == null)
        {
            return 0f;
        }

        return (characterBone.Global.Rotation);
    }

    /// <summary>
    /// Unlike the other bone queries, this one logs an error when called before the armature
    /// exists.
    /// </summary>
    public bool HasBone(string boneName)
    {
        if (armature == null)
        {
            Debug.LogError("Armature is null");
            return false;
        }
        
        Bone characterBone = armature.GetBone(boneName);
        return (characterBone != null);
    }

	public Vector3 GetBonePos(string boneName, Vector3 targetPos)
	{
		// Returns Vector3.zero when there is no armature or no such bone.
		if (armature == null)
		{
			return Vector3.zero;
		}
		
		Bone characterBone = armature.GetBone(boneName);
		if (characterBone == null)
		{
			return Vector3.zero;
		}

		Vector3 pos = targetPos;
		Vector3 unitPos = this.transform.position;
		float scale = this.armatureDisplay.transform.localScale.x;

		// Bone coordinates are multiplied by 0.01 times the display's x scale, so a bone X of 50
		// at scale 2 moves 1 unit. X is mirrored for a unit facing left, Y is subtracted, and the
		// result starts from this transform's position.
		float dbScale = 0.01f * scale;

		pos = unitPos;
		if (unit != null && !unit.facingRight)
		{
			pos.x -= characterBone.Global.X * dbScale;
		}
		else
		{
            pos.x += characterBone.Global.X * dbScale;
        }
		pos.y -= characterBone.Global.Y * dbScale;
		
		
		return pos;
	}

	

	public void OnEnable()
	{

	}

    public void OnDisable()
    {
        
    }
    public void Create()
    {
        // An existing display is detached first: the armature is taken off the world clock and
        // both references are dropped before the rebuild.
        if (
            (this.armatureDisplay != null) && 
            ((UnityEngine.Object)this.armatureDisplay != (UnityEngine.Object)this)
            )
        {
            // Remove
            if (this.armature != null)
            {
                DragonBones.Animation.WorldClock.Clock.Remove(this.armature);
                this.armature = null;
            }
            this.armatureDisplay = null;
        }

        // With no skeleton name there is nothing to build.
        if (skeletonName == null || skeletonName.Length == 0)
        {
            return;
        }
        // Hack
        if (this.armatureDisplay != null)
        {
            return;
        }
        // An empty textureAtlasName is passed on as null.
        this.CreateArmature(this.path, this.armatureName, this.skeletonName, delegate (Armature armature)
        {
            // Runs after CreateArmature's build callback has stored the armature, so the animation
            // list can be read here.
            this.animations = armature.Animation.AnimationList;
            // Goto the last animation we expected
            this.ValidateAnimationIndex();
            string sAnim = this.animations[(int)this.animationIndex];
            this.armature = armature;
            this.ValidateAnimationIndex();
            // Set to the clip being started so that Update doesn't restart it on the next frame.
            this.prevAnimationIndex = (int)animationIndex;

            armature.Animation.GotoAndPlay(sAnim, 0f, -1f, 0f, 0, null, "sameLayerAndGroup", true, true, true);
            if (Application.isPlaying)
            {
                // dont call getcomponent each frame.
                MeshRenderer r = GetComponent<MeshRenderer>();
                if (r != null)
                {
                    this.material = r.material;
                }
            }


        }, this.textureAtlasName.Length == 0 ? null : this.textureAtlasName);
    }

	// Use this for initialization
	public virtual void Start()
	{
		this.Create();
	}

	public void CreateArmature(string path, string armatureName, string skeletonName, Action<Armature> callback, string textureAtlasName = null)
	{
		// Stores the names so that a later Create rebuilds the same armature.
		this.path = path;
		this.armatureName = armatureName;
		this.skeletonName = skeletonName;
		DragonBonesManager manager = DragonBonesManager.Instance;
        
        manager.BuildArmature(path, armatureName, skeletonName, (Armature armature) =>
		                      {
                                  armature.AdvanceTime(0f);
                                  armatureDisplay = (armature.Display as DragonBones.Display.UnityArmatureDisplay).Display;
                                  MeshRenderer r = armatureDisplay.GetComponent<MeshRenderer>();
                                  // The sorting order goes on the display's own MeshRenderer, not
                                  // on this object's renderer.
                                  r.sortingOrder = this.sortingOrder;

                                  // Registered so the world clock advances it each tick; Create
                                  // and Dispose remove it again.
                                  DragonBones.Animation.WorldClock.Clock.Add(armature);
                                  // Update once
                                  armature.AdvanceTime(0.1f);
                                  this.armature = armature;

				// Armatures named Toad or Ghost get no weapon skins.
				bool hasWeapon = armatureName != "Toad" && armatureName != "Ghost";
				DragonBoneArmatureWeaponThemeView theme = this.gameObject.GetComponent<DragonBoneArmatureWeaponThemeView>();
				// Old skins are ended, disposed and destroyed before any new ones are made.
				// Nothing changes if there is no theme component or no skin list.
				if (theme != null && weaponSkins != null)
				{
					foreach (DragonBonesArmatureSkinView skin in weaponSkins)
					{
						skin.End();
						skin.Dispose();
						Destroy(skin.gameObject);
					}
					weaponSkins.Clear();
					if (hasWeapon)
					{
						weaponSkins = theme.Create(null);
						// A weapon particle effect is attached only when the unit's weapon asset
						// has a particle prefab.
						if (unit != null && unit.weaponAsset != null && unit.weaponAsset.particlePrefab != null)
						{
							weaponEffectInstance = theme.AddWeaponEffect(this, unit.weaponAsset.particlePrefab, unit.weaponAsset.particleEffectOffset);
						}
					}
				}
				
				if (tempCharacterSkin != null && tempCharacterSkin.Length > 0)
				{
					this.ReplaceTestSkin(tempCharacterSkin);
				}
                    if (baseColor != Color.white)
                    {
                        SetColor(baseColor);
                    }

                // Create's callback runs last, after the skins and colors are in place.
                callback(armature);
		                      }, textureAtlasName, null, this.gameObject);
	}

	public void ReplaceTestSkin(string replaceSkin)
	{
		// Swaps the display of the bone named character for a factory texture; it uses armature
		// directly, so the armature must already be built.
		DragonBones.Bone bone = armature.GetBone("character");
		DragonBonesManager manager = DragonBonesManager.Instance;
		DragonBones.Display.UnityBoneDisplay textureData = 
			(DragonBones.Display.UnityBoneDisplay)manager.factory.GetTextureDisplay(replaceSkin, armatureName, float.NaN, float.NaN);
		bone.Display = textureData;

        if (!localSkinScaleApplied)
        {
            this.transform.localScale *= 2;
            localSkinScaleApplied = true;
        }

	}

	/// <summary>
	/// Negates the display's x scale, and a second call restores it. GetBonePos reads this scale,
	/// so its dbScale turns negative after a flip.
	/// </summary>
	public void HorizontalFlip()
	{
		Vector3 scale = this.armatureDisplay.transform.localScale;
		
		scale.x *= -1f;
		this.armatureDisplay.transform.localScale = scale;
	}

	public void Dispose()
	{

		// Takes the armature off the world clock before disposing it, then sets it to null so a
		// second call does nothing.
		if (this.armature != null)
		{
			DragonBones.Animation.WorldClock.Clock.Remove(this.armature);
			this.armature.Dispose();
			this.armature = null;
		}
	}

	private void OnDestroy()
	{
		// Releases the armature when Unity destroys the object, if one is still held.
		if (this.armature != null)
		{
			this.Dispose();
		}
	}
}
