/*
 * After a 0.3 s delay from being enabled, jumps this object to a random spot within plus or minus
 * offset on x and y every 0.05 s, and puts it back at its starting local position when disabled.
 */
using UnityEngine;

public class BShake : MonoBehaviour
{
    public float offset = 1;

    private float shakeInterval = 0.05f;
    private float shakeCountdownTimer = 0;
    private Vector3 initPos;
    private float startCountdown = 0;

    public void OnEnable()
    {
        initPos = transform.localPosition;
        shakeCountdownTimer = shakeInterval;
        startCountdown = 0.3f;
    }

    public void OnDisable()
    {
        transform.localPosition = initPos;
    }

    public void Update()
    {
        if (startCountdown > 0)
        {
            startCountdown -= Time.deltaTime;
            return;
        }
        shakeCountdownTimer -= Time.deltaTime;
        // The body resets the timer to a positive interval, so the loop runs at most once per
        // frame; a long frame does not add extra jumps.
        while (shakeCountdownTimer < 0)
        {
            var offset = new Vector3(Random.Range(-this.offset, this.offset),
                Random.Range(-this.offset, this.offset), 0);
            var newLocalPos = offset;
            transform.localPosition = initPos + newLocalPos;
            shakeCountdownTimer = shakeInterval;
        }
    }
}
