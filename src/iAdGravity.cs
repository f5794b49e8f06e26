/// <summary>
/// Vertical placement choice with two members; TOP is zero and the default.
/// </summary>
public enum iAdGravity
{
    TOP = 0,
    BOTTOM = 1,
}
