/*
 * Shows one battle-party slot: Awake builds a child unit display once, and SetUnit fills that
 * display with a unit or hides it.
 */
using UnityEngine;

public class HeroBattlePartyPane : MonoBehaviour
{
    public UnitPaneVis unitPaneVisPrefab;
    
    UnitPaneVis unitPaneVis;
    Unit unit;

    public float heroPaneScale = 0.47575757f;
    
    void Awake()
    {
        unitPaneVis = Instantiate(unitPaneVisPrefab);
        unitPaneVis.transform.SetParent(transform, false);
        unitPaneVis.Init(false, heroPaneScale);
    }
    
    public void SetUnit(Unit newUnit)
    {
        unit = newUnit;

        // A null unit marks an empty slot, so the display is hidden rather than filled.
        if (unit == null)
        {
            unitPaneVis.gameObject.SetActive(false);
        }
        else
        {
            unitPaneVis.gameObject.SetActive(true);
            unitPaneVis.SetUnit(unit);
        }
    }
}
