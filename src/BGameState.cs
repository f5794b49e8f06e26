/// <summary>
/// Battle controller states; StartupProcessing is 0, the state before the battle starts up.
/// </summary>
public enum BGameState
{
    StartupProcessing,
    Startup,
    StartupCountdown,
    StartWalkIn,
    Playing,
    ProcessingEndStage,
    ProcessingTimeUpStage,
    ProcessingCatacombsDialog,
    MovingToNextStage,
    WonCountdown,
    GameOverCountdown,
    GameOver,
    BattleComplete,
    CollectingRewards,
}
