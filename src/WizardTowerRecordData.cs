/*
 * Pairs one reward bracket with whether it is the claimable record.
 */
using UnityEngine;

public class WizardTowerRecordData
{
    public SKUEventRewardBracket rewardBracket;
    public bool isClaimable;
}
