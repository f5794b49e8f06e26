/*
 * Binds one combat unit's model to its on-screen presentation: Create subscribes to the model's
 * events, and each handler turns a command or state change into hit text, HP-bar buff counts,
 * colour effects, attached particles, camera shakes and animator triggers. Starting a command adds
 * lasting visuals, processing it shows that tick's numbers and counts, and undoing it removes what
 * processing added, so the three handlers must stay in step. Update runs every frame: it retries a
 * death deferred while a skill was running, replays a deferred revive, finishes a skill once the
 * turn allows it, and flips the sprite to match facing. The state field, the animator and several
 * deferral flags pass these steps between frames. teamView must be assigned before Create, because
 * gameControllerView and every hit-text call reach the controller through it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using Secure;
using UnityEngine;


public class BUnitView : MonoBehaviour, IUnitView
{
	
	/// <summary>
	/// When set, Update refills hp to maxHP every frame.
	/// </summary>
	public bool debugMaxHealth;
	
	public Transform targetPos;
	
	[HideInInspector]
	public BoxCollider boxCollider;
	
	public BTargetJump targetJump;
	
	[HideInInspector]
	public BTeamView teamView;
	
	public RuntimeAnimatorController animationController;
	
	public BUnitModel unitModel;
	
	public WeaponAsset weaponAsset;
	
	public BUnitState state;
	
	public DragonBonesArmatureView armature;
	
	[HideInInspector]
	public BHPBarView hpBar;
	
	[HideInInspector]
	public Animator animator;
	
	/// <summary>
	/// Set by EndSkillOnNextFrame. Update waits until the active turn has no targets left and the
	/// controller allows a next turn, then calls AnimatorEndSkill and clears it.
	/// </summary>
	[HideInInspector]
	public bool endSkillOnNextFrame;
	
	/// <summary>
	/// Particles keyed by effect op; EndEffectOp stops the emission of one and drops its key.
	/// </summary>
	public Dictionary<EffectModelOp, BMatchBonePositionView> boneParticles = new Dictionary<EffectModelOp, BMatchBonePositionView>();
	
	public bool facingRight = true;
	
	/// <summary>
	/// True while a 180-degree turn has been applied; Update compares it with facingRight to decide
	/// whether to turn again.
	/// </summary>
	private bool flipped;
	
	public Transform localTransform;
	
	public BBuffEffectsView agroEffect;
	
	public BBuffEffectsView poisonDOTEffect;
	
	public BBuffEffectsView shadowDOTEffect;
	
	public BBuffEffectsView healthRegenEffect;
	
	public BBuffEffectsView bonusHealthEffect;
	
	public BBuffEffectsView reflectDamageEffect;
	
	public BBuffEffectsView physicalStunEffect;
	
	public BBuffEffectsView freezeStunEffect;
	
	public BBuffEffectsView untargetableEffect;
	
	public BUnitViewColorEffect aliments;
	
	public BSpawnPrefabLimitView shieldHitEffect;
	
	public BSpawnPrefabLimitView shieldDestroyEffect;
	
	public Vector3 defaultPosition;
	
	public RuntimeAnimatorController unitAnimator;
	
	/// <summary>
	/// When true, the next UpdateAnimator fires the one-shot NextState trigger on the unit
	/// controller and clears the flag; AnimatorEndSkill sets it after switching back.
	/// </summary>
	[HideInInspector]
	public bool animatorSetToUnit = true;
	
	[HideInInspector]
	public UnitAsset unitAsset;
	
	public BUnitViewArmatureTransform armatureTransform;
	
	/// <summary>
	/// Filled in Create from the unit's skills and soul skill; a skill whose controller is missing
	/// still gets a key with a null value.
	/// </summary>
	public Dictionary<SkillCode, RuntimeAnimatorController> skillAnimationControllers;
	
	/// <summary>
	/// Records whether Killed stopped an active regen effect, so UnitModel_OnRevive adds it back.
	/// </summary>
	private bool passiveHPRegenEffectRemovedWhenKilled;
	
	/// <summary>
	/// The controller assigned in Create; Update only finishes a deferred death once the animator
	/// is back on it.
	/// </summary>
	private RuntimeAnimatorController defaultAnimatorController;
	
	/// <summary>
	/// Set when Killed is called during a skill or while projectiles fly; Update calls Killed again
	/// once state is Idle, no projectiles remain and the default controller is back.
	/// </summary>
	[HideInInspector]
	public bool killedWhileUsingSkill;
	
	/// <summary>
	/// Raised when a revive animation starts and lowered by ReviveComplete; without a controller
	/// both happen in the same call.
	/// </summary>
	[HideInInspector]
	public int playingReviveAnimationCount;
	
	/// <summary>
	/// Set when a revive arrives before the unit reaches Dead; Update then calls UnitModel_OnRevive
	/// with reviveHP.
	/// </summary>
	[HideInInspector]
	public bool waitingForDeadStateToRevive;
	
	private int reviveHP;
	
	/// <summary>
	/// The unit this one moved next to while guarding; the next turn without a guard target moves
	/// it home and clears this.
	/// </summary>
	private BUnitView coverTarget;
	
	public void EndEffectOp(EffectModelOp op)
	{
		// An op with no stored particles is ignored.
		if (boneParticles.ContainsKey(op))
		{
			BParticleSystemAutoDestroy particles = boneParticles[op].GetComponent<BParticleSystemAutoDestroy>();
			particles.EndEmission();
			boneParticles.Remove(op);
		}
	}
	
	private void UnitModel_OnSheildStateChanged(bool shieldOn)
	{
		// Raising the shield starts the lasting bonus-health visual; losing it removes that visual
		// and also spawns a one-off break effect.
		if (shieldOn)
		{
			bonusHealthEffect.AddEffect();
		}
		else
		{
			bonusHealthEffect.RemoveEffect();
			shieldDestroyEffect.Spawn();
		}
	}
	
	private void UnitModel_OnShieldHit()
	{
		shieldHitEffect.Spawn();
	}
	
	private void UnitModel_OnStartCommand(BBaseCommand command)
	{
		// Lasting DOT visuals start here; the per-tick damage numbers come from
		// UnitModel_OnProcessAction. Physical and any other damage type only tint the unit.
		if (command is BDOTCommand)
		{
			BDOTCommand bDOTCommand = command as BDOTCommand;
			
			switch (bDOTCommand.damageType)
			{
				case DamageType.Poison:
					poisonDOTEffect.AddEffect();
					aliments.Start(BUnitViewColorEffectType.Poison);
					break;
				case DamageType.Shadow:
					shadowDOTEffect.AddEffect();
					aliments.Start(BUnitViewColorEffectType.Shadow);
					break;
				case DamageType.Physical:
					aliments.Start(BUnitViewColorEffectType.PhysicalDOT);
					break;
				default:
					aliments.Start(BUnitViewColorEffectType.PhysicalDOT);
					break;
			}
		}
		// Both regen kinds share one effect, and UnitModel_OnUndoCommand removes it for either
		// kind.
		if (command is BHealthRegenCommand || command is BFixedHealthRegenCommand)
		{
			healthRegenEffect.AddEffect();
		}
	}
	
	private void UnitModel_OnCoverDamage(int damageAmount, DamageType damageType)
	{
		gameControllerView.uiController.hitTextManager.DisplayAttacked(this, damageType, damageAmount, false, false, false);
		animator.SetTrigger(BUnitAnimationHashID.hurtTrigger);
	}
	
	private bool CanDisplayCommandEffects(BBaseCommand command)
	{
		// Until the team's passive skills are added, only health regen, fixed regen and
		// bonus-health shield commands reach the display handlers; all other commands are dropped
		// silently.
		if (teamView.teamModel.passiveSkillsAdded)
		{
			return true;
		}
		return command is BHealthRegenCommand || command is BBonusHealthShieldCommand || command is BFixedHealthRegenCommand;
	}
	
	public void UnitModel_OnProcessAction(BBaseCommand command)
	{
		// Soul point damage is shown before the display gate, so it appears even while other
		// commands are dropped; a unit missing from appliedUnitDamage counts as 0 and shows
		// nothing.
		if (command is BSoulPointsDamageCommand)
		{
			BSoulPointsDamageCommand bSoulPointsDamageCommand = command as BSoulPointsDamageCommand;
			int soulPointsDamage = (!bSoulPointsDamageCommand.appliedUnitDamage.ContainsKey(unitModel)) ? 0 : bSoulPointsDamageCommand.appliedUnitDamage[unitModel];
			if (soulPointsDamage > 0)
			{
				gameControllerView.uiController.hitTextManager.DisplayAttacked(this, DamageType.TrueDamage, soulPointsDamage, false, false, false);
			}
		}
		if (!CanDisplayCommandEffects(command))
		{
			return;
		}
		// The flag is consumed here, so the Blocked text appears once per block.
		if (unitModel.stats.wallBlocked)
		{
			unitModel.stats.wallBlocked = false;
			gameControllerView.uiController.hitTextManager.DisplayText(HitTextFloatType.Dodge, this, false, Localization.Instance.GetText("Combat.Info.Blocked"));
		}
		if (command is BDealDamageCommand)
		{
			BDealDamageCommand bDealDamageCommand = command as BDealDamageCommand;
			bool highResistance = bDealDamageCommand.highResistance;
			BUnitView unitView = gameControllerView.GetUnitView(bDealDamageCommand.attacker);
			// On a dodge counter the attacker plays its counter animation and this unit skips its
			// hurt trigger below.
			if (bDealDamageCommand.isDodgeCounter)
			{
				unitView.animator.SetTrigger(BUnitAnimationHashID.counterTrigger);
				gameControllerView.uiController.hitTextManager.DisplayDodgeCounter(this);
			}
			if (bDealDamageCommand.isCounter)
			{
				gameControllerView.uiController.hitTextManager.DisplayCounter(this);
			}
			// Only one shake plays per hit, in this priority: soul skill, then a boss attacker,
			// then a crit.
			if (bDealDamageCommand.skill.skillAsset.skillType == SkillType.Soul)
			{
				gameControllerView.cameraShake.SoulSkillHitShake();
			}
			else if (bDealDamageCommand.skill.owner.unitAsset.isBoss)
			{
				gameControllerView.cameraShake.BossHitShake();
			}
			else if (bDealDamageCommand.isCrit)
			{
				gameControllerView.cameraShake.CritHitShake();
			}
			gameControllerView.uiController.hitTextManager.DisplayAttacked(this, bDealDamageCommand.damageType, bDealDamageCommand.damageAmount, bDealDamageCommand.isCrit, highResistance, false);
			if (!bDealDamageCommand.isDodgeCounter)
			{
				animator.SetTrigger(BUnitAnimationHashID.hurtTrigger);
			}
			if (bDealDamageCommand.isImmuneToDamage)
			{
				gameControllerView.uiController.hitTextManager.DisplayText(HitTextFloatType.StandardHit, this, false, Localization.Instance.GetText("Combat.Info.Immune"));
			}
			// Reflected damage is shown over the attacker, and bonus damage over this unit with
			// the bonus flag set.
			foreach (BDealDamageReflect reflect in bDealDamageCommand.reflectDamageToAttacker)
			{
				gameControllerView.uiController.hitTextManager.DisplayAttacked(unitView, reflect.damageType, reflect.damageAmount, false, false, false);
			}
			foreach (BDealDamageBonus bonus in bDealDamageCommand.bonusDamage)
			{
				gameControllerView.uiController.hitTextManager.DisplayAttacked(this, bonus.damageType, bonus.damageAmount, bDealDamageCommand.isCrit, false, true);
			}
			if (bDealDamageCommand.vampireHealToAttacker > 0)
			{
				gameControllerView.uiController.hitTextManager.DisplayHealed(unitView, bDealDamageCommand.vampireHealToAttacker);
			}
		}
		else if (command is BRemoveBuffsCommand)
		{
			BRemoveBuffsCommand bRemoveBuffsCommand = command as BRemoveBuffsCommand;
			if (bRemoveBuffsCommand.totalDamageApplied > 0)
			{
				gameControllerView.uiController.hitTextManager.DisplayAttacked(this, DamageType.Physical, bRemoveBuffsCommand.totalDamageApplied, false, false, false);
			}
		}
		else if (command is BUntargetableCommand)
		{
			// Counted here, not in the general buff block below, which leaves untargetable out so
			// the HP bar is incremented only once.
			hpBar.IncBuff(command.BuffType);
			untargetableEffect.AddEffect();
		}
		else if (command is BDOTCommand)
		{
			BDOTCommand bDOTCommand = command as BDOTCommand;
			gameControllerView.uiController.hitTextManager.DisplayAttacked(this, bDOTCommand.damageType, bDOTCommand.GetCurrentDamageAmount(), false, false, false);
			foreach (BDOTCommandBonusDamage bonusDamage in bDOTCommand.bonusDamageList)
			{
				gameControllerView.uiController.hitTextManager.DisplayAttacked(this, bonusDamage.damageType, bonusDamage.damageAmount, false, false, true);
			}
		}
		else if (command is BHealthRegenCommand)
		{
			BHealthRegenCommand bHealthRegenCommand = command as BHealthRegenCommand;
			gameControllerView.uiController.hitTextManager.DisplayHealed(this, bHealthRegenCommand.GetCurrentHealAmount());
		}
		else if (command is BFixedHealthRegenCommand)
		{
			BFixedHealthRegenCommand bFixedHealthRegenCommand = command as BFixedHealthRegenCommand;
			gameControllerView.uiController.hitTextManager.DisplayHealed(this, bFixedHealthRegenCommand.GetCurrentHealAmount());
		}
		else if (command is BHealCommand)
		{
			BHealCommand bHealCommand = command as BHealCommand;
			gameControllerView.uiController.hitTextManager.DisplayHealed(this, bHealCommand.healAmount);
		}
		else if (command is BBasicCommand)
		{
			BBasicCommand bBasicCommand = command as BBasicCommand;
			BBasicActionType op = bBasicCommand.op;
			if (op == BBasicActionType.Dodge)
			{
				// The dodge animation plays only from Idle, but the dodge text always shows.
				if (state == BUnitState.Idle)
				{
					animator.SetTrigger("Dodge");
				}
				gameControllerView.uiController.hitTextManager.DisplayDodge(this);
			}
		}
		else if (command is BStunCommand)
		{
			gameControllerView.cameraShake.StunShake();
			BStunCommand bStunCommand = command as BStunCommand;
		
			
			switch (bStunCommand.stunType)
			{
				
				case BStunType.Physical:
					physicalStunEffect.AddEffect();
					aliments.Start(BUnitViewColorEffectType.PhysicalStun);
					break;
				case BStunType.Freeze:
					freezeStunEffect.AddEffect();
					aliments.Start(BUnitViewColorEffectType.Freeze);
					break;
				case BStunType.Toad:
					// Main bosses never take the frog form: toad and polymorph fall back to the
					// physical stun visuals. Other units push the Frog transformation for both,
					// and undo pops it.
					if (unitModel.unitAsset.IsMainBoss())
					{
						physicalStunEffect.AddEffect();
						aliments.Start(BUnitViewColorEffectType.PhysicalStun);
					}
					else
					{
						armatureTransform.Push(BArmatureTransformation.Frog);
					}
					break;
				case BStunType.Polymorph:
					if (unitModel.unitAsset.IsMainBoss())
					{
						physicalStunEffect.AddEffect();
						aliments.Start(BUnitViewColorEffectType.PhysicalStun);
					}
					else
					{
						armatureTransform.Push(BArmatureTransformation.Frog);
					}
					break;
				default:
					Debug.LogError("NYI " + bStunCommand.stunType);
					break;
			
			}
					
		}
		else if (command is BAgroCommand)
		{
			agroEffect.AddEffect();
		}
		// General buff count: agro, both regen kinds and untargetable are excluded, along with the
		// kinds IgnoreBuff names. UnitModel_OnUndoCommand uses the same exclusions so each IncBuff
		// is matched by a DecBuff.
		if (command.IsBuff && !(command is BAgroCommand) && !(command is BHealthRegenCommand) && !(command is BFixedHealthRegenCommand) && !(command is BUntargetableCommand) && !IgnoreBuff(command))
		{
			hpBar.IncBuff(command.BuffType);
			string buffText = command.FormatBuff();
			if (!string.IsNullOrEmpty(buffText))
			{
				gameControllerView.uiController.hitTextManager.DisplayBuff(this, buffText);
			}
		}
		if (command is BIncreaseAttackDamageForTurnsCommand)
		{
			aliments.Start(BUnitViewColorEffectType.Rage);
		}
		if (command.IsDebuff && !IgnoreBuff(command))
		{
			hpBar.IncDebuff(command.BuffType);
			// This debuff's text is shown over the attacker, using its buff format.
			if (command is BIncreaseAttackDamageForTargetCommand)
			{
				BIncreaseAttackDamageForTargetCommand bIncreaseAttackDamageForTargetCommand = command as BIncreaseAttackDamageForTargetCommand;
				gameControllerView.uiController.hitTextManager.DisplayBuff(gameControllerView.GetUnitView(bIncreaseAttackDamageForTargetCommand.attacker), bIncreaseAttackDamageForTargetCommand.FormatBuff());
			}
			else
			{
				string debuffText = command.FormatDebuff();
				if (!string.IsNullOrEmpty(debuffText))
				{
					gameControllerView.uiController.hitTextManager.DisplayDebuff(this, debuffText);
				}
			}
		}
	}
	
	private void UnitModel_OnAutoRevived(BAutoReviveType autoReviveType, int reviveHP)
	{
		// Defy-death shows only its label; a magic-jar revive also shows the restored HP.
		if (autoReviveType == BAutoReviveType.defyDeath)
		{
			gameControllerView.uiController.hitTextManager.DisplayDefyDeath(this);
		}
		else if (autoReviveType == BAutoReviveType.magicJar)
		{
			gameControllerView.uiController.hitTextManager.DisplayHealed(this, reviveHP);
			gameControllerView.uiController.hitTextManager.DisplayMajicJar(this);
		}
	}
	
	private void UnitModel_OnUndoCommand(BBaseCommand command)
	{
		// Uses the same gate as processing, so a command dropped there is also dropped on undo and
		// the counts stay balanced.
		if (!CanDisplayCommandEffects(command))
		{
			return;
		}
		if (command is BReflectMeleeDamageCommand)
		{
			EndEffectOp(EffectModelOp.ReflectMeleeAttacks);
		}
		if (command is BBonusDamageCommand)
		{
			EndEffectOp(EffectModelOp.ExtraDamageForDamageType);
		}
		// Mirrors the stun handling in UnitModel_OnProcessAction case by case, removing what it
		// added.
		if (command is BStunCommand)
		{
			
			BStunCommand bStunCommand = command as BStunCommand;
		
			switch (bStunCommand.stunType)
			{
				case BStunType.Physical:
					physicalStunEffect.RemoveEffect();
					aliments.End(BUnitViewColorEffectType.PhysicalStun);
					break;
				case BStunType.Freeze:
					freezeStunEffect.RemoveEffect();
					aliments.End(BUnitViewColorEffectType.Freeze);
					break;
				case BStunType.Toad:
					if (unitModel.unitAsset.IsMainBoss())
					{
						physicalStunEffect.RemoveEffect();
						aliments.End(BUnitViewColorEffectType.PhysicalStun);
					}
					else
					{
						armatureTransform.Pop(BArmatureTransformation.Frog);
					}
					break;
				case BStunType.Polymorph:
					if (unitModel.unitAsset.IsMainBoss())
					{
						physicalStunEffect.RemoveEffect();
						aliments.End(BUnitViewColorEffectType.PhysicalStun);
					}
					else
					{
						armatureTransform.Pop(BArmatureTransformation.Frog);
					}
					break;
				default:
					Debug.LogError("NYI " + bStunCommand.stunType);
					break;
			}
			
		}
		else if (command is BUntargetableCommand)
		{
			hpBar.DecBuff(command.BuffType);
			untargetableEffect.RemoveEffect();
		}
		else if (command is BDOTCommand)
		{
			BDOTCommand bDOTCommand = command as BDOTCommand;
			switch (bDOTCommand.damageType)
			{
			case DamageType.Poison:
				poisonDOTEffect.RemoveEffect();
				aliments.End(BUnitViewColorEffectType.Poison);
				break;
			case DamageType.Shadow:
				shadowDOTEffect.RemoveEffect();
				aliments.End(BUnitViewColorEffectType.Shadow);
				break;
			case DamageType.Physical:
				aliments.End(BUnitViewColorEffectType.PhysicalDOT);
				break;
			default:
				aliments.End(BUnitViewColorEffectType.PhysicalDOT);
				break;
			}
		}
		else if (command is BHealthRegenCommand || command is BFixedHealthRegenCommand)
		{
			healthRegenEffect.RemoveEffect();
		}
		else if (command is BAgroCommand)
		{
			agroEffect.RemoveEffect();
		}
		// Must keep the same conditions as the buff and debuff blocks in
		// UnitModel_OnProcessAction, or the HP bar counts drift.
		if (command.IsBuff && !(command is BAgroCommand) && !(command is BHealthRegenCommand) && !(command is BFixedHealthRegenCommand) && !(command is BUntargetableCommand) && !IgnoreBuff(command))
		{
			hpBar.DecBuff(command.BuffType);
		}
		if (command is BIncreaseAttackDamageForTurnsCommand)
		{
			aliments.End(BUnitViewColorEffectType.Rage);
		}
		if (command.IsDebuff && !IgnoreBuff(command))
		{
			hpBar.DecDebuff(command.BuffType);
		}
	}
	
	public void SetHPBarVisible(bool visible)
	{
		if (hpBar != null)
		{
			hpBar.SetVisible(visible);
		}
	}
	
	public UnitAsset GetUnitAsset()
	{
		return unitAsset;
	}
	
	public bool IsFacingRight()
	{
		return facingRight;
	}
	
	/// <summary>
	/// Targeting calls are passed to the controller's active turn rather than answered from this
	/// unit.
	/// </summary>
	public IUnitView GetCurrentUnitTarget(int targetSetIndex)
	{
		return gameControllerView.activeTurn.GetCurrentTarget(targetSetIndex);
	}
	
	public List<IUnitView> GetTargets(int targetSetIndex)
	{
		return gameControllerView.activeTurn.GetTargets(targetSetIndex);
	}
	
	public Transform GetLocalTransform()
	{
		return localTransform;
	}
	
	public Transform GetTransform()
	{
		return base.transform;
	}
	
	public BTargetJump GetTargetJump()
	{
		return targetJump;
	}
	
	public float GetUnitScale()
	{
		// A boss with no boss definition is drawn at 1.3 times size; a boss with a definition and
		// any other unit stay at 1. Create and GetAttachToOffset both use this value.
		if (unitModel.unitAsset.isBoss)
		{
			CombatBossDef bossDef = DataAsset.Instance.def.globalAssets.combat.GetBossDef(unitModel.unitAsset.unitCode);
			if (bossDef == null)
			{
				return 1.3f;
			}
			return 1f;
		}
		
		return 1f;
	}
	/// <summary>
	/// The height fraction is multiplied by the unit scale. Example: bounds height 200 gives 120 at
	/// Chest, 160 at Head and 180 at Forehead; a boss scaled 1.3 gets 156 at Chest. Every case uses
	/// z -0.5, and unknown cases give only that z.
	/// </summary>
	public Vector3 GetAttachToOffset(UnitAttachTo attachTo)
	{
		float z = -0.5f;
		float unitScale = GetUnitScale();
		switch (attachTo)
		{
		case UnitAttachTo.Chest:
			return new Vector3(0f, unitAsset.bounds.height * 0.6f * unitScale, z);
		case UnitAttachTo.Head:
			return new Vector3(0f, unitAsset.bounds.height * 0.8f * unitScale, z);
		case UnitAttachTo.Forehead:
			return new Vector3(0f, unitAsset.bounds.height * 0.9f * unitScale, z);
		case UnitAttachTo.MaxHeight:
			return new Vector3(0f, unitAsset.bounds.height * unitScale, z);
		default:
			return new Vector3(0f, 0f, z);
		}
	}
	
	public Transform GetParticleContainer()
	{
		return teamView.gameControllerView.particleContainer;
	}
	
	public void NextTarget(int targetSetIndex)
	{
		gameControllerView.activeTurn.NextTarget(targetSetIndex);
	}
	
	public int GetTargetsRemaining(int targetSetIndex)
	{
		return gameControllerView.activeTurn.GetTargetsRemaining(targetSetIndex);
	}
	
	public Vector3 GetDefaultPosition()
	{
		return defaultPosition;
	}
	
	public void DecTargetCount()
	{
		Debug.LogError("Don't call this");
	}
	
	/// <summary>
	/// Leaves the skill state at once if the unit is alive, while the controller swap in
	/// AnimatorEndSkill waits for Update.
	/// </summary>
	public void EndSkillOnNextFrame()
	{
		endSkillOnNextFrame = true;
		if (IsAlive() && state == BUnitState.UsingSkill)
		{
			state = BUnitState.Idle;
		}
	}
	
	public IDragonBonesArmature GetArmature()
	{
		return armature;
	}
	
	public void IncTargetCount()
	{
		Debug.LogError("Don't call this");
	}
	
	
	public BUnitCombatStats CombatStats
	{
		get
		{
			return unitModel.combatStats;
		}
	}
	/// <summary>
	/// Stun status comes from the colour-effect counter, not from the model.
	/// </summary>
	public bool IsStunned()
	{
		return aliments.totalStunCount > 0;
	}
	
	public int UnitLevel
	{
		get
		{
			return unitModel.level;
		}
	}
	
	public bool IsSelectedAlly
	{
		get
		{
			return teamView.selectedAllyUnit == this;
		}
	}
	
	public bool IsSelectedByEnemy
	{
		get
		{
			return teamView.OtherTeam.selectedEnemyUnit == this;
		}
	}
	
	public int row
	{
		get
		{
			return unitModel.row;
		}
	}
	
	public int column
	{
		get
		{
			return unitModel.column;
		}
	}
	
	public BGameControllerView gameControllerView
	{
		get
		{
			return teamView.gameControllerView;
		}
	}
	
	public BCombatModel combatModel
	{
		get
		{
			return gameControllerView.combatModel;
		}
	}
	
	public bool isPlayer
	{
		get
		{
			return teamView.IsPlayerTeam;
		}
	}
	
	public int hp
	{
		get
		{
			return unitModel.hp;
		}
	}
	
	/// <summary>
	/// Turns off auto-revive and clears the revive count before zeroing hp, so the unit stays dead.
	/// </summary>
	public void DebugKill()
	{
		unitModel.stats.autoReviveOnKilled = false;
		unitModel.stats.autoReviveOnKilledHP = (ObscuredInt)0;
		playingReviveAnimationCount = 0;
		unitModel.hp = 0;
	}
	
	/// <summary>
	/// Example: hp 30 with maxHP 120 gives 0.25; hp above maxHP clamps to 1.
	/// </summary>
	public float HPPercent
	{
		get
		{
			return Mathf.Clamp01((float)unitModel.hp / (float)unitModel.maxHP);
		}
	}
	
	public string UnitName
	{
		get
		{
			return unitAsset.UnitName;
		}
	}
	
	
	public Transform GetTargetPos()
	{
		return targetPos;
	}
	
	public bool IsAlive()
	{
		return unitModel.IsAlive();
	}
	
	public float GetHPPerc()
	{
		return unitModel.GetHPPerc();
	}
	
	public void SetDeadState()
	{
		state = BUnitState.Dead;
	}
	
	/// <summary>
	/// DestroyImmediate removes the old Animator at once instead of at the end of the frame, so the
	/// one added next replaces it on the same object. Callers must use the animator field
	/// afterwards, not an earlier reference.
	/// </summary>
	public void SetAnimatorController(RuntimeAnimatorController controller)
	{
		DestroyImmediate(animator);
		if (base.gameObject == null)
		{
			return;
		}
		animator = base.gameObject.AddComponent<Animator>();
		if (animator != null)
		{
			animator.runtimeAnimatorController = controller;
		}
	}
	
	/// <summary>
	/// Restores the unit controller, returns to Idle and lets the controller request the next turn.
	/// animatorSetToUnit makes the next UpdateAnimator fire NextState on the fresh controller.
	/// </summary>
	public void AnimatorEndSkill()
	{
		animatorSetToUnit = true;
		SetAnimatorController(unitAnimator);
		state = BUnitState.Idle;
		state = BUnitState.Idle;
		gameControllerView.canRequestNextTurn = true;
	}
	
	/// <summary>
	/// These four kinds appear as fixed icons set from stats by CheckFixedBuffs, so they are kept
	/// out of the counted buff and debuff totals.
	/// </summary>
	private bool IgnoreBuff(BBaseCommand cmd)
	{
		return cmd is BNextTurnIncreasesDodgeChanceCommand || cmd is BReduceNextAttackDamageCommand || cmd is BReflectDamageWhenAttackedNextCommand || cmd is BNextAttackExtraDamageCommand;
	}
	
	private void CheckFixedBuffs()
	{
		// Defense shows while any of the three next-attack defensive stats is above zero, and
		// Attack while the extra damage amount is positive.
		hpBar.SetFixedBuff(CommandBuffType.Defense, unitModel.stats.nextTurnIncreasesDodgeChance > 0f || unitModel.stats.reduceNextAttackDamagePercent > 0f || unitModel.stats.nextAttackReflectDamagePercent > 0f);
		hpBar.SetFixedBuff(CommandBuffType.Attack, (int)unitModel.stats.nextAttackExtraDamageAmount > 0);
	}
	
	public void Update()
	{
		CheckFixedBuffs();
		// Retries a death that Killed postponed, once the skill has finished and no projectile is
		// in flight; returning skips the rest of this frame.
		if (killedWhileUsingSkill && state == BUnitState.Idle && gameControllerView.activeProjectileCount == 0 && animator.runtimeAnimatorController == defaultAnimatorController)
		{
			killedWhileUsingSkill = false;
			Killed();
			return;
		}
		// A revive that came in during the death animation is applied on the first frame the unit
		// is Dead.
		if (state == BUnitState.Dead && waitingForDeadStateToRevive)
		{
			waitingForDeadStateToRevive = false;
			UnitModel_OnRevive(reviveHP);
		}
		if (debugMaxHealth)
		{
			unitModel.hp = unitModel.maxHP;
		}
		// Finishing the skill returns early, so the shield effects, facing and animator update
		// wait until the next frame.
		if (endSkillOnNextFrame && gameControllerView.activeTurn.targetCount == 0 && gameControllerView.CanStartNextTurn())
		{
			AnimatorEndSkill();
			endSkillOnNextFrame = false;
			return;
		}
		shieldHitEffect.Update();
		shieldDestroyEffect.Update();
		// Turns when facing and flip state disagree. Example: after UnitModel_OnSpawnMage clears
		// facingRight while flipped is false, both transforms rotate 180 about Y, localTransform's
		// x scale is negated, and flipped becomes true, so later frames do nothing.
		if ((facingRight && flipped) || (!facingRight && !flipped))
		{
			base.transform.Rotate(Vector3.up, 180f);
			localTransform.Rotate(Vector3.up, 180f);
			Vector3 localScale = localTransform.localScale;
			localScale.x *= -1f;
			localTransform.localScale = localScale;
			flipped = !flipped;
		}
		UpdateAnimator();
	}
	
	private void UpdateAnimator()
	{
		// Only a controller whose first parameter is IsUnit, the unit controller, receives hp and
		// the NextState trigger; other controllers are left alone.
		if (animator.parameterCount == 0)
		{
			Debug.LogWarning("No params?  " + animator.name + " ");
			return;
		}
		string name = animator.parameters[0].name;
		if (name == "IsUnit")
		{
			animator.SetInteger(BUnitAnimationHashID.hpParam, hp);
			if (animatorSetToUnit)
			{
				animator.SetTrigger("NextState");
				animatorSetToUnit = false;
			}
		}
	}
	
	private void OnDestroy()
	{
		if (hpBar != null && hpBar.gameObject != null)
		{
			Destroy(hpBar.gameObject);
		}
		// Must remove exactly the handlers Create added, including the turn-start handler on the
		// combat model, so no event calls this view after it is destroyed.
		unitModel.OnStartCommand -= UnitModel_OnStartCommand;
		unitModel.OnProcessCommand -= UnitModel_OnProcessAction;
		unitModel.OnUndoCommand -= UnitModel_OnUndoCommand;
		unitModel.OnSheildStateChanged -= UnitModel_OnSheildStateChanged;
		unitModel.OnShieldHit -= UnitModel_OnShieldHit;
		unitModel.OnRevive -= UnitModel_OnRevive;
		unitModel.OnDestroy -= UnitModel_OnDestroy;
		unitModel.OnSpawnMage -= UnitModel_OnSpawnMage;
		unitModel.OnKilled -= UnitModel_OnKilled;
		unitModel.OnRescue -= UnitModel_OnRescue;
		unitModel.OnAutoRevived -= UnitModel_OnAutoRevived;
		unitModel.stats.OnRagePotionChanged -= Stats_OnRagePotionChanged;
		unitModel.OnDirectlyApplyDamage -= UnitModel_OnDirectlyApplyDamage;
		unitModel.OnCoverDamage -= UnitModel_OnCoverDamage;
		unitModel.CombatModel.OnStartTurn -= CombatModel_OnStartTurn;
		unitModel.OnGuardDamage -= UnitModel_OnGuardDamage;
		unitModel = null;
	}
	
	/// <summary>
	/// Sets unitModel first, because the handlers and several steps below read it. The hero record
	/// comes from the player profile only outside replays; otherwise it is null.
	/// </summary>
	public void Create(BGameControllerView gc, BUnitModel unitModel)
	{
		this.unitModel = unitModel;
		if (unitModel.unitAsset.unitType == UnitType.Hero && !gameControllerView.IsReplay())
		{
			unitModel.hero = PlayerProfile.Instance.GetHero(unitModel.unitCode);
		}
		else
		{
			unitModel.hero = null;
		}
		weaponAsset = ((unitModel.teamMember.weapon == null) ? null : unitModel.teamMember.weapon.weaponDef);
		unitModel.OnStartCommand += UnitModel_OnStartCommand;
		unitModel.OnProcessCommand += UnitModel_OnProcessAction;
		unitModel.OnUndoCommand += UnitModel_OnUndoCommand;
		unitModel.OnSheildStateChanged += UnitModel_OnSheildStateChanged;
		unitModel.OnShieldHit += UnitModel_OnShieldHit;
		unitAsset = unitModel.unitAsset;
		unitModel.OnRevive += UnitModel_OnRevive;
		unitModel.OnDestroy += UnitModel_OnDestroy;
		unitModel.OnCoverDamage += UnitModel_OnCoverDamage;
		unitModel.CombatModel.OnStartTurn += CombatModel_OnStartTurn;
		unitModel.OnGuardDamage += UnitModel_OnGuardDamage;
		unitModel.OnKilled += UnitModel_OnKilled;
		unitModel.OnRescue += UnitModel_OnRescue;
		unitModel.OnAutoRevived += UnitModel_OnAutoRevived;
		unitModel.stats.OnRagePotionChanged += Stats_OnRagePotionChanged;
		unitModel.OnDirectlyApplyDamage += UnitModel_OnDirectlyApplyDamage;
		
	
		armatureTransform = new BUnitViewArmatureTransform();
		armatureTransform.Init(this);
		// unitAnimator is the controller AnimatorEndSkill restores, and defaultAnimatorController
		// records the first one assigned here for Update's deferred-death check.
		unitAnimator = unitAsset.LoadAnimatorController();
		float armatureScale = unitAsset.view.GetArmatureScale();
		armatureScale *= GetUnitScale();
		armature.transform.localScale = new Vector3(armatureScale, armatureScale, 1f);
		if (unitAsset.unitType != UnitType.Hero && unitAsset.unitType != UnitType.Monster && unitAsset.soulSkillDef.skillAsset != null)
		{
			Debug.LogError("Only heroes and monsters can have soul skills");
		}
		state = BUnitState.Idle;
		animator = GetComponent<Animator>();
		animator.runtimeAnimatorController = unitAsset.LoadAnimatorController();
		
		defaultAnimatorController = animator.runtimeAnimatorController;
		defaultPosition = base.transform.position;
		// Effect views are built here, so handlers that use them only work after Create.
		var combat = DataAsset.Instance.def.globalAssets.combat;
		agroEffect = new BBuffEffectsView(this, combat.agroPrefab, UnitAttachTo.MaxHeight);
		healthRegenEffect = new BBuffEffectsView(this, combat.healthRegenPrefab, UnitAttachTo.ZeroPos);
		untargetableEffect = new BBuffEffectsView(this, combat.untargetablePrefab, UnitAttachTo.ZeroPos);
		bonusHealthEffect = new BBuffEffectsView(this, combat.bonusHealthPrefab, UnitAttachTo.Chest);
		shieldHitEffect = new BSpawnPrefabLimitView(this, combat.bonusHealthHitPrefab, 1f, UnitAttachTo.Chest);
		shieldDestroyEffect = new BSpawnPrefabLimitView(this, combat.bonusHealthBreakPrefab, 1f, UnitAttachTo.Chest);
		reflectDamageEffect = new BBuffEffectsView(this, combat.reflectDamageEffectPrefab, UnitAttachTo.Chest);
		poisonDOTEffect = new BBuffEffectsView(this, combat.poisonDOTEffectPrefab, UnitAttachTo.Chest);
		shadowDOTEffect = new BBuffEffectsView(this, combat.shadowDOTEffectPrefab, UnitAttachTo.Chest);
		
		physicalStunEffect = new BBuffEffectsView(this, combat.GetStunTypeEffect(BStunType.Physical).effectPrefab, UnitAttachTo.Head);
		freezeStunEffect = new BBuffEffectsView(this, combat.GetStunTypeEffect(BStunType.Freeze).effectPrefab, UnitAttachTo.Chest);
		gameControllerView.UnitCreated(this);
		skillAnimationControllers = new Dictionary<SkillCode, RuntimeAnimatorController>();
		
		foreach (UnitSkillDef skillDef in unitAsset.skillDefs)
		{
			MapSkillAC(skillDef);
		}
		if (unitAsset.soulSkillDef != null && unitAsset.soulSkillDef.skillAsset != null)
		{
			MapSkillAC(unitAsset.soulSkillDef);
		}
		boxCollider = GetComponentInChildren<BoxCollider>();
		aliments = new BUnitViewColorEffect();
		aliments.Init(this);
		armature.unit = this;
		// A shield already present when the view is created gets its visual now, since only later
		// changes raise the event.
		if (this.unitModel.BonusHPSheild > 0)
		{
			UnitModel_OnSheildStateChanged(true);
		}
		// Needs boxCollider, which is found a few lines above.
		UpdateCollider();
		this.unitModel.OnSpawnMage += UnitModel_OnSpawnMage;
		if (unitModel.IsMirrorImage)
		{
			EnableSelection(false);
		}
		if (unitAsset.unitCode == UnitCode.PotionUser)
		{
			localTransform.gameObject.SetActive(false);
		}
		// Summoned units get an arrival prefab at their feet: dragon minions use their own, all
		// others the cloud.
		if (unitModel.summoned)
		{
			if (unitModel.unitCode == UnitCode.DragonMinion)
			{
				SpawnAttachedPrefab(combat.summonDragonMinionPrefab, UnitAttachTo.ZeroPos);
			}
			else
			{
				SpawnAttachedPrefab(combat.summonCloudPrefab, UnitAttachTo.ZeroPos);
			}
		}
	}
	
	/// <summary>
	/// Shows the damage number and plays the fire-of-rebirth effect at the chest each time.
	/// </summary>
	private void UnitModel_OnDirectlyApplyDamage(int damageAmount, DamageType type)
	{
		gameControllerView.uiController.hitTextManager.DisplayAttacked(this, type, damageAmount, false, false, false);
		var combat = DataAsset.Instance.def.globalAssets.combat;
		SpawnAttachedPrefab(combat.fireOfRebirthPrefab, UnitAttachTo.Chest);
	}
	
	private void Stats_OnRagePotionChanged(bool isOn)
	{
	}
	
	private void UnitModel_OnRescue(BUnitModel sender, BUnitModel coverUnit)
	{
	}
	
	private void UnitModel_OnKilled()
	{
		Killed();
		// Killing the main boss also kills its whole team and triggers the background's
		// end-of-stage animation.
		if (unitAsset.IsMainBoss())
		{
			teamView.KillTeam();
			gameControllerView.bossBackgroundAnimator.SetTrigger("EndStage");
		}
	}
	
	/// <summary>
	/// The box matches the asset's bounds, and center.y is half the height so the bottom sits at
	/// the local origin. Example: height 180 gives center.y 90. Main bosses use height 100 and
	/// center.y 0, so the box spans -50 to 50.
	/// </summary>
	private void UpdateCollider()
	{
		Vector3 size = boxCollider.size;
		float height = unitAsset.bounds.height;
		if (unitAsset.IsMainBoss())
		{
			height = 100f;
		}
		float width = unitAsset.bounds.width;
		size.y = height;
		size.x = width;
		boxCollider.size = size;
		Vector3 center = boxCollider.center;
		center.x = unitAsset.bounds.x;
		center.y = height * 0.5f;
		if (unitAsset.IsMainBoss())
		{
			center.y -= 50f;
		}
		boxCollider.center = center;
	}
	
	/// <summary>
	/// Draws a green outline that takes position plus collider center as the bottom-left corner.
	/// </summary>
	private void DrawCollider()
	{
		float x = boxCollider.size.x;
		float y = boxCollider.size.y;
		float left = boxCollider.transform.position.x + boxCollider.center.x;
		float bottom = boxCollider.transform.position.y + boxCollider.center.y;
		Vector2 bottomLeft = new Vector2(left, bottom);
		Vector2 bottomRight = new Vector2(left + x, bottom);
		Vector2 topLeft = new Vector2(left, bottom + y);
		Vector2 topRight = new Vector2(left + x, bottom + y);
		Color color = Color.green;
		Debug.DrawLine(bottomLeft, bottomRight, color);
		Debug.DrawLine(topLeft, topRight, color);
		Debug.DrawLine(bottomLeft, topLeft, color);
		Debug.DrawLine(bottomRight, topRight, color);
	}
	
	private void UnitModel_OnDestroy()
	{
	}
	
	public void AnimationStartGhost()
	{
		armatureTransform.Push(BArmatureTransformation.Ghost);
	}
	
	public void AnimationEndGhost()
	{
		armatureTransform.Pop(BArmatureTransformation.Ghost);
	}
	
	/// <summary>
	/// The key comes from the skill's code, so a second def with the same code overwrites the
	/// first.
	/// </summary>
	private void MapSkillAC(UnitSkillDef unitSkillDef)
	{
		if (unitSkillDef.skillAC == null)
		{
			Debug.LogError("Missing skill AC");
			skillAnimationControllers[unitSkillDef.skillAsset.skillCode] = null;
		}
		else
		{
			skillAnimationControllers[unitSkillDef.skillAsset.skillCode] = unitSkillDef.skillAC;
		}
	}
	
	/// <summary>
	/// The prefab is placed at localTransform plus the attach offset and, unless attach is false,
	/// parented to localTransform so it moves with the unit. An auto-destroy component is added
	/// when the prefab lacks one.
	/// </summary>
	public Transform SpawnAttachedPrefab(Transform prefab, UnitAttachTo attachTo, bool attach = true)
	{
		Vector3 position = localTransform.position;
		position += GetAttachToOffset(attachTo);
		if (prefab == null)
		{
			Debug.LogError("Missing prefab");
		}
		Transform transform = UnityEngine.Object.Instantiate(prefab, position, Quaternion.identity);
		if (attach)
		{
			transform.SetParent(localTransform);
		}
		BParticleSystemAutoDestroy bParticleSystemAutoDestroy = transform.gameObject.GetComponent<BParticleSystemAutoDestroy>();
		if (bParticleSystemAutoDestroy == null)
		{
			bParticleSystemAutoDestroy = transform.gameObject.AddComponent<BParticleSystemAutoDestroy>();
		}
		return transform;
	}
	
	public void Cure()
	{
		aliments.Cure();
	}
	
	public void EndStageHACK()
	{
		// Undoes and removes the passive commands this unit placed on other teams. i is
		// decremented after RemoveAt so the entry shifted into slot i is also checked; for
		// example, with two such commands at 0 and 1, both go.
		for (int i = 0; i < unitModel.turn.passiveTargetCommands.Count; i++)
		{
			BDurationCommand bDurationCommand = unitModel.turn.passiveTargetCommands[i];
			if (bDurationCommand.target.team != unitModel.team)
			{
				bDurationCommand.command.Undo(bDurationCommand.target);
				unitModel.turn.passiveTargetCommands.RemoveAt(i);
				i--;
			}
		}
	}
	
	public void StartStageHACK()
	{
		// Removes passive skills that apply to the enemy team and rebuilds them at the same level.
		// The bound is taken before the loop and lowered on each removal, so only entries present
		// at the start are visited; anything appended during the loop lies past it.
		int count = unitModel.passiveSkills.Count;
		for (int i = 0; i < count; i++)
		{
			BSkillModel bSkillModel = unitModel.passiveSkills[i];
			foreach (SkillApplyToGroup item in bSkillModel.skillAsset.applyTo)
			{
				if (item.team == TeamFilter.Enemy)
				{
					unitModel.passiveSkills.RemoveAt(i);
					i--;
					count--;
					BPassiveSkillModelBuilder.CreatePassiveSkills(unitModel, bSkillModel.skillAsset, bSkillModel.skillLevel);
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// The first stage keeps its passives and ailments; later stages rebuild enemy-facing passives
	/// and clear ailments.
	/// </summary>
	public void StartStage(bool firstStage)
	{
		if (!firstStage)
		{
			StartStageHACK();
			Cure();
		}
	}
	
	public void EnableSelection(bool enable)
	{
		// Layer 2 is Unity's Ignore Raycast layer and 0 the Default layer, so disabling moves the
		// collider out of reach of default raycasts.
		boxCollider.gameObject.layer = ((!enable) ? 2 : 0);
		boxCollider.gameObject.SetActive(base.enabled);
	}
	
	public void Killed()
	{
		// Death is postponed while a skill runs or projectiles are in flight; Update calls this
		// again when both have finished.
		if (state == BUnitState.UsingSkill || gameControllerView.activeProjectileCount > 0)
		{
			killedWhileUsingSkill = true;
			return;
		}
		if (unitAsset.unitCode != UnitCode.SteelCage)
		{
			SoundManager.PlaySFX(AudioEffectType.COMBAT_GENERICDEATH, 1f);
		}
		if (unitModel.stats.HasFireOfRebirthDamage())
		{
			SpawnAttachedPrefab(DataAsset.Instance.def.globalAssets.combat.fireOfRebirthDeathPrefab, UnitAttachTo.ZeroPos, false);
		}
		if (!combatModel.isFutureCombat)
		{
			BGameControllerView bGameControllerView = gameControllerView;
			bGameControllerView.LogAction("Unit killed (" + base.name + ")");
		}
		animator.SetTrigger(BUnitAnimationHashID.killedTrigger);
		if (teamView.IsPlayerTeam)
		{
			Singleton<AnalyticsManager>.singleton.HeroDied(unitAsset.unitCode.ToString(), gameControllerView.stageIndex, "unavailable");
		}
		else
		{
			Singleton<AnalyticsManager>.singleton.MonsterDied(unitAsset.unitCode.ToString(), gameControllerView.stageIndex);
		}
		hpBar.UnitKilled();
		state = BUnitState.Killed;
		// Without a controller no death animation can move the unit on, so it goes straight to
		// Dead.
		if (animator.runtimeAnimatorController == null)
		{
			SetDeadState(); // no unit graph to reach its dead state
		}
		Cure();
		// Selection is turned off for enemy units when the left side is controlled, and for player
		// units otherwise.
		if (gameControllerView.controlLeftSide)
		{
			if (!isPlayer)
			{
				EnableSelection(false);
			}
		}
		else if (isPlayer)
		{
			EnableSelection(false);
		}
		if (armature.weaponEffectInstance != null)
		{
			UnityEngine.Object.Destroy(armature.weaponEffectInstance.gameObject);
			armature.weaponEffectInstance = null;
		}
		passiveHPRegenEffectRemovedWhenKilled = (healthRegenEffect.EndEffect() > 0);
	}
	
	public void ReviveComplete()
	{
		playingReviveAnimationCount--;
	}
	
	private void UnitModel_OnRevive(int hp)
	{
		// Before the unit reaches Dead, the HP is kept and Update replays this call once it does.
		if (state != BUnitState.Dead)
		{
			waitingForDeadStateToRevive = true;
			reviveHP = hp;
			return;
		}
		state = BUnitState.Reviving;
		playingReviveAnimationCount++;
		animator.SetTrigger(BUnitAnimationHashID.reviveTrigger);
		EnableSelection(true);
		hpBar.SetVisible(true);
		StartStage(false);
		// Without a controller the revive completes at once and the unit goes straight to Idle.
		if (animator.runtimeAnimatorController == null)
		{
			ReviveComplete(); // no unit graph to play the revive
			state = BUnitState.Idle;
		}
		if (passiveHPRegenEffectRemovedWhenKilled)
		{
			healthRegenEffect.AddEffect();
		}
	}
	
	private IEnumerator DisplayWeaponEffectCountdown()
	{
		// Hides the weapon effect for 2 seconds while the revive plays.
		armature.weaponEffectInstance.gameObject.SetActive(false);
		yield return new WaitForSeconds(2f);
		armature.weaponEffectInstance.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Unlike UnitModel_OnRevive, this does not check for the Dead state, trigger the revive
	/// animation or change the revive count.
	/// </summary>
	public void Reviving()
	{
		state = BUnitState.Reviving;
		EnableSelection(true);
		hpBar.SetVisible(true);
		if (armature.weaponEffectInstance != null)
		{
			StartCoroutine(DisplayWeaponEffectCountdown());
		}
		StartStage(false);
	}
	
	private void UnitModel_OnSpawnMage(BUnitModel spawnLocation)
	{
		// Moves onto the given unit's spot, 0.2 further along z, and turns to face left; Update
		// applies the turn on the next frame.
		BUnitView unitView = gameControllerView.GetUnitView(spawnLocation);
		Vector3 position = unitView.transform.position;
		position.z += 0.2f;
		base.transform.position = position;
		facingRight = false;
	}
	
	/// <summary>
	/// On guard, moves 2 units to the facing side of the guarded unit and 0.1 lower on z, and plays
	/// a 0.3-second jump from the old spot. Clearing guardTarget makes this happen once; the next
	/// turn without a guard target jumps back to defaultPosition.
	/// </summary>
	private void CombatModel_OnStartTurn(BApplySkillModel turn)
	{
		float coverOffset = 2f;
		if (!IsFacingRight())
		{
			coverOffset *= -1f;
		}
		if (unitModel.stats.guardTarget != null)
		{
			coverTarget = gameControllerView.GetUnitView(unitModel.stats.guardTarget);
			Vector3 position = coverTarget.GetTransform().position;
			position.x += coverOffset;
			position.z -= 0.1f;
			Vector2 from = base.transform.position;
			base.transform.position = position;
			targetPos.position = position;
			targetJump.FakeStartJump(from, position, 0.3f);
			unitModel.stats.guardTarget = null;
		}
		else if (coverTarget != null)
		{
			Vector2 from = base.transform.position;
			base.transform.position = defaultPosition;
			targetPos.position = defaultPosition;
			targetJump.FakeStartJump(from, defaultPosition, 0.3f);
			coverTarget = null;
		}
	}
	
	private void UnitModel_OnGuardDamage(int damage, DamageType damageType)
	{
	}
	
	private IEnumerator DistroyCountdown()
	{
		yield return new WaitForSeconds(3f);
		UnityEngine.Object.Destroy(base.gameObject);
	}
	
	/// <summary>
	/// The player team jumps 20 units left and the other team 20 right, over one second, with a
	/// movement effect chosen by facing. The object is destroyed 3 seconds later.
	/// </summary>
	public void MultiplayerWinnerJumpOffScreen()
	{
		state = BUnitState.MultiplayerWinnerJumpOffscreen;
		float jumpDistance = 20f;
		Vector3 jumpOffset = new Vector3((!isPlayer) ? jumpDistance : (0f - jumpDistance), 0f, 0f);
		if (IsFacingRight())
		{
			BProjectileUtil.SpawnAutoDestroyPrefab(DataAsset.Instance.def.globalAssets.combat.moveRightPrefab, GetTransform().position, Quaternion.identity);
		}
		else
		{
			BProjectileUtil.SpawnAutoDestroyPrefab(DataAsset.Instance.def.globalAssets.combat.moveLeftPrefab, GetTransform().position, Quaternion.identity);
		}
		targetJump.jumpDuration = 1f;
		targetJump.StartJump(base.transform.position + jumpOffset);
		StartCoroutine(DistroyCountdown());
	}
	
	/// <summary>
	/// Lerp's t is time over duration, so at 0.75 seconds the unit is halfway. After the loop the
	/// end point is set exactly, becomes defaultPosition, and NextState advances the animator.
	/// </summary>
	private IEnumerator NewTeamRunIn(Vector3 startPos, Vector3 targetPos)
	{
		float duration = 1.5f;
		float time = 0f;
		while (time < duration)
		{
			time += Time.deltaTime;
			transform.position = Vector3.Lerp(startPos, targetPos, time / duration);
			yield return null;
		}
		transform.position = targetPos;
		defaultPosition = targetPos;
		animator.SetTrigger("NextState");
	}
	
	/// <summary>
	/// Starts 10 units off to the side, left for the player team and right for the other, and runs
	/// back to the current position.
	/// </summary>
	public void RunIn()
	{
		state = BUnitState.MultiplayerNewTeamRunIn;
		float runDistance = 10f;
		Vector3 runOffset = new Vector3((!isPlayer) ? runDistance : (0f - runDistance), 0f, 0f);
		StartCoroutine(NewTeamRunIn(base.transform.position + runOffset, base.transform.position));
	}
}
