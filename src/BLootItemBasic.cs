/*
 * Loot tile variant without an animator: triggers are ignored and no animator is returned.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class BLootItemBasic : BBaseLootItem
{
    public override void SetTrigger(string trigger) 
    {
        // do nothing
    }

    public override Animator GetBaseAnimator()
    {
        return null;
    }

} // end class
