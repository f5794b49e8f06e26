/*
 * Spawns a prefab once per state visit at a named bone of the unit's armature, then fires
 * nextStateTrigger. OnStateEnter clears the spawned flag. OnStateUpdate retries each frame until
 * the unit view and its armature exist, then places the instance at the bone plus offset and
 * mirrors it for a left-facing unit. It also attaches components that keep the instance following
 * the bone and remove it automatically.
 */
using UnityEngine;

using DragonBones;

public class ACSpawnBonePrefabBehaviour : StateMachineBehaviour {

    public Transform prefab;
    public string attachToBoneName;
    public Vector3 offset = new Vector3();


    /// <summary>
    /// Reset on each state entry, so at most one instance is made per visit.
    /// </summary>
    private bool spawned;

    public ACSpawnBonePrefabBehaviour() {
    }

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        spawned = false;
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        IUnitView view = ACBehaviourUtil.GetIUnitComponent(animator);
        // Returning here instead of failing lets the spawn happen on a later frame, once the
        // armature is available.
        if (spawned || view == null || view.GetArmature() == null) {
            return;
        }
        // Set before spawning, so later updates in the same visit skip straight back out.
        spawned = true;

        Vector3 worldPosOffset = offset;


        Vector3 pos = view.GetArmature().GetBonePos(attachToBoneName, worldPosOffset);
        Transform instance = Transform.Instantiate(prefab, pos, Quaternion.identity);
        
        pos = view.GetArmature().GetBonePos(attachToBoneName, offset);
        instance.transform.position = pos;

        if (!view.IsFacingRight()) {
            // flip if facing left 
            Vector3 localScale = instance.localScale;
            localScale.x *= -1;
            instance.localScale = localScale;
        }

        // The added component gets the same bone name, offset and armature, so the effect keeps
        // tracking the bone after spawning.
        BMatchBonePositionView matchView = instance.gameObject.AddComponent<BMatchBonePositionView>();
        matchView.boneName = attachToBoneName;
        matchView.offset = offset;
        matchView.armature = view.GetArmature() as DragonBonesArmatureView;

        if (instance.gameObject.GetComponent<BParticleSystemAutoDestroy>() == null) {
            // if particle didn't add auto destroy yet..
            instance.gameObject.AddComponent<BParticleSystemAutoDestroy>();
        }

        // let's go to next state
        animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
    }
}
