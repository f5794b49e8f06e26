/*
 * Shows one unit, equippable item or item booster inside this panel by spawning the matching
 * prefab as a child, handing it the object and then applying a uniform scale. Each call destroys
 * the previously spawned visual first, so the panel holds one visual at a time.
 */
using Secure;
using UnityEngine;

//similar to unit pane but takes in units or equipments to display
//kind of like a lil panel that plays animation according to rarity
public class ObjectPaneVis : MonoBehaviour {

    public UnitPaneVis unitPaneVisPrefab;
    public GameObject equipmentPaneVisPrefab;
    public GameObject itemBoosterPaneVisPrefab;
    public float scale = 1;
    public bool flipX = false;

    private GameObject currVis = null;

    public void SetObject(object obj)
    {
        if(currVis != null)
        {
            Destroy(currVis);
        }

        // Branches are tested in order, and the first matching runtime type picks the prefab.
        if(obj is Unit)
        {
            UnitPaneVis unitPaneVis = Instantiate(unitPaneVisPrefab); //spawn the vis prefab for the unit
            // Passing false keeps the prefab's local layout relative to this panel instead of
            // preserving its world position.
            unitPaneVis.transform.SetParent(this.transform, false);
            unitPaneVis.ShowStatus(true);
            unitPaneVis.SetUnit((Unit)obj);
            unitPaneVis.FlipImage(flipX);

            currVis = unitPaneVis.gameObject;
        }
        else if(obj is EquippableItem)
        {
            GameObject equipmentPaneVis = Instantiate(equipmentPaneVisPrefab);
            equipmentPaneVis.transform.SetParent(this.transform, false);
            EquipmentDisplay ed = equipmentPaneVis.GetComponent<EquipmentDisplay>();
            ed.SetEquipment((EquippableItem)obj);

            currVis = equipmentPaneVis;
        } else if(obj is ItemBooster)
        {
            GameObject itemBoosterPaneVis = Instantiate(itemBoosterPaneVisPrefab);
            itemBoosterPaneVis.transform.SetParent(this.transform, false);
            ItemBoosterDisplay ibd = itemBoosterPaneVis.GetComponent<ItemBoosterDisplay>();
            ibd.SetBooster((ItemBooster)obj);

            currVis = itemBoosterPaneVis;
        }

        // The same factor is used on all three axes; for example, a scale of 0.5 halves the
        // visual's size.
        currVis.GetComponent<RectTransform>().localScale = new Vector3(scale, scale, scale);
    }
}
