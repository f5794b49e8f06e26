/*
 * Spawns the prefab at the animator object's position with no rotation, with a self-destroy
 * component added by BProjectileUtil, then fires the next-state trigger straight away.
 */
using UnityEngine;
using UnityEngine.Assertions;

    public class ACSpawnProjectileHitPrefab : StateMachineBehaviour
    {
        public int targetSetIndex = 0;

        public Transform prefab;
        
        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            var gameObj = animator.gameObject;
            var trParent = gameObj.transform;
            
            
            
            var vfx = BProjectileUtil.SpawnAutoDestroyPrefab(prefab, trParent.position, Quaternion.identity);

            animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
        }
    }
