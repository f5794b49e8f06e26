namespace Secure.Client
{
	/// <summary>
	/// Named only by an alias in RecipePaneNew.cs.
	/// </summary>
	public class Location
	{
	}
}
