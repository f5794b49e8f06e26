using System;

namespace Secure
{
	/// <summary>
	/// An entry of the profile's completedFirstTimeEvents list.
	/// </summary>
	[Serializable]
	public class FirstTimeEvent
	{
	}
}
