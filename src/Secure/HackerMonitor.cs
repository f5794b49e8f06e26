using System;

namespace Secure
{
	/// <summary>
	/// Where cheat detections are reported: PlayerProfile listens to both events, which pass the
	/// DetectType name as the reason and the detected value.
	/// </summary>
	public static class HackerMonitor
	{
		public enum DetectType
		{
			SpeedHack,
			Injection
		}

		public static event Action<string, float> SpeedHackDetected;
		public static event Action<string, float> InjectionDetected;
	}
}
