public enum BCommandAC
{
    PauseAI,
    UnpauseAI,
    DisableInput,
    EnableInput,
    PauseGame,
    ResumeGame,
    PauseStageMovement,
    UnpauseStageMovement,
    HideSoulSkillBar,
    HideQuitButton,
    HidePauseButton,
    ShowQuitButton,
}
