/*
 * Animator state behaviours that spawn projectiles and move them to their targets. The spawn
 * behaviour raises the active turn's targetCount, and the end behaviour lowers it again while
 * switching off the particles. The movement behaviours share one pattern: Time.deltaTime
 * accumulates in time and is spent in fixed BProjectileUtil.fixedTimeStep slices, so motion per
 * second does not depend on frame rate. Each fires the next-state trigger once the projectile
 * reaches its target or a time limit passes. They differ in path: a steered homing flight, a
 * homing flight tuned to last a set time, a straight line, and a gravity arc for potions.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ACProjectileEndBehaviour : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        BProjectileView view = animator.gameObject.GetComponent<BProjectileView>();
        view.SetParticleSystemsActive(false);
        // Balances the targetCount increment made by ACSpawnMultiTargetProjectileBehaviour when it
        // spawns a projectile.
        view.owner.gameControllerView.activeTurn.targetCount--;
    }
}

public class ACProjectileMoveToMissileTargetBehaviour : StateMachineBehaviour
{
    public float speed;
    public float speedOffset;
    public float damping = 1f;
    BProjectileView projectileView;
    public float arcUp;
    public float arcDown = 0.0f;
    public float collisionDistance = 0.5f;
	public bool changeDirectionOnCollision;
	public bool targetCenterOfGroup = false;
    private float drivespeed = 15f;

    public Transform collisionPrefab;
    GameObject tempTarget;

    public AudioEffectType collisionTrack;

    float duration;
	float time;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        projectileView = animator.GetComponent<BProjectileView>();
        // The flight speed is speed plus a draw from the game controller's projectileRand over
        // plus or minus speedOffset.
        drivespeed = speed + projectileView.owner.gameControllerView.projectileRand.Range(-speedOffset, speedOffset);
        Transform thisTransform = projectileView.transform;
        // The random launch pitch is applied only for the first target or when
        // changeDirectionOnCollision is set. Rotate takes degrees about the local x axis, where
        // negative angles tilt the nose up, so arcUp sets the largest climb and arcDown the
        // largest dip.
        if (projectileView.IsFirstTarget || changeDirectionOnCollision)
        {
            thisTransform.Rotate(Vector3.right, projectileView.owner.gameControllerView.projectileRand.Range(-arcUp, arcDown));
        }

        if (targetCenterOfGroup)
        {
            // A temporary GameObject at the target team's centre serves as the homing point, and
            // it is destroyed on arrival.
            tempTarget = new GameObject();
            Transform targetTransform = projectileView.CurrentTarget.targetPos.transform;
            tempTarget.transform.position = projectileView.CurrentTarget.teamView.GetCenterPosition();
            tempTarget.transform.rotation = targetTransform.rotation;
        }
		
        duration = 0;
		time = 0;
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        float maxForceDuration = 3f;
        duration += Time.deltaTime;
        Transform targetTransform = tempTarget!=null? tempTarget.transform : projectileView.CurrentTarget.targetPos.transform;
        Transform thisTransform = projectileView.transform;
        Vector3 forceDirection = Vector3.forward;
            
        
        float timeStep = BProjectileUtil.fixedTimeStep;
        time += Time.deltaTime;
        // With a 0.02 step and a 0.05 s frame, the loop runs two steps and carries 0.01 into the
        // next frame.
        while (time >= timeStep)
        {
            // Each step flies forward along the projectile's own facing, then turns a timeStep *
            // damping fraction of the way toward the target, for example 2 percent per step with
            // step 0.02 and damping 1, so low damping gives wide curves.
            thisTransform.Translate(forceDirection * timeStep * drivespeed);
            Quaternion lookAt = Quaternion.LookRotation(targetTransform.position - thisTransform.position);
            thisTransform.rotation = Quaternion.Slerp(thisTransform.rotation, lookAt, timeStep * damping);

            float distance = Vector3.Distance(targetTransform.position, thisTransform.position);
            // Arrival means being within 1 unit, or more than 3 s in this state, so a projectile
            // that keeps circling still ends.
            if (distance < 1f || duration > maxForceDuration)
            {
                if (tempTarget != null)
                {
                    GameObject.Destroy(tempTarget);
                    tempTarget = null;
                }
                if (collisionPrefab != null)
                {
                    MonoBehaviour.Instantiate(collisionPrefab, targetTransform.position, Quaternion.identity);
                }
                // Only sound values ordered after BookStack5 in the enum are played.
                if (collisionTrack > AudioEffectType.BookStack5)
                {
                    SoundManager.PlaySFX(collisionTrack);
                }
                animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
                return;
            }
            time -= timeStep;
        }
    }
}

/// <summary>
/// Homing flight whose speed is set so the straight-line distance would be covered in
/// moveToDuration seconds, for example 10 units in 2 s gives 5 units per second.
/// </summary>
public class ACProjectileMoveToMissileTargetDurationBehaviour : StateMachineBehaviour
{
    public float damping = 1f;
    public float moveToDuration = 2.0f;
    private float drivespeed = 15f;
    public float collisionDistance = 0.5f;
    BProjectileView projectile;
	public bool changeDirectionOnCollision;

    float countdownTimer;

    public AudioEffectType collisionTrack;

    float time;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        projectile = animator.gameObject.GetComponent<BProjectileView>();
        
        time = 0;
        UpdateDriveSpeed();
    }

    void UpdateDriveSpeed()
    {
        countdownTimer = moveToDuration;

        Transform targetTransform = projectile.CurrentTarget.targetPos.transform;
        Transform thisTransform = projectile.transform;
        float distance = Vector3.Distance(targetTransform.position, thisTransform.position);
        drivespeed = distance / moveToDuration;
    }
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Transform targetTransform = projectile.CurrentTarget.targetPos.transform;
        Transform thisTransform = projectile.transform;
        
        // The countdown runs per frame but is only checked inside the step loop, so a frame with
        // no whole step delays the trigger to the next frame.
        countdownTimer -= Time.deltaTime;


        
        Vector3 forceDirection = Vector3.forward;
        

        float timeStep = BProjectileUtil.fixedTimeStep;
        time += Time.deltaTime;
        while (time >= timeStep)
        {
            thisTransform.Translate(forceDirection * timeStep * drivespeed);
            {
                Quaternion lookAt = Quaternion.LookRotation(targetTransform.position - thisTransform.position);
                thisTransform.rotation = Quaternion.Slerp(thisTransform.rotation, lookAt, timeStep * damping);
            }
            
            if (countdownTimer <= 0)
            {
                if (collisionTrack > AudioEffectType.BookStack5)
                {
                    SoundManager.PlaySFX(collisionTrack);
                }
                animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
                // Resetting the countdown and speed from the current position means that, if the
                // state keeps running, the next leg again lasts moveToDuration.
                UpdateDriveSpeed();
                return;
            }
            time -= timeStep;
        }
    }
}

/// <summary>
/// Moves straight at the target with MoveTowards, which never overshoots, and finishes within 0.2
/// units or after 3 s in the state; the target position is reread every step.
/// </summary>
public class ACProjectileMoveToTargetBehaviour : StateMachineBehaviour
{
    public float speed;
    public float speedOffset;
    BProjectileView projectile;
    float totalSpeed;
    public AudioEffectType collisionTrack;
    float duration;
	float time;
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        projectile = animator.gameObject.GetComponent<BProjectileView>();
        totalSpeed = speed + projectile.owner.gameControllerView.projectileRand.Range(-speedOffset, speedOffset);
        duration = 0;
		time = 0;
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        float maxForceDuration = 3f;
        duration += Time.deltaTime;

        float timeStep = BProjectileUtil.fixedTimeStep;
        time += Time.deltaTime;
        while (time >= timeStep)
        {
            projectile.transform.position = Vector3.MoveTowards(projectile.transform.position, projectile.CurrentTarget.targetPos.position, timeStep * totalSpeed);

            float distance = Vector3.Distance(projectile.CurrentTarget.targetPos.position, projectile.transform.position);
            if (distance < 0.2f || duration > maxForceDuration)
            {
                if (collisionTrack > AudioEffectType.BookStack5)
                {
                    SoundManager.PlaySFX(collisionTrack);
                }
                animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
                return;
            }
            time -= timeStep;
        }
    }
}

/// <summary>
/// Throws a potion along a gravity arc planned on entry and ends when it drops near the target or
/// its planned flight time runs out.
/// </summary>
public class ACProjectilePotionMoveToBehaviour : StateMachineBehaviour
{
    public float maxHeightOffset = 4f;
    public float gravityMultiplier = 1f;
    public AudioEffectType collisionTrack;
    public PotionType potionType;

    float maxDuration = 1f;
    BProjectileView projectile;
    float totalSpeed;
    float duration;
	float time;

    //math hacks
    private static float NegSqrt(float val)
    {
        // Signed square root: NegSqrt(-9) is -3 and NegSqrt(9) is 3.
        float r = Mathf.Sqrt(Mathf.Abs(val));
        if (val < 0)
        {
            r *= -1;
        }
        return r;
    }

    float gravityY;
    Vector3 gravityVec;
    SpriteRenderer potionSprite;
    Vector3 endPos;

    /// <summary>
    /// Works on the horizontal xz distance only. Apex height is the target's y plus
    /// maxHeightOffset, raised to half the distance when that is larger. Vertical speed comes from
    /// v² = -2gh, rise and fall times from h = -g t²/2, and horizontal speed is distance over their
    /// sum. Example with gravityY -29.43, start and end y 0, distance 4 and offset 8: apex 8, vy
    /// about 21.7, each leg about 0.74 s, horizontal speed about 2.71. The flight time is also
    /// stored in maxDuration.
    /// </summary>
    private Vector3 FindInitialVelocityX(Vector3 startPosition, Vector3 finalPosition, float maxHeightOffset = 0.6f, float rangeOffset = 0.11f)
    {
        Vector3 velocity = new Vector3();
        // These locals are flattened copies; the endPos field is not touched here.
        Vector3 endPos = new Vector3(finalPosition.x, 0, finalPosition.z);
        Vector3 startPos = new Vector3(startPosition.x, 0, startPosition.z);
        Vector3 moveVector = endPos - startPos;
        float distance = moveVector.magnitude;
        distance += rangeOffset;
        Vector3 normalizedMoveVec = moveVector.normalized;

        float maxHeight = finalPosition.y + maxHeightOffset;
        if(distance/2 > maxHeight){
            maxHeight = distance / 2;
        }
        velocity.y = NegSqrt(-2f * gravityY * (maxHeight - startPosition.y));
        float timeUp = NegSqrt((-2f * (maxHeight - startPosition.y)) / gravityY);
        float timeDown = NegSqrt((-2f * (maxHeight - finalPosition.y)) / gravityY);
        float timeTotal = timeUp + timeDown;

        float velMag = distance / timeTotal; //h = v * t
        velocity.x = velMag * normalizedMoveVec.x;
        velocity.z = velMag * normalizedMoveVec.z;
        maxDuration = timeTotal;
        return velocity;
    }

    /// <summary>
    /// Launch velocity for an elevation angle from the range relation dist = v² sin(2θ) / -g, using
    /// straight-line distance as the range. It also turns transform to face the target, and
    /// TransformVector maps the result into world space with that facing. At 45 degrees with dist
    /// 10 and gravityY -29.43, v0 is about 17.2 and both components are about 12.1.
    /// </summary>
    public Vector3 BallisticVel(Transform transform, Transform targetT, float angle)
    {
        var origin = transform.position;
        var target = targetT.position;
        var dist = Vector3.Distance(origin, target);
        transform.LookAt(target);

        var vel0 = Mathf.Sqrt(dist * -gravityY / Mathf.Sin(Mathf.Deg2Rad * angle * 2));
        var vely = vel0 * Mathf.Sin(Mathf.Deg2Rad * angle);
        var velz = vel0 * Mathf.Cos(Mathf.Deg2Rad * angle);

        var globalVel = new Vector3(0, vely, velz);
        var localVel = transform.TransformVector(globalVel);
        return localVel;
    }

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // The inspector value of maxHeightOffset is overwritten with 8 on every entry, and gravity
        // is three times the physics gravity.
        maxHeightOffset = 8f;
        projectile = animator.gameObject.GetComponent<BProjectileView>();
        gravityY = Physics.gravity.y*3f;
        gravityVec = new Vector3(0, gravityY, 0);
        Vector3 startPos = projectile.transform.position;
        endPos = projectile.CurrentTarget.targetPos.position;
        vel = FindInitialVelocityX(startPos, endPos, maxHeightOffset, 0);
        duration = 0;
		time = 0;

        potionSprite = projectile.GetComponentInChildren<SpriteRenderer>();
        potionSprite.sprite = DataAsset.Instance.def.globalAssets.GetPotionSprite(potionType, Rarity.Common);
    }

    Vector3 vel;
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        duration += Time.deltaTime;
        
        float timeStep = BProjectileUtil.fixedTimeStep;
        time += Time.deltaTime;
        while (time >= timeStep)
        {
            float dt = timeStep;

            // Do this manually rather than use AddForce so we can better control the visuals and
            // guarantee we'll reach the target
            // Move with the average of the old and new velocity over the step
            Vector3 pos = projectile.transform.position;
            // Because gravity is constant, averaging old and new velocity makes each step match
            // the closed-form parabola exactly, so the path follows the planned arc whatever the
            // step size.
            Vector3 nextVel = vel + gravityVec * dt;
            projectile.transform.position = pos + (vel + nextVel) * 0.5f * dt;
            vel = nextVel;

            // Check whether close enough to target
            float distance = Vector3.Distance(projectile.CurrentTarget.targetPos.position, projectile.transform.position);
            // Finishing needs both closeness and being below the endPos y captured on entry, so
            // the potion does not stop on its way up; the duration test ends it after the planned
            // flight time in any case.
            if ((distance < 0.5f && projectile.transform.position.y < endPos.y) || duration > maxDuration)
            {
                potionSprite.gameObject.SetActive(false);
                if (collisionTrack > AudioEffectType.BookStack5)
                {
                    SoundManager.PlaySFX(collisionTrack);
                }
                animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
                return;
            }
            time -= timeStep;
        }
    }
}


/// <summary>
/// Spawns an effect at the owner's attachTo point plus offset and moves it under the owner's
/// particle container while keeping its world position. Its x scale is mirrored when the caster
/// faces left. With no prefab, it just advances the animator.
/// </summary>
public class ACSpawnCasterPrefabBehaviour : StateMachineBehaviour
{
    public int targetSetIndex = 0;
    public Transform prefab;
    public Vector3 offset;
    public UnitAttachTo attachTo = UnitAttachTo.MaxHeight;
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (prefab == null)
        {
            animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
            return;
        }
        IUnitView owner = ACBehaviourUtil.GetOwnerView(animator);
        Vector3 hpBarPos = owner.GetTransform().position + owner.GetAttachToOffset(attachTo);
        Transform particle = GameObject.Instantiate<Transform>(prefab, hpBarPos+offset, Quaternion.identity);
        particle.SetParent(owner.GetParticleContainer(), true);
        particle.rotation = Quaternion.identity;
        IUnitView caster = ACBehaviourUtil.GetOwnerView(animator);
        if (!caster.IsFacingRight())
        {
            Vector3 sc = particle.localScale;
            sc.x *= -1;
            particle.localScale = sc;
        }
        animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
    }
}

/// <summary>
/// Spawns one projectile at the unit's targetPos and gives it every unit of the chosen apply-to
/// set, with a column-1 unit moved to the front of the list; when several units are in column 1,
/// the last one found wins.
/// </summary>
public class ACSpawnMultiTargetProjectileBehaviour : StateMachineBehaviour
{
    public int targetSetIndex = 0;
    public Transform projectilePrefab;
    public RuntimeAnimatorController animationController;
    public Vector3 offset;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        BUnitView unit = animator.gameObject.GetComponent<BUnitView>();
        Transform target = unit.targetPos;
        BProjectileView projectile = BProjectileViewUtil.SpawnProjectile(target, projectilePrefab, unit, animationController, offset);
        BSkillApplyToModel enemyApplyToSet = unit.gameControllerView.activeTurn.GetApplyToSet(targetSetIndex);

        // Copied into a new list so the reorder leaves the apply set's own unitActions order
        // unchanged.
        List<BSkillApplyToUnitModel> enemyApplyTo = new List<BSkillApplyToUnitModel>();
        enemyApplyTo.AddRange(enemyApplyToSet.unitActions);

        BSkillApplyToUnitModel centerUnit = null;
        foreach(BSkillApplyToUnitModel atu in enemyApplyTo) {
            if (atu.unitModel.column == 1) {
                centerUnit = atu;
            }
        }
        if (centerUnit != null) {
            enemyApplyTo.Remove(centerUnit);
            enemyApplyTo.Insert(0, centerUnit);
        }

        projectile.Init(unit, enemyApplyTo);
        projectile.transform.rotation = target.rotation;
        unit.gameControllerView.activeTurn.targetCount++;

        // Resets the per-set integer parameter, for example "TargetSetCount2" for index 2, before
        // firing the string trigger NextState.
        string s = "TargetSetCount" + targetSetIndex.ToString();
        animator.SetInteger(s, 0);
        animator.SetTrigger("NextState");
    }
}
