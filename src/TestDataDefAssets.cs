/*
 * Holds a GlobalAssets reference so a scene object can expose it.
 */
using UnityEngine;


public class TestDataDefAssets : MonoBehaviour
{
    public GlobalAssets globalAssets;
}
