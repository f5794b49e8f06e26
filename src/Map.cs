/*
 * Holds a map prefab's adventure position markers, connecting arrows and decorative objects.
 */
using UnityEngine;
using System.Collections.Generic;

public class Map : MonoBehaviour {

    public List<GameObject> advPositions;
    public List<GameObject> arrows;
    public List<GameObject> decorations;

}
