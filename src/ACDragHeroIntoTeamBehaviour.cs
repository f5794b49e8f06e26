/*
 * Tutorial step that shows the player how to drag a hero into an empty party slot. On entry it
 * disables the listed buttons and every unit pane button, finds the hero's pane and the first
 * empty PartyPane, and builds a visual copy of the hero pane. Each frame the copy glides toward
 * the empty slot and jumps back when it arrives, repeating as a hint. This goes on until a cloned
 * PartyPane holds the hero; then buttons are restored, the copy is destroyed and the animator
 * advances.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ACDragHeroIntoTeamBehaviour : StateMachineBehaviour
{
    public UnitCode heroCode;
    public string localizationKey;

    private UnitPaneVis heroBtn;
    private PartyPane targetButton;
    private GameObject heroBtnClone;
    private PartyPane[] targetButtons;
    //The buttons the player shouldn't be able to click while the drag
    //sequence is running.
    private List<Button> disabledButtons;
    
    public Vector2 size = new Vector2(100f, 100f);
    
    /// <summary>
    /// Velocity carried between SmoothDamp calls. It must persist across frames for the glide to
    /// ease smoothly.
    /// </summary>
    private Vector3 vel = Vector3.zero;

    private void DisableExtraButtons() {
        disabledButtons = new List<Button>();

        Button[] allButtons = GameObject.FindObjectsOfType<Button>();
        List<string> safeButtons = new List<string>();
        safeButtons.Add("BackBtnCircle");
        safeButtons.Add("FormationBtn");
        safeButtons.Add("PlayBtn");

        foreach (Button button in allButtons) {
            // Only buttons named here are switched off and recorded. EnableExtraButtons restores
            // just these, not the pane buttons disabled in OnStateEnter.
            if (safeButtons.Contains(button.name)) {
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
        DisableExtraButtons();

        
        UnitPaneVis[] tempHeroBtns = GameObject.FindObjectsOfType<UnitPaneVis>();
        targetButtons = GameObject.FindObjectsOfType<PartyPane>();
        heroBtn = null;
        foreach(UnitPaneVis panevis in tempHeroBtns) {
            // The loop doesn't stop on a match, so if several panes hold the hero, the last one
            // found is used. Every pane's button is disabled either way.
            if (panevis.unit != null && panevis.unit.unitCode == heroCode) {
                heroBtn = panevis;
            }
            Button paneButton = panevis.GetComponent<Button>();
            if (paneButton == null) {
                // Falls back to the parent's Button when the pane itself has none.
                paneButton = panevis.transform.parent.GetComponent<Button>();
            }

            if (paneButton != null) {
                paneButton.interactable = false;
            }
        }

        targetButton = null;
        // Picks the first pane with no unit. One must exist, because OnStateUpdate moves toward it
        // without a check.
        foreach(PartyPane pane in targetButtons) {
            if (pane.Unit == null) {
                targetButton = pane;
                break;
            }
        }

        
        heroBtnClone = new GameObject();
        // Copies only the pane's children into a bare GameObject. Raycast targets on images are
        // turned off so the copy can't catch pointer events meant for the real UI beneath it.
        for (int i = 0; i < heroBtn.transform.childCount; i++) {
            Transform child = GameObject.Instantiate(heroBtn.transform.GetChild(i));
            Image image = child.GetComponent<Image>();
            if (image != null)
                image.raycastTarget = false;

            child.SetParent(heroBtnClone.transform);
        }
        // Reparents the copy seven levels up without keeping its world position, then places it on
        // the hero pane so it starts there.
        heroBtnClone.transform.SetParent(heroBtn.transform.parent.parent.parent.parent.parent.parent.parent, false);
        heroBtnClone.transform.position = heroBtn.transform.position;
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (heroBtnClone != null) {
            heroBtnClone.transform.position = Vector3.SmoothDamp(heroBtnClone.transform.position, targetButton.transform.position, ref vel, 0.25f);
            
            float dist = Vector3.Distance(heroBtnClone.transform.position, targetButton.transform.position);
            // Within 0.1 units of the slot, the copy snaps back to the hero pane and the glide
            // starts again.
            if (dist < 0.1f) {
                heroBtnClone.transform.position = heroBtn.transform.position;
            }
        }

        foreach (PartyPane p in targetButtons) {
            // The step finishes when a PartyPane whose name contains (Clone) holds the hero. The
            // panes checked are the ones gathered on entry.
            if (p.name.Contains("(Clone)") && p.Unit != null && p.Unit.unitCode == heroCode) {
                EnableExtraButtons();
                heroBtnClone.gameObject.SetActive(false);
                GameObject.Destroy(heroBtnClone);
                heroBtnClone = null;
                animator.SetTrigger(BUnitAnimationHashID.nextStateTrigger);
                break;
            }
        }
    }
}
