/*
 * Moves the object from a start point to a destination over a set duration, using eased linear
 * interpolation inside a coroutine. StartJump starts from the current position and uses
 * jumpDuration. FakeStartJump takes an explicit start and duration. Both ignore a request while
 * the jumping flag is set, and the coroutine clears the flag when it finishes.
 */
using UnityEngine;
using System.Collections;

public class BTargetJump : MonoBehaviour {

	public bool jumping;
	public bool doSpin;

	public float heightVsDistanceFactor = 0.5f;
	private float zTargetPos;
	public float jumpDuration = 0.5f;

	public void StartJump(Vector3 v){
		if(jumping == false){
			StartCoroutine( DoTheJump( v, jumpDuration ) );
		}
	}

	public void FakeStartJump( Vector3 start, Vector3 dest, float jumpDuration ) {
		if(!jumping) {
			StartCoroutine( FakeDoTheJump( start, dest, jumpDuration ) );
		}
	}




	public IEnumerator DoTheJump(Vector3 dest, float time){

		// The flag is set in the coroutine's first synchronous step, so a second call in the same
		// frame is already rejected.
		jumping = true;

		float timer = 0f;

		Vector3 start = transform.position;

		float startPause = 0f;
		float endPause = 0f;	


		float moveDuration = time;

		//wait before the jump begins

		yield return new WaitForSeconds( startPause );


		//perform the jump
		while (timer <= moveDuration)
		{

			float t ;
			t = timer/moveDuration;
			// Eases progress so that motion starts and ends slowly. At t 0.5 smoothstep gives 0.5,
			// and at t 0.25 it gives 0.15625.
			t = Mathf.SmoothStep(0.0f, 1.0f, t);

			Vector3 vT = Vector3.Lerp(start, dest, t);

			transform.position = vT;

			timer += Time.deltaTime;
			yield return null;
		}


		//wait after the jump
		yield return new WaitForSeconds( endPause );



		// The loop exits after the last frame, where t may still be below 1, so the position is
		// snapped exactly to dest and the rotation is reset here.
		transform.rotation = Quaternion.identity;
		transform.position = dest;
		jumping = false;
	}



	public IEnumerator FakeDoTheJump(Vector3 start, Vector3 dest, float time) {
		jumping = true;

		float timer = 0f;

		float endPause = 0f;	


		float moveDuration = time;


		//perform the jump
		while (timer <= moveDuration) {

			float t ;
			t = timer/moveDuration;
			t = Mathf.SmoothStep(0.0f, 1.0f, t);

			Vector3 vT = Vector3.Lerp(start, dest, t);

			transform.position = vT;

			timer += Time.deltaTime;
			yield return null;
		}


		//wait after the jump
		yield return new WaitForSeconds( endPause );

		transform.rotation = Quaternion.identity;
		transform.position = dest;
		jumping = false;
}
}
