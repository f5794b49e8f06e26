/*
 * Contract a combat unit's visual exposes to skills and effects: transforms and offsets for
 * placing particles, facing, armature access for bone positions, hit bar visibility, and target
 * queries keyed by a target set index.
 */
using System.Collections.Generic;
using UnityEngine;

public interface IUnitView
{
    void SetHPBarVisible(bool visible);
    UnitAsset GetUnitAsset();
    bool IsFacingRight();
    BTargetJump GetTargetJump();
    IUnitView GetCurrentUnitTarget(int targetSetIndex);
    Transform GetTransform();
    List<IUnitView> GetTargets(int targetSetIndex);
    Transform GetLocalTransform();
    Vector3 GetAttachToOffset(UnitAttachTo attachTo);
    Transform GetParticleContainer();
    Transform GetTargetPos();
    void NextTarget(int targetSetIndex);
    int GetTargetsRemaining(int targetSetIndex);
    Vector3 GetDefaultPosition();
    void EndSkillOnNextFrame();
    IDragonBonesArmature GetArmature();
}
