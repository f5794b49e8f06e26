/// <summary>
/// Value type with two integers; assigning it copies both fields.
/// </summary>
public struct TestS
{
	public int a;
	public int b;
}
