/*
 * Drives the new and promote notifications for a unit pane, with both hidden from the start.
 */
using UnityEngine;

public class UnitNotificationVis : MonoBehaviour
{
    public NewItemNotification nin;
    public NewItemNotification promoteNin;
    private void Awake()
    {
        nin.SetIsOn(false);
        promoteNin.SetIsOn(false);
    }

    public void SetUnit(Unit unit)
    {
        // Only a Hero shows them; null or any other Unit hides both.
        if (unit != null && unit is Hero)
        {
            nin.SetForHero((Hero)unit);
            promoteNin.SetForHero((Hero)unit);
            nin.SetIsOn(true);
            promoteNin.SetIsOn(true);
        }
        else
        {
            nin.SetIsOn(false);
            promoteNin.SetIsOn(false);
        }
    }
}
