/*
 * Precomputes Animator hash IDs for named triggers and parameters. Animator calls can then pass an
 * int instead of hashing a string on every use. The values are static, so they are computed once
 * and shared by every user of the class.
 */
using UnityEngine;

public class BUnitAnimationHashID  {

	/// <summary>
	/// Each name must match the Animator Controller's parameter name exactly, or the hash refers to
	/// no parameter.
	/// </summary>
	public static int hurtTrigger = Animator.StringToHash("Hurt");
	public static int dodgeTrigger = Animator.StringToHash("Dodge");
	public static int counterTrigger = Animator.StringToHash("Counter");
	public static int hpParam = Animator.StringToHash("HP");
	public static int targetedByCountParam = Animator.StringToHash("TargetedByCount");
	public static int animationLock = Animator.StringToHash("AnimationLock");
	public static int nextStateTrigger = Animator.StringToHash("NextState");
	public static int startStageTrigger = Animator.StringToHash("StartStage");
	public static int endStageTrigger = Animator.StringToHash("EndStage");
	public static int effectCompleteTrigger = Animator.StringToHash("EffectComplete");
	public static int isComplete = Animator.StringToHash("IsComplete");
	public static int reviveTrigger = Animator.StringToHash("Revive");
	public static int killedTrigger = Animator.StringToHash("Killed");
	public static int killedTargetTrigger = Animator.StringToHash("KilledTarget");
	public static int ownerKilledTrigger = Animator.StringToHash("OwnerKilled");
    public static int stageIndex = Animator.StringToHash("StageIndex");
    public static int ownerDamagedTrigger = Animator.StringToHash("OwnerDamaged");


}
