namespace Secure
{
	/// <summary>
	/// Named only by an alias in Collectable.cs.
	/// </summary>
	public class GameOptions
	{
	}
}
