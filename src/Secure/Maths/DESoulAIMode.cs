namespace Secure.Maths
{
	/// <summary>
	/// How the enemy soul AI of an adventure plays; DEAdventure stores it as a 16-bit number.
	/// </summary>
	public enum DESoulAIMode
	{
		Normal = 0
	}
}
