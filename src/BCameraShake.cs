/*
 * Shakes a transform around the local position it had when the shake started, using Perlin noise
 * whose strength fades linearly to zero as the countdown runs out. Shake sets the parameters and
 * restarts the countdown, Update applies the offset each frame, and the named presets call
 * BasicShake with different strengths.
 */
using UnityEngine;

public class BCameraShake : MonoBehaviour 
{
	public Transform camTransform;
	
	// How long the object should shake for.
	private float shakeCountdown = 0f;
	public float frequency = 1f;
    public float xShakeAmount = 0.3f;
    public float yShakeAmount = 0.7f;

    public float shakeDuration = 3f;

	private Vector3 originalPos;
    private float timeDelta = 0;
    private int frameIndex = 0;

    void Awake()
	{
		if (camTransform == null) {
			camTransform = GetComponent(typeof(Transform)) as Transform;
		}
	}
	
	void OnEnable () 
	{
	}
    
	
	void Update()
	{
		if (shakeCountdown > 0)
        {
            // This fade factor runs from 1 down to 0, for example 0.5 when 0.2 s of a 0.4 s shake
            // remain.
            float start = shakeCountdown / shakeDuration;
            Vector3 offset = new Vector3();
            offset.x = Mathf.PerlinNoise(shakeCountdown * frequency, 0) * xShakeAmount * start;
            offset.y = Mathf.PerlinNoise(0, shakeCountdown * frequency) * yShakeAmount * start;

			camTransform.localPosition = originalPos + offset;
            // Using the unscaled delta counts down in real time, so slow motion
            // does not lengthen the shake.
            shakeCountdown -= Time.unscaledDeltaTime;

            if (shakeCountdown <= 0)
            {
                frameIndex = 0;
                shakeCountdown = 0;
                // At the end the transform snaps back exactly to the stored origin.
                camTransform.localPosition = originalPos;
            }
		}
	}
	
	public void Shake(float shakeDuration, float xShakeAmount, float yShakeAmount, float frequency)
    {
        this.xShakeAmount = xShakeAmount;
        this.yShakeAmount = yShakeAmount;
        // The origin is captured only when no shake is running, so a new shake during an old one
        // keeps the true rest position instead of a shaken one.
        if (shakeCountdown <= 0)
        {
            originalPos = camTransform.localPosition;
        }
        this.shakeDuration = shakeDuration;
        shakeCountdown = shakeDuration;
        this.frequency = frequency;
	}

    public void BasicShake(float stregth)
    {
        // A strength of 0.8 gives a 0.4 s shake with x amplitude 0.16, y amplitude 0.56 and
        // frequency 24.
        Shake(0.4f, 0.2f * stregth, 0.7f * stregth, 24);
    }

    public void SoulSkillHitShake()
    {
        BasicShake(1);
    }

    public void CritHitShake()
    {
        BasicShake(0.8f);
    }

    public void BossHitShake()
    {
        BasicShake(1);
    }

    public void StunShake()
    {
        BasicShake(0.4f);
    }
}
