/*
 * Two animator state behaviours carry a unit from its spot to a point beside its current target.
 * Both pick that point the same way: the target's position, or the mean position of every unit in
 * the target set when centerTarget is on, plus a small random jitter on x and z. The point is then
 * pushed along x by both units' half-widths so the attacker stands beside the target instead of
 * inside it. ACMoveToBehaviour hands the point to the unit's BTargetJump and polls its jumping
 * flag, while ACMoveToFixedDurationBehaviour moves the jump component's transform itself by linear
 * interpolation over a set time. Each hides the HP bar on entry, spawns a direction effect and
 * fires the next-state trigger on arrival.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ACMoveToBehaviour : StateMachineBehaviour
{
    public float heightVsDistanceFactor = 0.5f;
    public float jumpDuration = 0.5f;
    public bool doSpin = false;
    public int targetSetIndex = 0;
    public float xOffset = 0f;

    /// <summary>
    /// Jump driver fetched from the unit on entry; OnStateUpdate reads its jumping flag, so it must
    /// be assigned before the first update.
    /// </summary>
    BTargetJump targetJump;
    public bool enableJump;
    public bool centerTarget = false;
    public string overrideNextStateName;
    public bool backAttack;
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        IUnitView unit = ACBehaviourUtil.GetIUnitComponent(animator);
        unit.SetHPBarVisible(false);
        targetJump = unit.GetTargetJump();
        // A zero height factor turns the jump into a flat slide when enableJump is off.
        targetJump.heightVsDistanceFactor = enableJump? heightVsDistanceFactor : 0f;
        // Duration scales inversely with the unit asset's movement stat: jumpDuration 0.5 and
        // movement 2 give a 0.25 s jump.
        float moveSpeed = jumpDuration / (unit.GetUnitAsset().movement);
        targetJump.jumpDuration = moveSpeed;
        targetJump.doSpin = doSpin;

        IUnitView target;
        target = unit.GetCurrentUnitTarget(targetSetIndex);
        Vector3 targetPos = target.GetTransform().position;
        
        
        if (centerTarget)
        {
            targetPos = Vector3.zero;
            List<IUnitView> allTargets = unit.GetTargets(targetSetIndex);
            foreach(IUnitView view in allTargets)
            {
                targetPos += view.GetTransform().position;
            }
            targetPos /= (float)allTargets.Count;
        }

        float rangeVar = 0.5f;
        // Jitter of up to 0.5 on x and z and none on y, so repeated moves land at slightly
        // different spots.
        Vector3 randOffset = new Vector3(UnityEngine.Random.Range(-rangeVar, rangeVar), 0, UnityEngine.Random.Range(-rangeVar, rangeVar));
        targetPos += randOffset;
            
        // get the length (width) of the entire unit 
        float widthOffset = xOffset;
        // Example: with xOffset 0, attacker bounds width 2 and x 0 add 1, and target width 1 and x
        // 0.5 add 1, so the unit stops 2 units from the aim point.
        widthOffset += unit.GetUnitAsset().bounds.width / 2f + unit.GetUnitAsset().bounds.x;
        widthOffset += target.GetUnitAsset().bounds.width / 2f + target.GetUnitAsset().bounds.x;

        //move left or right offset depending on if we are a back attack
        if (unit.IsFacingRight())
        {
            if (backAttack)
            {
                targetPos.x += widthOffset;
            }
            else
            {
                targetPos.x -= widthOffset;
            }
        }
        else
        {
            if (backAttack)
            {
                targetPos.x -= widthOffset;
            }
            else
            {
                targetPos.x += widthOffset;
            }
        }
        targetJump.StartJump(targetPos);
        if (unit.IsFacingRight())
        {
            BProjectileUtil.SpawnAutoDestroyPrefab(DataAsset.Instance.def.globalAssets.combat.moveRightPrefab, unit.GetLocalTransform().position, Quaternion.identity);
        }
        else
        {
            BProjectileUtil.SpawnAutoDestroyPrefab(DataAsset.Instance.def.globalAssets.combat.moveLeftPrefab, unit.GetLocalTransform().position, Quaternion.identity);
        }
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Once the jump ends the trigger is set on every update until the animator leaves this
        // state; a non-empty overrideNextStateName is used as the trigger's parameter name
        // instead.
        if (!targetJump.jumping)
        {
            if (string.IsNullOrEmpty(overrideNextStateName))
            {
                animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
            }
            else
            {
                animator.SetTrigger(overrideNextStateName);
            }
        }
    }
}

/// <summary>
/// Uses the same aim-point rules as ACMoveToBehaviour, but with no arc and no movement-stat
/// scaling: the transform slides in a straight line for duration seconds.
/// </summary>
public class ACMoveToFixedDurationBehaviour : StateMachineBehaviour
{
    public float duration = 1f;
    public int targetSetIndex = 0;
    public float xOffset = 0f;
    public bool centerTarget = false;
    public bool backAttack;

    Vector3 startPos;
    Vector3 targetPos;
    float localTime;

    BUnitView unitView;
    Transform transform;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        IUnitView unit = ACBehaviourUtil.GetIUnitComponent(animator);

        unitView = unit as BUnitView;
        unit.SetHPBarVisible(false);
        // The jump component's transform is moved directly, and startPos is captured from it on
        // entry.
        transform = unit.GetTargetJump().transform;
        startPos = transform.position;
        localTime = 0f;

        IUnitView target;
        target = unit.GetCurrentUnitTarget(targetSetIndex);
        targetPos = target.GetTransform().position;
        
        
        if (centerTarget)
        {
            targetPos = Vector3.zero;
            List<IUnitView> allTargets = unit.GetTargets(targetSetIndex);
            foreach (IUnitView view in allTargets)
            {
                targetPos += view.GetTransform().position;
            }
            targetPos /= (float)allTargets.Count;
        }

        float rangeVar = 0.5f;
        Vector3 randOffset = new Vector3(UnityEngine.Random.Range(-rangeVar, rangeVar), 0, UnityEngine.Random.Range(-rangeVar, rangeVar));
        targetPos += randOffset;

        // get the length (width) of the entire unit 
        float widthOffset = xOffset;
        widthOffset += unit.GetUnitAsset().bounds.width / 2f + unit.GetUnitAsset().bounds.x;
        widthOffset += target.GetUnitAsset().bounds.width / 2f + target.GetUnitAsset().bounds.x;

        //move left or right offset depending on if we are a back attack
        if (unit.IsFacingRight())
        {
            if (backAttack)
            {
                targetPos.x += widthOffset;
            }
            else
            {
                targetPos.x -= widthOffset;
            }
        }
        else
        {
            if (backAttack)
            {
                targetPos.x -= widthOffset;
            }
            else
            {
                targetPos.x += widthOffset;
            }
        }
        if (unit.IsFacingRight())
        {
            BProjectileUtil.SpawnAutoDestroyPrefab(DataAsset.Instance.def.globalAssets.combat.moveRightPrefab, unit.GetLocalTransform().position, Quaternion.identity);
        }
        else
        {
            BProjectileUtil.SpawnAutoDestroyPrefab(DataAsset.Instance.def.globalAssets.combat.moveLeftPrefab, unit.GetLocalTransform().position, Quaternion.identity);
        }
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (localTime < duration)
        {
            // Position is set before the clock advances, so the last placement uses t just below
            // 1: with duration 1 and 0.3 s frames, t runs 0, 0.3, 0.6, 0.9 and the trigger fires
            // once localTime reaches 1.2.
            float t = localTime / duration;
            transform.position = Vector3.Lerp(startPos, targetPos, t);
            localTime += Time.deltaTime;
            if (localTime >= duration)
            {
                animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
            }
        }
    }
}
