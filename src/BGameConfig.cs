/*
 * Serializable tuning values for stage movement, camera field of view and tower floors, with their
 * defaults set by the field initializers.
 */
using System;
using UnityEngine;

[Serializable]
public class BGameConfig {
    public float nextStageDistance = 10f;
    public float runSpeed = 2f;
    public float fieldOfView = 70f;
    public float towerFloorHeight = 41.5f;
    public float towerFloorNextStageDistance = 10f;
}
