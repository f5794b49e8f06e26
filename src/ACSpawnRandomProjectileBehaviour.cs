/*
 * Spawns a projectile at spawnPos plus a random jitter and sends it at the active turn's current
 * target for targetSetIndex. The spawn point is mirrored for units not facing right. The
 * projectile takes the target point's rotation, the turn's targetCount goes up by one, and
 * NextState fires.
 */
using UnityEngine;
using UnityEngine.Assertions;

    public class ACSpawnRandomProjectileBehaviour : StateMachineBehaviour
    {
        public int targetSetIndex = 0;

        public Transform projectilePrefab;

        public RuntimeAnimatorController animationController;

        public Vector3 spawnPos;
        public Vector3 randomOffset;

        // This function is called "Once" when a state Starts:
        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
            
            var aParent = animator.gameObject.GetComponent<BUnitView>();
            var targetPos = aParent.targetPos;
            // Each axis is drawn from the battle's projectileRand within plus or minus
            // randomOffset on that axis. A zero component gives no jitter on that axis.
            var position = new Vector3(
                aParent.gameControllerView.projectileRand.Range(-randomOffset.x, randomOffset.x),
                aParent.gameControllerView.projectileRand.Range(-randomOffset.y, randomOffset.y),
                aParent.gameControllerView.projectileRand.Range(-randomOffset.z, randomOffset.z)
            );
            
            var pos = spawnPos + position;
            if(!aParent.facingRight)
            {
                // This mirrors only the spawnPos part across zero. For example, with spawnPos.x
                // 1.5 and jitter 0.2, pos.x is 1.7; facing left subtracts 3, giving -1.3, so the
                // jitter keeps its sign.
                pos.x -= (spawnPos.x*2);
            }

            var applyTo = aParent.gameControllerView.activeTurn.GetCurrentApplyToTarget(targetSetIndex);
            
			var proObj = BProjectileViewUtil.SpawnProjectile(targetPos,projectilePrefab,
                aParent,animationController,pos);

			var proView = proObj.GetComponent<BProjectileView> ();
			proView.Init (aParent, applyTo);
			aParent.gameControllerView.activeTurn.targetCount +=1;

			var trProjectile = proView.transform;
			trProjectile.rotation = targetPos.rotation;

            animator.SetTrigger("NextState");
        }
    }
