/// <summary>
/// Dialog outcome codes numbered 0 to 4, with YES as the default.
/// </summary>
public enum WP8DialogResult
{
    YES = 0,
    NO = 1,
    RATED = 2,
    REMIND = 3,
    DECLINED = 4,
}
