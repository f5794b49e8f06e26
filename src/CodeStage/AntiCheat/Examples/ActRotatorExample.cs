/*
 * Turns the object by a small amount each frame for a steady spin.
 */
using UnityEngine;

#pragma warning disable 1591

namespace CodeStage.AntiCheat.Examples
{
	/// <summary>
	/// Simple example class that just rotates its object around the Y axis.
	/// </summary>
	[AddComponentMenu("")]
	public class ActRotatorExample : MonoBehaviour
	{
		[Range(1, 100)]
		public float speed = 5f;

		private void Update()
		{
			// Scaling by deltaTime makes speed degrees per second, so 5 gives one full turn in 72
			// seconds.
			transform.Rotate(0, speed * Time.deltaTime, 0);
		}
	}
}
