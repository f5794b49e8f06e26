/*
 * Exposes a settable float weight that callers reach by an interface cast.
 */
using UnityEngine;

public interface IWeight
{
    float Weight { get; set; } // So we can skip the reflection step & just cast to this instead.
}
