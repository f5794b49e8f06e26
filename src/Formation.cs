/// <summary>
/// Party formations; the number drives the party panel animator.
/// </summary>
public enum Formation
{
    Back3Forward1,
    Back2Forward2,
    Back1Forward3,
}
