using UnityEngine;
using System.Collections.Generic;
using Morpheus;
using DragonBones;

/// <summary>
/// Each push gets its own wrapper, so two pushes of the same transformation are separate entries
/// and one Pop removes only one of them.
/// </summary>
public class ArmatureTransformData {
	public BArmatureTransformation transform;
} 

public class BUnitViewArmatureTransform {
	public BUnitView owner;

	/// <summary>
	/// Stack of active transformations, where the last entry decides which armature is shown.
	/// </summary>
	private List<ArmatureTransformData> armatureTransformations = new List<ArmatureTransformData>();

	public void Init(BUnitView owner) {
		this.owner = owner;
	}
	
	public DragonBonesArmatureView armature { get { return owner.armature; }}
	
	/// <summary>
	/// Pushing always swaps the armature, even when the same type is already on top.
	/// </summary>
	public void Push (BArmatureTransformation transform) {
		ArmatureTransformData data = new ArmatureTransformData();
		data.transform = transform;
		armatureTransformations.Add(data);
		UpdateArmature(transform);
	}
	
	public void Pop (BArmatureTransformation transform) {
		ArmatureTransformData data = null;

		// Searching from the end removes the most recent matching entry.
		for (int i = armatureTransformations.Count - 1; i >= 0; --i) {
			if (armatureTransformations[i].transform == transform) {
				data = armatureTransformations[i];
				armatureTransformations.RemoveAt(i);
				break;
			}
		}

		EndArmatureTransform(data);
	}

	public void SwapArmature(UnitCode unitCode, string skeletonName, string armatureName, string tempCharacterSkin) {
		armature.tempCharacterSkin = tempCharacterSkin;
		armature.skeletonName = skeletonName;
		armature.armatureName = armatureName;
		// Only transformations with a unit code rescale the armature: an armature scale of 0.5
		// times a unit scale of 1.2 gives 0.6. Polymorphs keep the current scale.
		if (unitCode != UnitCode.None) {
			UnitAsset ua = DataAsset.Instance.def.GetUnit(unitCode);
			float scale = ua.view.GetArmatureScale();
			scale *= owner.GetUnitScale();
			armature.transform.localScale = new Vector3(scale, scale, 1f);
		}

		armature.unit = owner;
		// All names, the skin and the unit are set before Create builds the armature from them.
		armature.Create();
	}

	void UpdateArmature(BArmatureTransformation transformType) {
		switch (transformType) {
		case BArmatureTransformation.Frog:
			SwapArmature(UnitCode.Toad, "Toad", "Toad", string.Empty);
			break;
		case BArmatureTransformation.Polymorph1:
			SwapArmature(UnitCode.None, "BaseHero", "BaseHero", "parts/Polymorph1");
			break;
		case BArmatureTransformation.Polymorph2:
			SwapArmature(UnitCode.None, "BaseHero", "BaseHero", "parts/Polymorph2");
			break;
		case BArmatureTransformation.Ghost:
			SwapArmature(UnitCode.Ghost, "Ghost", "Ghost", string.Empty);
			break;
		}
	}

	public void EndArmatureTransform (ArmatureTransformData data) {
		BArmatureTransformation type = data.transform;
		// When called from Pop the entry is already gone, so this Remove changes nothing.
		armatureTransformations.Remove(data);
		if (armatureTransformations.Count == 0) {
			UnitSkin skin = owner.unitModel.teamMember.skin;
			SwapArmature(owner.unitAsset.unitCode, owner.unitAsset.GetDBSkeletonName(skin), owner.unitAsset.GetDBArmatureName(skin), owner.unitAsset.view.tempCharacterSkin);

			// Ending any transformation except Ghost plays the end-of-polymorph effect at the
			// unit.
			if (data.transform != BArmatureTransformation.Ghost) {
				owner.SpawnAttachedPrefab(DataAsset.Instance.def.globalAssets.combat.endPolymorphPrefab, UnitAttachTo.ZeroPos, true);
			}
		} else {
			BArmatureTransformation newType = armatureTransformations[armatureTransformations.Count - 1].transform;
			// With Frog under Polymorph1, popping Polymorph1 swaps back to the toad. Popping one
			// of two Frog entries keeps the armature as it is.
			if (type != newType) {
				UpdateArmature(newType);
			}
		}
	}
}
