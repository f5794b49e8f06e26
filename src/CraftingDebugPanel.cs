using UnityEngine;
using UnityEngine.UI;
using Secure;

//Debug panel for crafting
public class CraftingDebugPanel : MonoBehaviour
{
}
