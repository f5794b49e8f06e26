/*
 * Holds references to debug toggles, input fields and a label, plus a shorthand property for the
 * profile's tower PvP data.
 */
using UnityEngine;
using UnityEngine.UI;
using Secure;

public class TowerAttackDebugPanel : MonoBehaviour
{
    public Toggle chkExcludeOwnMatch;
    public InputField txtSetTrophies;
    public InputField txtAttacksLeft;
    public Toggle chkUseBuckets;
    public Toggle chkCheckAttackHistory;
    public Toggle chkUsePurge;
    public Toggle chkShowErrors;
    public Text lblInfo;
    public Toggle chkAlwaysAttackOwnTower;
    public Toggle chkWizardsChosenAlwaysForceRandomTeam;

    TowerPVPData data {
        get { return Secure.PlayerProfile.Instance.tower.pvpData; }
    }
}
