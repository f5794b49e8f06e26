using UnityEngine;

public class ACBehaviourUtil {
    /// <summary>
    /// The owner unit.
    /// </summary>
    /// <param name="animator">Animator.</param>
    public static IUnitView GetOwnerView(Animator animator) {
        IUnitView owner = GetIUnitComponent(animator);
        if (owner == null) {
            BProjectileView projectile = animator.gameObject.GetComponent<BProjectileView>();
            if (projectile != null) {
                owner = projectile.owner;
            } else {
                Debug.LogError("NYI");
            }
        }
        return owner;
    }

    /// <summary>
    /// The IUnit component from the Animator component.
    /// </summary>
    /// <param name="animator">Animator.</param>
    public static IUnitView GetIUnitComponent(Animator animator) {
        BUnitView unit = animator.gameObject.GetComponent<BUnitView>();
        if (unit != null) {
            return unit;
        } 
        return null;
    }

    /// <summary>
    /// The applyTo property based on where the animator component is being run at.
    /// If the animator component is part of a BUnitView, the current turn's current applyTo skill is used.
    /// If the animator component is part of a BProjectile, the projectile's currentTarget is used.
    /// </summary>
    /// <returns>The applyTo.</returns>
    /// <param name="animator">Animator.</param>
    public static BSkillApplyToUnitModel GetApplyToToUnit(Animator animator, int targetSetIndex) {
        BUnitView unit = animator.gameObject.GetComponent<BUnitView>();
        if (unit != null) {
            return unit.gameControllerView.activeTurn.GetCurrentApplyToTarget(targetSetIndex);
        } else {
            BProjectileView projectile = animator.gameObject.GetComponent<BProjectileView>();
            return projectile.CurrentTargetTest;
        }
    }

    public static BUnitView GetOwner(Animator animator, int targetSetIndex) {
        BUnitView unit = animator.gameObject.GetComponent<BUnitView>();
        if (unit != null) {
            return unit;
        } else {
            BProjectileView projectile = animator.gameObject.GetComponent<BProjectileView>();
            return projectile.owner;
        }
    }

    /// <summary>
    /// The current target of the owner based on where the animator component is being run at.
    /// If the animator component is part of a BUnitView, the current turn's current damage target is returned.
    /// If the animator component is part of a BProjectile, the projectile's currentTarget is returned.
    /// </summary>
    /// <returns>The current target.</returns>
    /// <param name="animator">Animator.</param>
    public static BUnitView GetCurrentTarget(Animator animator, int targetSetIndex) {
        BUnitView unit = animator.gameObject.GetComponent<BUnitView>();
        if (unit != null) {
            return unit.gameControllerView.activeTurn.GetCurrentTarget(targetSetIndex) as BUnitView;
        } else {
            BProjectileView projectile = animator.gameObject.GetComponent<BProjectileView>();
            return projectile.CurrentTarget;
        }
    }

    /// <summary>
    /// The current target of the owner based on where the animator component is being run at.
    /// If the animator component is part of a IUnitView, the IUnitView's current target is returned.
    /// If the animator component is part of a BProjectile, the projectile's currentTarget is returned.
    /// </summary>
    /// <returns>The current target.</returns>
    /// <param name="animator">Animator.</param>
    public static IUnitView GetTargetView(Animator animator, int targetSetIndex) {
        IUnitView iUnit = GetIUnitComponent(animator);
        IUnitView target = null;
        if (iUnit != null) {
            target = iUnit.GetCurrentUnitTarget(targetSetIndex);
        } else {
            BProjectileView projectile = animator.gameObject.GetComponent<BProjectileView>();
            if (projectile != null) {
                target = projectile.CurrentTarget;
            } else {
                Debug.LogError("NYI");
                return null;
            }
        }

        return target;
    }
}
