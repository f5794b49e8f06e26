/*
 * Deterministic random numbers for combat. The same seed always gives the same sequence on every
 * machine (xorshift128, state set from the seed), so a replay or the other player of an online match
 * reproduces a battle from its seed. A new DRandom starts from seed 0. readIndex counts the numbers
 * drawn since the seed was set; both sides compare it to check they stayed in step.
 */
using System.Security.Cryptography;

public class DRandom
{
    public int readIndex;

    uint x, y, z, w;

    public DRandom()
    {
        SetRandomSeed(0);
    }

    public void SetRandomSeed(int seed)
    {
        x = (uint)seed;
        y = x * 1812433253u + 1u;
        z = y * 1812433253u + 1u;
        w = z * 1812433253u + 1u;
        readIndex = 0;
    }

    /// <summary>
    /// A fresh seed for a new battle; it does not draw from this sequence.
    /// </summary>
    public int GenerateRandomSeed()
    {
        return RandomNumberGenerator.GetInt32(int.MaxValue);
    }

    uint Next()
    {
        uint t = x ^ (x << 11);
        x = y;
        y = z;
        z = w;
        w = w ^ (w >> 19) ^ t ^ (t >> 8);
        readIndex++;
        return w;
    }

    /// <summary>
    /// A whole number from min up to but not including max; min when max is not above min.
    /// </summary>
    public int Range(int min, int max)
    {
        if (max <= min)
        {
            return min;
        }
        return min + (int)(Next() % (uint)(max - min));
    }

    /// <summary>
    /// A number from min to max, both included.
    /// </summary>
    public float Range(float min, float max)
    {
        float t = (Next() & 0x7FFFFF) / (float)0x7FFFFF;
        return min + (max - min) * t;
    }

    public DRandom Clone()
    {
        DRandom clone = new DRandom();
        clone.x = x;
        clone.y = y;
        clone.z = z;
        clone.w = w;
        clone.readIndex = readIndex;
        return clone;
    }
}
