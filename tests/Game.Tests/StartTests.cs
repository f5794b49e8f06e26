using Renromex.Framework.Utils;
using Secure;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartReachesTheMainMenuWithTheProfileLoaded_AndTheNextRunLoadsWhatItSaved()
    {
        string saves = GameStart.NewSaveFolder();
        GameStart.ToMainMenu(saves);

        Assert.Equal("MenusScene", SceneManager.GetActiveScene().name);
        Assert.True(NKSingleton<Main>.Instance.initialiseSucceeded);
        Assert.True(Menus.Instance.mainMenu.showingTown && Menus.Instance.mainMenu.townPanel.activeInHierarchy);
        Assert.NotEmpty(PlayerProfile.Instance.heroes);

        GameStart.PastTutorial();
        string guid = PlayerProfile.Instance.GUID;
        GameStart.Run(200);

        GameStart.ToMainMenu(saves);
        Assert.Equal(guid, PlayerProfile.Instance.GUID);
        Assert.True(PlayerProfile.Instance.IsTutorialStateCompleted(TutorialState.CombatTutorial));
    }
}
