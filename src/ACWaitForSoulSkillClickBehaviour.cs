/*
 * Tutorial step that waits for the Fighter_HeroicStrike soul skill button on the battle HUD. Entry
 * finds the game controller and that button, locks all other soul skill buttons, hooks the click
 * and places a marker. The handler unlocks them, unhooks, destroys the marker, advances with
 * nextStateTrigger and clears its references.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ACWaitForSoulSkillClickBehaviour : StateMachineBehaviour {
    public Transform clickHerePrefab;

    Transform instance;
    Animator animator;
    BUISoulSkillButton btnSoulSkill;
    BGameControllerView gc;

    void useSoulSkillBtnClicked() {
        LockSkillButtons(false);
        btnSoulSkill.btn.onClick.RemoveListener(useSoulSkillBtnClicked);
        GameObject.Destroy(instance.gameObject);
        instance = null;
        animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
        animator = null;
        btnSoulSkill = null;
        gc = null;
    }

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        this.animator = animator;

        // show only heorric skill
        gc = FindObjectOfType<BGameControllerView>();
        // If several buttons carry this skill code, the last one found is used.
        foreach (BUISoulSkillButton btn in gc.uiController.hud.btnSoulSkills) {
            if (btn.skill.SkillCode == SkillCode.Fighter_HeroicStrike) {
                btnSoulSkill = btn;
            }
        }
        LockSkillButtons(true);

        // highlight heroic skill
        btnSoulSkill.btn.onClick.AddListener(useSoulSkillBtnClicked);
        instance = Transform.Instantiate(clickHerePrefab);
        instance.SetParent(btnSoulSkill.transform, false);
        instance.transform.localPosition = new Vector3(0, 0, 0);
        // The marker is centered on the button, then reparented to the HUD canvas; SetParent with
        // one argument keeps its world position.
        instance.SetParent(gc.uiController.canvas.transform);
    }

    /// <summary>
    /// Sets tutorialLocked on every soul skill button except Fighter_HeroicStrike, so true locks
    /// the others and false frees them.
    /// </summary>
    public void LockSkillButtons(bool locked) {
        foreach (BUISoulSkillButton btn in gc.uiController.hud.btnSoulSkills) {
            if (btn.skill.SkillCode != SkillCode.Fighter_HeroicStrike) {
                btn.tutorialLocked = locked;
            }
        }
    }

}
