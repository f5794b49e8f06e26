/*
 * Tracks a projectile's list of skill targets and keeps the game controller's active projectile
 * count in step. Init counts the projectile once when it has at least one target, and NextTarget
 * advances the index and decrements the count when no targets remain. BProjectileViewUtil
 * instantiates the projectile under the particle container, attaches its animator controller and a
 * BProjectileView, and makes sure the root carries an auto-destroy component while removing nested
 * ones.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Morpheus;

public class BProjectileView : MonoBehaviour {

	[HideInInspector]
	public BUnitView owner;
	List<BSkillApplyToUnitModel> targets;
	public int targetIndex;

	[HideInInspector]
	public Animator animator;

	public List<ParticleSystem> particleSystems;
	public int targetSetIndex;
	public bool testParticleSystemsActive;

	/// <summary>
	/// Raw target record at the current index. CurrentTarget resolves the same record to its unit
	/// view through the game controller.
	/// </summary>
	public BSkillApplyToUnitModel CurrentTargetTest { 
		get {
			if (targetIndex >= targets.Count) {
				Debug.LogError("invalid index");
			}
			return targets[targetIndex];
		}
	}
	
	public BUnitView CurrentTarget { 
		get {
			if (targetIndex >= targets.Count) {
				Debug.LogError("invalid index");
			}
			return owner.gameControllerView.GetUnitView(targets[targetIndex].unitModel);
		}
	}
	
	public bool IsFirstTarget { get { return targetIndex == 0; } }
	public void NextTarget() {
		++targetIndex; 
		// Decrements on every call that leaves TargetCount at or below zero. With two targets, the
		// second NextTarget call releases the count, so callers stop advancing once it reaches
		// zero.
		if (TargetCount <= 0) {
			owner.teamView.gameControllerView.activeProjectileCount--;
		}
	}
	/// <summary>
	/// Targets still ahead of the index: three targets with the index at 1 leaves 2.
	/// </summary>
	public int TargetCount { get { return targets.Count - targetIndex; } }

	public void SetParticleSystemsActive(bool enabled) {
		testParticleSystemsActive = enabled;
		foreach (ParticleSystem ps in particleSystems) {
			if (ps != null) {
				// Turning emission off stops new particles but lets those already emitted finish.
				ps.loop = false; 
				ps.enableEmission = enabled;
			}
		}
	}

	public void Init(BUnitView owner, List<BSkillApplyToUnitModel> targets) {
		this.owner = owner;
		this.targets = targets;
		targetIndex = 0;
		// An empty list is never counted, matching NextTarget, which decrements only on reaching
		// the end.
		if (TargetCount > 0) {
			owner.teamView.gameControllerView.activeProjectileCount++;
		}
	}
	
	public void Init(BUnitView owner, BSkillApplyToUnitModel target) {
		this.owner = owner;
		targets = new List<BSkillApplyToUnitModel>();
		targets.Add(target);
		targetIndex = 0;
		if (TargetCount > 0) {
			owner.teamView.gameControllerView.activeProjectileCount++;
		}
	}
	
	public void Awake() {
		animator = GetComponent<Animator>();
	}
}

public class BProjectileViewUtil {
	/// <summary>
	/// Instantiates the prefab and adds an auto-destroy component to the root unless one is already
	/// there.
	/// </summary>
	public static Transform SpawnAutoDestroyPrefab(Transform prefab, Vector3 location, Quaternion rotation) {
		Transform inst = GameObject.Instantiate(prefab, location, rotation);
		BParticleSystemAutoDestroy autoDestroy = inst.gameObject.GetComponent<BParticleSystemAutoDestroy>();
		if (autoDestroy == null) {
			autoDestroy = inst.gameObject.AddComponent<BParticleSystemAutoDestroy>();
		}
		return inst;
	}
	
	public static BProjectileView SpawnProjectile(Transform target, Transform projectilePrefab, BUnitView unit, RuntimeAnimatorController animationController, Vector3 offset) {
				
		// The projectile spawns at the target's position plus offset with no rotation. SetParent
		// keeps that world position.
		Vector3 location = target.position + offset;
		Quaternion rotation = Quaternion.identity;

	
		Transform inst = GameObject.Instantiate(projectilePrefab, location, rotation);
		inst.SetParent(unit.gameControllerView.particleContainer, true);

		BProjectileView projectile = null;

		// With a controller, a new BProjectileView is added and its particle list collects every
		// ParticleSystem on the instance, including the root. Without one, the method relies on a
		// BProjectileView already on the prefab.
		if (animationController != null) {
			Animator animator = inst.GetComponent<Animator>();
			if (animator == null) {
				animator = inst.gameObject.AddComponent<Animator>();
			}
			animator.runtimeAnimatorController = animationController;
			
			projectile = inst.gameObject.AddComponent<BProjectileView>();
			projectile.particleSystems = new List<ParticleSystem>();
			projectile.particleSystems.AddRange(inst.gameObject.GetComponentsInChildren<ParticleSystem>());

		} else {
			Debug.LogError("Null animationController. BProjectileViewUtil::SpawnProjectile()");
			projectile = inst.GetComponent<BProjectileView>();
		}

		
		// Auto-destroy components on child objects are destroyed and one on the projectile's own
		// object is kept, so the instance is cleaned up as a whole.
		BParticleSystemAutoDestroy[] autoDestroys = inst.gameObject.GetComponentsInChildren<BParticleSystemAutoDestroy>();
		BParticleSystemAutoDestroy autoDestroy = null;
		if (autoDestroys.Length > 0) {
			foreach (BParticleSystemAutoDestroy d in autoDestroys) {
				if (d.gameObject != projectile.gameObject) {
					GameObject.Destroy(d);
					Debug.LogError("Projectiles shouldn't have nested BParticleSystemAutoDestroy. " + inst.gameObject.name);
				} else {
					autoDestroy = d;
				}
			}
		}
		if (autoDestroy == null) {
			inst.gameObject.AddComponent<BParticleSystemAutoDestroy>();
		}
		
		return projectile;
	}
}
