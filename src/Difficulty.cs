/// <summary>
/// Adventure difficulties; None is 0, what DifficultyParser gives for a blank difficulty.
/// </summary>
public enum Difficulty
{
    None,
    Normal,
    Hard,
    Extreme,
}
