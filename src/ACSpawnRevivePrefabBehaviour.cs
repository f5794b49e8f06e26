/*
 * Plays a revive hit effect at the owning unit when the state is entered. Units whose stats have
 * fire-of-rebirth damage get that effect; all others get the standard one. The effect is placed at
 * the unit's zero attach point, parented to its particle container and mirrored for units not
 * facing right.
 */
using UnityEngine;
using UnityEngine.Assertions;

    public class ACSpawnRevivePrefabBehaviour : StateMachineBehaviour
    {
        public int targetSetIndex = 0;

        // This function is called "Once" when a state Starts:
        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

            var uView = ACBehaviourUtil.GetOwnerView(animator);
            // The cast requires the owner to be a BUnitView, because unitModel is read from it on
            // the next line.
            var aParent = uView as BUnitView;
            var config = DataAsset.Instance.def.globalAssets;
            var prefab = aParent.unitModel.stats.HasFireOfRebirthDamage() ? 
				config.combat.fireOfRebirthReviveHitPrefab :
				config.combat.standardReviveHitPrefab;
            
            // The world position is the unit's transform position plus its ZeroPos attach offset.
            var pos = uView.GetTransform().position +             
                uView.GetAttachToOffset(UnitAttachTo.ZeroPos);
            

            var vfx = Transform.Instantiate(prefab,pos, Quaternion.identity);
            vfx.SetParent(uView.GetParticleContainer(),true);
            // The world rotation is reset after parenting, so the effect is upright whatever the
            // container's rotation is.
            vfx.rotation = Quaternion.identity;
            
            var uView2 = ACBehaviourUtil.GetOwnerView(animator);
            if(!uView2.IsFacingRight())
            {
                var scale = vfx.localScale;
                scale.x *= -1;
                vfx.localScale = scale;
            }
            

            animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
        }
    }
