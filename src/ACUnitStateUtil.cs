/*
 * Shared helper that writes a BUnitState into the BUnitView on the animator's object.
 */
using UnityEngine;

public class ACUnitStateUtil {

    public static void SetState(Animator animator, BUnitState state) {
        BUnitView unitView = animator.gameObject.GetComponent<BUnitView>();
        unitView.state = state;
    }
}
