/*
 * Declares an empty MonoBehaviour with no members.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterSkinsDebugPanel : MonoBehaviour
{
}
