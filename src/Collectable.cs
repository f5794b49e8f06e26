/*
 * Holds a "new" flag for an item and reports every change of it to a player profile, either the
 * one passed in or the shared instance; subclasses decide through NotifyCondition when the flag
 * should be on.
 */
using System;
using Secure;

using GameOptions = Secure.GameOptions;

[Serializable]
public class Collectable
{
    public bool isNew = true;

    public void SetSeen( PlayerProfile profile = null )
    {
        if (isNew == false)
        {
            return;
        }
        isNew = false;
        if (profile != null)
        {
            profile.CollectableChanged();
        }
        else
        {
            PlayerProfile.Instance.CollectableChanged();
        }
    }

    public void SetNew(PlayerProfile profile = null)
    {
        isNew = true;
        if (profile != null)
        {
            profile.CollectableChanged();
        }
        else
        {
            PlayerProfile.Instance.CollectableChanged();
        }
    }

    public void CheckNotify()
    {
        // Brings isNew in line with NotifyCondition and notifies only when the flag flips; with
        // the base condition this can only clear the flag.
        if (isNew == true && NotifyCondition() == false)
        {
            isNew = false;
            PlayerProfile.Instance.CollectableChanged();
        }
        else if (isNew == false && NotifyCondition() == true)
        {
            isNew = true;
            PlayerProfile.Instance.CollectableChanged();
        }
    }

    public virtual bool NotifyCondition()
    {
        return false;
    }
};
