/*
 * Spawns one projectile at the owning unit's target point when the state is entered and
 * initialises it with the active turn's current apply-to target for targetSetIndex. The turn's
 * targetCount goes up once per projectile. Projectiles from non-player units are mirrored on X,
 * and the state then advances by the NextState trigger name.
 */
using UnityEngine;
using UnityEngine.Assertions;

    public class ACSpawnProjectileBehaviour : StateMachineBehaviour
    {
        public int targetSetIndex = 0;
        
        public Transform projectilePrefab;

        public RuntimeAnimatorController animationController;
        
        // This function is called "Once" when a state Starts:
        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
            
            // The animator must sit on an object with a BUnitView, which supplies the spawn point,
            // the game controller and the side.
            var aParent = animator.gameObject.GetComponent<BUnitView>();
            var trParent = aParent.targetPos;
            var pos = Vector3.zero;       
			var apply = aParent.gameControllerView.activeTurn.GetCurrentApplyToTarget(targetSetIndex);

			// Spawn the projectile
			var go = BProjectileViewUtil.SpawnProjectile(trParent,projectilePrefab,aParent,animationController,pos);

			// Set the projectile's target.
			var trProjectile = go.transform;
			var proView = go.GetComponent<BProjectileView>();
			proView.Init(aParent, apply);
			aParent.gameControllerView.activeTurn.targetCount +=1;

            if(!aParent.isPlayer)
            {
                var scale = trProjectile.localScale;
                // Flipping the X scale mirrors the projectile for the opposing side.
                scale.x *= -1;
                trProjectile.localScale = scale;
            }

            animator.SetTrigger("NextState");
        }
    }
