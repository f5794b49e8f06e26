using System.Linq;
using Secure;
using UnityEngine;
using Xunit;

public class OptionsTests
{
    /// <summary>What the player hears: the volumes of the sound manager's effects and music sources.</summary>
    static AudioSource[] Speakers() { return GameObject.Find("SoundManager").GetComponents<AudioSource>(); }

    static OptionsMenu OpenOptions()
    {
        Menus.Instance.mainMenu.optionsBtn.onClick.Invoke();
        GameStart.Run(2);
        return Menus.Instance.optionsDialog;
    }

    [Fact]
    public void SoundMusicCombatActionsAndLanguageChoicesTakeEffect_AndAreThereAfterAReload()
    {
        string device = GameStart.NewSaveFolder();
        GameStart.ToMainMenu(device);
        GameStart.PastTutorial();
        GameStart.Run(100); // the menus' fade-in ends
        int exceptions = EngineLoop.exceptionCount;

        OptionsMenu options = OpenOptions();
        options.soundSlider.value = 0.2f;
        options.SetSoundVol(); // the sliders' handlers, wired in the menu's prefab
        options.musicSlider.value = 0f;
        options.SetMusicVol();
        options.showCombatActionsBtn.onClick.Invoke();
        Assert.Equal(0.2f, Speakers()[0].volume);
        Assert.Equal(0f, Speakers()[1].volume);
        Assert.False(PlayerProfile.Instance.options.showCombatActions);

        options.showLanguagesBtn.onClick.Invoke();
        FlagPane french = Menus.Instance.languagePickDialog.container.GetComponentsInChildren<FlagPane>().Single(p => p.languageTxt.text == "français");
        GameController menus = GameController.Instance;
        french.selectLanguageBtn.isOn = true;
        GameStart.RunUntil(() => GameController.Instance != menus && GameController.Instance != null && GameController.Instance.startProcessed, 300, "the menus again");
        Assert.Equal("Volume des sons", OpenOptions().lblSoundVolume.text);
        GameStart.Run(100);
        Assert.Equal(exceptions, EngineLoop.exceptionCount);

        GameStart.ToMainMenu(device);
        options = OpenOptions();
        Assert.Equal("Volume des sons", options.lblSoundVolume.text);
        Assert.Equal(0.2f, options.soundSlider.value);
        Assert.Equal(0f, options.musicSlider.value);
        Assert.Equal(0.2f, Speakers()[0].volume);
        Assert.Equal(0f, Speakers()[1].volume);
        Assert.Equal(Localization.Instance.GetText("OptionsDlg.ShowCombatActions.OffBtn"), options.showCombatActionsTxt.text);
    }
}
