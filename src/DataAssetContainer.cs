/*
 * Holds a reference to a DataAsset so a scene object can carry it.
 */
using UnityEngine;

public class DataAssetContainer : MonoBehaviour
{
    public DataAsset dataAsset;
}
