/*
 * Each frame eases this object toward the lookAt transform, or toward lookatTargetPos when no
 * transform is set, using SmoothDamp over about smoothTime seconds. The velocity field carries
 * SmoothDamp's state from frame to frame. LookAt only starts a coroutine that waits startTime plus
 * duration, and EndLookAt clears the transform.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DragonBones.Animation;
using DragonBones.Armatures;

public class BCameraEffects : MonoBehaviour {

    public float smoothTime = 0.2f;
    public Transform lookAt;
    public Vector3 lookatTargetPos;
    Vector3 velocity;

	public void EndLookAt()
	{
		lookAt = null;
	}

	public void Update() 
	{
		var cameraTrans = transform;
        var targetPos = lookAt == null ? lookatTargetPos : lookAt.position;
        // Only x and y are followed, so the camera keeps its own depth.
        targetPos.z = transform.position.z;
        var newPos = Vector3.SmoothDamp(cameraTrans.position, targetPos, ref velocity, smoothTime);
        cameraTrans.position = newPos;
    }


    public IEnumerator LookAtCR(BCameraLookAt lookAt, float startTime, float duration)
    {
        yield return new WaitForSeconds(startTime);
        yield return new WaitForSeconds(duration);
    }



    public void LookAt(BCameraLookAt lookAt, float startTime, float duration)
    {
        StartCoroutine(LookAtCR(lookAt, startTime, duration));
    }
}
