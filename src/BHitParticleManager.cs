/*
 * Holds a single slash prefab reference and has no behaviour of its own.
 */
using UnityEngine;
using DragonBones.Armatures;
using DragonBones.Animation;
using DragonBones.Core;
using DragonBones.Factorys;

public class BHitParticleManager : MonoBehaviour
{
    public Transform slashPrefab;
}
