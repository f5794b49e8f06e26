using System.Collections.Generic;
using System.Linq;
using Secure;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The debug and test tools, placed in a scene as their scenes place them.</summary>
public class ToolsTests
{
    [Fact]
    public void TheTutorialTestToolStartsTheTutorialAgain_AndTheResetReachesTheSavedProfile()
    {
        string saves = GameStart.NewSaveFolder();
        GameStart.ToMainMenu(saves);
        GameStart.PastTutorial();
        string guid = PlayerProfile.Instance.GUID;

        Placeholders.Create<BTestTutorial>("BTestTutorial");
        Assert.Empty(PlayerProfile.Instance.completedTutorialStates);
        Assert.True(BNewTutorialManager.Instance.processingTutorial);
        Assert.True(BNewTutorialManager.Instance.animator.IsTriggerSet("StartTownAttackedTutorial"));
        GameStart.Run(100);

        GameStart.ToMainMenu(saves);
        Assert.Equal(guid, PlayerProfile.Instance.GUID);
        Assert.Empty(PlayerProfile.Instance.completedTutorialStates);
        Assert.True(BNewTutorialManager.Instance.animator.IsTriggerSet("StartTownAttackedTutorial"));
    }
}
