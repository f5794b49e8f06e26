using System.Linq;
using Renromex.Framework.Utils;
using Secure;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>The tutorial manager picks a sequence by setting its animator's trigger; the sequence's steps are the AC*
/// behaviours, run here on that animator as its state graph (an engine asset) runs them.</summary>
public class TutorialTests
{
    static T Step<T>(System.Action<T> setup = null) where T : StateMachineBehaviour
    {
        var step = ScriptableObject.CreateInstance<T>();
        if (setup != null) setup(step);
        step.OnStateEnter(BNewTutorialManager.Instance.animator, new AnimatorStateInfo(), 0);
        return step;
    }

    [Fact]
    public void ANewProfileGetsTheFirstSequence_ItsStepsAdvanceAndComplete_AndTheFinishedOneIsNotOfferedAgain()
    {
        string saves = GameStart.NewSaveFolder();
        GameStart.ToMainMenu(saves);
        int exceptions = EngineLoop.exceptionCount;
        BNewTutorialManager tutorial = BNewTutorialManager.Instance;
        Assert.True(tutorial.processingTutorial);
        Assert.True(tutorial.animator.ConsumeTrigger("StartTownAttackedTutorial"));

        Step<ACWaitForMainMenuClickBehaviour>(s => { s.button = WaitForMainMenuButton.Campaign; s.clickHerePrefab = tutorial.clickHerePrefab; });
        Assert.False(tutorial.animator.IsTriggerSet("NextState"));
        Menus.Instance.mainMenu.campaignBtn.btn.onClick.Invoke();
        Assert.True(tutorial.animator.ConsumeTrigger("NextState"));

        Step<ACCompleteTutorialStateBehaviour>(s => s.state = TutorialState.CombatTutorial);
        Assert.True(tutorial.animator.ConsumeTrigger("NextState"));
        Step<ACSetDefaultShopHeroesBehaviour>();
        Assert.True(tutorial.animator.ConsumeTrigger("NextState"));
        Assert.True(tutorial.processingTutorial);
        GameStart.Run(30);
        Assert.Equal(exceptions, EngineLoop.exceptionCount);

        GameStart.ToMainMenu(saves);
        Assert.Equal(new[] { TutorialState.CombatTutorial }, PlayerProfile.Instance.completedTutorialStates);
        Assert.True(BNewTutorialManager.Instance.animator.IsTriggerSet("StartTrainingPointsTutorial"));
        Assert.False(BNewTutorialManager.Instance.animator.IsTriggerSet("StartTownAttackedTutorial"));
    }

    [Fact]
    public void TheMainMenuTellsOneStoryAVisit_ASeenStoryIsSkippedForTheCraftingTutorial_AndAPlayerPastLevelOneGetsNoFirstSequence()
    {
        GameStart.ToMainMenu();
        Animator animator = BNewTutorialManager.Instance.animator;
        PlayerProfile profile = PlayerProfile.Instance;
        Assert.True(animator.ConsumeTrigger("StartTownAttackedTutorial"));
        profile.lordLevel = 2;
        Menus.Instance.mainMenu.Open();
        Assert.Empty(System.Array.FindAll(animator.parameters, p => animator.IsTriggerSet(p.name)));

        GameStart.PastTutorial();
        foreach (var state in new[] { TutorialState.PostDarkWoodsStory, TutorialState.PostRoadsideAmbush, TutorialState.CraftingTutorial })
            profile.ResetTutorialState(state);
        profile.AdventureCompleted(1, Difficulty.Normal);
        profile.AdventureCompleted(2, Difficulty.Normal);
        Menus.Instance.mainMenu.ReturnShow();
        Assert.True(animator.ConsumeTrigger("StartPostDarkWoodsStory"));
        Assert.False(animator.IsTriggerSet("StartPostRoadsideAmbushStory"));

        Step<ACCompleteTutorialStateBehaviour>(s => s.state = TutorialState.PostDarkWoodsStory);
        Menus.Instance.mainMenu.ReturnShow();
        Assert.True(animator.ConsumeTrigger("StartPostRoadsideAmbushStory"));
        Assert.False(animator.IsTriggerSet("StartCraftingTutorial"));

        profile.AdventureCompleted(3, Difficulty.Normal);
        Menus.Instance.mainMenu.ReturnShow();
        Assert.True(profile.IsTutorialStateCompleted(TutorialState.PostRoadsideAmbush));
        Assert.False(animator.IsTriggerSet("StartPostRoadsideAmbushStory"));
        Assert.True(animator.ConsumeTrigger("StartCraftingTutorial"));
    }

    [Fact]
    public void TheDragHeroStepWaitsUntilItsHeroIsDroppedIntoAnEmptySlotOfTheParty()
    {
        GameStart.ToMainMenu();
        GameStart.PastTutorial();
        Animator animator = BNewTutorialManager.Instance.animator;
        PlayerProfile.Instance.AddHero(UnitCode.Pirate, true);
        PlayerProfile.Instance.GetPartyForMode(GameMode.Adventure).dudes[2] = Party.UnitCodeNone; // a slot to fill
        Menus.Instance.partyMenu.Open(GameMode.Adventure, 1, Difficulty.Normal);
        GameStart.Run(1);
        var step = Step<ACDragHeroIntoTeamBehaviour>(s => s.heroCode = UnitCode.Pirate);
        step.OnStateUpdate(animator, new AnimatorStateInfo(), 0);
        Assert.False(animator.IsTriggerSet("NextState"));

        UnitPane pirate = Menus.Instance.partyMenu.inventoryPanel.GetComponentsInChildren<UnitPane>().Single(pane => pane.unit.unitCode == UnitCode.Pirate);
        var drag = new PointerEventData(EventSystem.current) { pointerDrag = pirate.gameObject };
        pirate.OnBeginDrag(drag);
        Menus.Instance.partyMenu.partyPanel.partyPanes.First(pane => pane.Unit == null).OnDrop(drag);
        step.OnStateUpdate(animator, new AnimatorStateInfo(), 0);
        Assert.True(animator.ConsumeTrigger("NextState"));
    }

    [Fact]
    public void ANewProfileIsNotSavedWhileItsTutorialRuns_UntilItsCraftingTutorialIsDone()
    {
        string saves = GameStart.NewSaveFolder();
        GameStart.ToMainMenu(saves);
        string unsaved = PlayerProfile.Instance.GUID;
        Step<ACNextTutorialStateBehaviour>();
        GameStart.Run(100);

        GameStart.ToMainMenu(saves);
        Assert.NotEqual(unsaved, PlayerProfile.Instance.GUID);
        Assert.True(BNewTutorialManager.Instance.processingTutorial);
        PlayerProfile.Instance.CompleteTutorialState(TutorialState.CraftingTutorial);
        string saved = PlayerProfile.Instance.GUID;
        Step<ACNextTutorialStateBehaviour>();
        GameStart.Run(100);

        GameStart.ToMainMenu(saves);
        Assert.Equal(saved, PlayerProfile.Instance.GUID);
    }
}
