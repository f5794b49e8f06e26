/*
 * Jumps a unit back to its default position with the same BTargetJump setup as the move-to
 * behaviour: flat when enableJump is off, and the duration divided by the unit's movement stat.
 * The effect spawned is the opposite of the facing, moveLeftPrefab when facing right. Update polls
 * the jump and, once it has stopped, shows the HP bar again and fires the next-state trigger,
 * repeating each frame until the state is left.
 */
using UnityEngine;

public class ACMoveBackBehaviour : StateMachineBehaviour
{
    public float heightVsDistanceFactor = 0.5f;
    public float jumpDuration = 0.5f;
    public bool doSpin = false;

    BTargetJump targetJump;
    public bool enableJump;

    IUnitView unit;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        unit = ACBehaviourUtil.GetIUnitComponent(animator);
        targetJump = unit.GetTargetJump();
        targetJump.heightVsDistanceFactor = enableJump ? heightVsDistanceFactor : 0f;
        float moveSpeed = jumpDuration / (unit.GetUnitAsset().movement);
        targetJump.jumpDuration = moveSpeed;
        targetJump.doSpin = doSpin;

        targetJump.StartJump(unit.GetDefaultPosition());
        if (unit.IsFacingRight())
        {
            BProjectileUtil.SpawnAutoDestroyPrefab(DataAsset.Instance.def.globalAssets.combat.moveLeftPrefab, unit.GetLocalTransform().position, Quaternion.identity);
        }
        else
        {
            BProjectileUtil.SpawnAutoDestroyPrefab(DataAsset.Instance.def.globalAssets.combat.moveRightPrefab, unit.GetLocalTransform().position, Quaternion.identity);
        }
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (!targetJump.jumping)
        {
            unit.SetHPBarVisible(true);
            animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
        }
    }
}
