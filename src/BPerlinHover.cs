/*
 * Makes an object drift gently around the local position it had when enabled, using Perlin noise
 * over time. Because the noise is roughly 0 to 1, it moves only toward positive x and y, up to
 * xScale and yScale; with the default 0.1 that means a range of about initPos to initPos plus 0.1.
 */
using UnityEngine;

public class BPerlinHover : MonoBehaviour
{
    public float xSpeed = 1;
    public float ySpeed = 1;
    public float xScale = 0.1f;
    public float yScale = 0.1f;

    public Vector3 initPos;
    float randomTimeDelta = 0;

    public void OnEnable()
    {
        // A random time shift keeps several hovering objects out of step with each other.
        randomTimeDelta = Random.Range(0, 1000);
        initPos = transform.localPosition;
    }

    public void Update()
    {
        Vector3 newLocalPos = transform.localPosition;
        newLocalPos.x = initPos.x + Mathf.PerlinNoise((Time.timeSinceLevelLoad + randomTimeDelta) * xSpeed, 0) * xScale;
        // The extra 100 samples a different part of the noise, so the y motion does not mirror the
        // x motion.
        newLocalPos.y = initPos.y + Mathf.PerlinNoise((Time.timeSinceLevelLoad + randomTimeDelta + 100) * ySpeed, 0) * yScale;
        transform.localPosition = newLocalPos;
    }
}
