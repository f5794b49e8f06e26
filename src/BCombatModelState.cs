/// <summary>
/// States a combat model reports; 0 (the starting state) is unnamed, so the first change is always reported.
/// </summary>
public enum BCombatModelState
{
    GameOver = 1,
    ProcessingEndStage = 2,
}
