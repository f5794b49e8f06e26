/*
 * Tutorial step that waits for the player to equip a given weapon on a given hero. OnStateEnter
 * looks up the hero and disables the listed buttons. OnStateUpdate checks the hero's equipped
 * weapon each frame; on a match it restores those buttons and advances.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Secure;

public class ACDragEquipWeaponBehaviour : StateMachineBehaviour
{
    public UnitCode heroCode;
    public WeaponCode weaponCode;

    //The buttons the player shouldn't be able to click while
    //the drag sequence is running.
    private List<Button> disabledButtons;

    private Hero targetHero;

    private void DisableExtraButtons() {
        disabledButtons = new List<Button>();

        Button[] allButtons = GameObject.FindObjectsOfType<Button>();
        List<string> safeButtons = new List<string>();
        safeButtons.Add("BackBtnCircle");

        foreach (Button button in allButtons) {
            if (safeButtons.Contains(button.name)) {
                // Only buttons whose name is in the list are disabled and recorded, so only those
                // are re-enabled later.
                button.interactable = false;
                disabledButtons.Add(button);
            } else {
                continue;
            }
        }
    }
    private void EnableExtraButtons() {
        foreach (Button p in disabledButtons) {
            p.interactable = true;
        }
    }

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // The hero must be in the profile, because OnStateUpdate reads it without a null check.
        targetHero = PlayerProfile.Instance.GetHero(heroCode);
        DisableExtraButtons();
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (targetHero.equipedWeapon != null && targetHero.equipedWeapon.weaponCode == weaponCode) {
            EnableExtraButtons();
            animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
            return;
        }
    }
}
