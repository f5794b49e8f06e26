/*
 * Holds per-channel multipliers and offsets for alpha, red, green and blue; all fields start at
 * zero unless set.
 */
using UnityEngine;

namespace Com.Norbenia.Geom
{
    public class DBColorTransform
    {
        public float AlphaOffset;
        public float RedOffset;
        public float GreenOffset;
        public float BlueOffset;
        public float AlphaMultiplier;
        public float RedMultiplier;
        public float GreenMultiplier;
        public float BlueMultiplier;
    }
}
