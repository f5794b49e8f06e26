/*
 * Spotlights UI items during the tutorial by lifting them onto the blocking button's object, while
 * a clone with hidden children holds each item's original place. Block activates the blocker,
 * clones each item into its old parent and sibling slot, and moves the item under btnBlock with
 * its world position kept. By default it also hooks the target button so a click releases the
 * block. OnClicked or EndBlock moves each item back to its clone's slot and destroys the clones,
 * and Update keeps the first lifted item on its clone's position each frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BClickBlocker : MonoBehaviour {
    public BNewTutorialManager tutorialManager;
    public Button btnBlock;

    Button displayedBtn;
    List<Transform> viewItems = new List<Transform>();
    List<Transform> viewCloneItems = new List<Transform>();

    public void ShowBlockBtn() {
        btnBlock.gameObject.SetActive(true);
    }

    public void HideBlockBtn() {
        btnBlock.gameObject.SetActive(false);
    }


    public void Block(Button btn, Transform viewItem, bool autoRemoveOnClick = true) {
        List<Transform> l = new List<Transform>();
        l.Add(viewItem);
        Block(btn, l, autoRemoveOnClick);
    }


    /// <summary>
    /// viewItems and viewCloneItems are filled in the same order, so OnClicked can pair each item
    /// with its clone by index.
    /// </summary>
    public void Block(Button btn, List<Transform> viewItems, bool autoRemoveOnClick = true) {
        this.displayedBtn = btn;
        this.viewItems = viewItems;
        btnBlock.gameObject.SetActive(true);


        this.viewItems = viewItems;
        this.viewCloneItems = new List<Transform>();
        int i = 0;
        foreach (Transform viewItem in viewItems) {
            Transform viewItemClone = Transform.Instantiate(viewItem);
            this.viewCloneItems.Add(viewItemClone);
            viewItemClone.SetParent(viewItem.parent, false);
            viewItemClone.SetSiblingIndex(viewItem.GetSiblingIndex());
            viewItem.SetParent(btnBlock.transform, true);

            HideClone(viewItemClone);
            i++;
        }

        if (autoRemoveOnClick) {
            btn.onClick.AddListener(OnClicked);
        }

    }

    /// <summary>
    /// Only direct children are deactivated; the clone itself stays active, so it still holds the
    /// item's place.
    /// </summary>
    void HideClone(Transform clone) {
        // dun show click here
        for (int i = 0; i < clone.childCount; i++) {
            clone.GetChild(i).gameObject.SetActive(false);
        }
    }

    public void Update() {
		if ( viewItems!=null &&  viewItems.Count > 0) {
            viewItems[0].transform.position = viewCloneItems[0].transform.position;
        }
    }

    public void EndBlock() {
        OnClicked();
    }

    public void OnClicked() {
        if (displayedBtn != null) {
            displayedBtn.onClick.RemoveListener(OnClicked);
        }

        // Each item takes its clone's parent and sibling index before the clone is destroyed.
        for (int i=0; i< viewItems.Count;i++) {
            Transform p = viewItems[i];
            Transform viewClone = viewCloneItems[i];
            p.SetParent(viewClone.transform.parent, true);
            p.SetSiblingIndex(viewClone.GetSiblingIndex());
            GameObject.Destroy(viewClone.gameObject);
        }

        viewItems.Clear();
        viewCloneItems.Clear();
        displayedBtn = null;
    }

}
