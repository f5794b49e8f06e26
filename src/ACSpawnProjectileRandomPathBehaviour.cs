/*
 * Spawns one projectile at the unit's target point plus offset, with that point's rotation, under
 * the battle's particle container. The projectile is initialised with all unit actions in the
 * active turn's apply set for targetSetIndex. The turn's targetCount goes up by one, a per-set
 * animator integer is reset to zero, and NextState fires.
 */
using UnityEngine;
using UnityEngine.Assertions;

    public class ACSpawnProjectileRandomPathBehaviour : StateMachineBehaviour
    {
        public int targetSetIndex = 0;
        
        public Transform projectilePrefab;
        public Vector3 offset;
        public SkillSettingType moveToTargetDurationParam;
        public SkillSettingType targetCountParam;

        // This function is called "Once" when a state Starts:
        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
			
			var aParent = animator.gameObject.GetComponent<BUnitView>();
			var trParent = aParent.targetPos;
            var div = 2f;
			var targetCount = Mathf.RoundToInt(div);
            
            var pos = trParent.position + offset;
            var rot = trParent.rotation;

            var aProjectileObj = Instantiate (projectilePrefab, pos, rot);
            
            // worldPositionStays is true, so the projectile keeps the spawn pose it was
            // instantiated with.
            aProjectileObj.SetParent(aParent.gameControllerView.particleContainer,true);

			var apply = aParent.gameControllerView.activeTurn.GetApplyToSet(targetSetIndex);
            var applyTo = apply.unitActions;
			var proView = aProjectileObj.GetComponent<BProjectileView>();
			proView.Init(aParent, applyTo);
            proView.transform.rotation = trParent.rotation;
			aParent.gameControllerView.activeTurn.targetCount +=1;
            
            // The parameter name is built from the index; for example, index 0 gives
            // "TargetSetCount0", which the controller must define.
            var index = "TargetSetCount"+targetSetIndex;
            animator.SetInteger(index, 0);
            animator.SetTrigger("NextState");
        }
    }
