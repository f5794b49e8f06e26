/*
 * Holds debug inputs for event points and the claimed count, a toggle and a private event
 * reference, with no behavior of its own.
 */
using UnityEngine;
using UnityEngine.UI;
using Renromex.Framework.LiNK.SKU;
using Renromex.Framework.Utils;

public class CatacombsDebugPanel : MonoBehaviour
{
    public InputField txtEventPoints;
    public InputField txtClaimedCount;
    public Toggle lastActiveEventClaimedToggle;
    private GameEvent currentGameEvent;
}
