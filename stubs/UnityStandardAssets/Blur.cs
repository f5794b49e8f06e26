// Stand-in for Unity Standard Assets' Blur image effect (UnityStandardAssets.ImageEffects.Blur): nothing is drawn
// here, so it is a component the game turns on and off.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class Blur : MonoBehaviour { }
}
