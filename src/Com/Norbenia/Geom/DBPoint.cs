/*
 * Mutable 2D point with public X and Y, both zero when omitted.
 */
using UnityEngine;

namespace Com.Norbenia.Geom
{
    public class DBPoint
    {
        public DBPoint(float x = .0f, float y = .0f)
        {
            this.X = x;
            this.Y = y;
        }

        public float X;
        public float Y;
    }
}
