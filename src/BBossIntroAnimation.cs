/*
 * Runs the boss intro, with methods meant to be called from animation events. Startup finds the
 * controller and its boss. Later calls play the boss's attack and idle clips, slide the boss in
 * from a marker to its default position, play sounds and shake the camera. Every frame, Update
 * also drives the main camera from an animated transform.
 */
using UnityEngine;
using System.Collections;

public class BBossIntroAnimation : MonoBehaviour
{
	private BGameControllerView gc;
	private BUnitView boss;
	public Transform matchBossTarget;
	private Vector3 startPos;
	private Vector3 endPos;
	private Vector3 vel;
    public Transform animateCameraPos;

    public float smoothTime = 2f;
	
	/// <summary>
	/// Must run before any other method here, because gc and boss stay null until it does.
	/// </summary>
	public void Startup()
	{
		gc = FindObjectOfType<BGameControllerView>();
		boss = gc.GetBoss();
    }

    public void BackgroundIntroAnimationCompleted()
    {
        gc.BackgroundIntroAnimationCompleted();
    }

    public void StartBossMoveIn()
    {
        StartCoroutine(MoveIn());
    }



    public void StartBossIntroAnimation()
	{
        boss.armature.Animation.GotoAndPlay("Attack2", -1, -1, float.NaN, 0);
	}
	
	public void EndBossIntroAnimation()
	{
		boss.armature.Animation.GotoAndPlay("Idle", -1, -1, float.NaN, 0);
	}

    /// <summary>
    /// Starts the boss at the marker's position and moves it closer each frame with SmoothDamp. vel
    /// carries the damping velocity between frames.
    /// </summary>
    public IEnumerator MoveIn()
    {
		
		endPos = boss.defaultPosition;
		startPos = matchBossTarget.position;
		boss.transform.position = startPos;
		// Loops until the boss is within 0.01 units of its default position, then snaps it there
		// exactly so no residual offset remains.
		while (Vector3.Distance(boss.transform.position, endPos) > 0.01f) {
			boss.transform.position = Vector3.SmoothDamp(boss.transform.position, endPos, ref vel, smoothTime);
            yield return null;
		}
		boss.transform.position = endPos;
    }

    public void PlayAudio(AudioEffectType track)
    {
        SoundManager.PlaySFX(track);
    }

    public void ScreenShake()
    {
        Camera.main.GetComponent<BCameraShake>().Shake(1.5f, 0, 1.5f, 18);
    }

    public void Update()
    {
        // Uses localPosition, not position, of the animated transform as the camera's world
        // position.
        Camera.main.transform.position = animateCameraPos.localPosition;
    }

}
