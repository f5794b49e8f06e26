/*
 * Decides which tutorial or story sequence to start, based on the player's completed tutorial
 * states, level and adventure progress, and starts it by setting a trigger on an Animator. Screen
 * entry points such as OnStartup, EnterMainMenu, EnterCharacterMenu and EnterCombineMenu call the
 * Is… checks, and some checks also mark a state complete. A single instance is built from a
 * Resources prefab on first access and persists across scene loads. Every frame it points its
 * canvas at the tutorial camera if one exists. CanSave tells the save code whether saving is
 * allowed during a tutorial.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using DG.Tweening;
using Secure;
using Shared;
using Shared.Adventure;
using Shared.Adventure.Rewards;
using Shared.DataProviders;
using Shared.Util;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BNewTutorialManager : MonoBehaviour
{
    public bool processingTutorial = false;
    public BClickBlocker clickBlocker;

    public UnityEngine.UI.Button btnBlockClicks;

    public Animator animator;

    public BDialogPanel dialogPanel;

    public BBasicDialogPanel basicDialogPanel;

    public TutorialProgressDialog tutorialProgressDialog;

    public Transform clickHerePrefab;

    public static void SetNull()
    {
        // DestroyImmediate removes the object right away, and clearing the field makes the next
        // Instance access build a fresh one from the prefab.
        if (_instance != null)
        {
            DestroyImmediate(_instance.gameObject);
            _instance = null;
        }
    }

    private static BNewTutorialManager _instance = null;
    public static BNewTutorialManager Instance
    {
        get
        {
            // The prefab's root must carry this component; the canvas is set to camera space, and
            // Update keeps its camera assigned.
            if (_instance == null)
            {
                var newTutorialCanvas = Resources.Load<GameObject>("Tutorial/NewTutorialCanvasPrefab");

                var newTutorialCanvasInstance = Instantiate(newTutorialCanvas);

                _instance = newTutorialCanvasInstance.GetComponent<BNewTutorialManager>();
                _instance.canvas.renderMode = RenderMode.ScreenSpaceCamera;
                UnityEngine.Object.DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

    public List<BSpeechBubble> speechBubbles;




	public bool CanSave()
	{
        // Saving is allowed outside a tutorial, and always once CraftingTutorial is complete.
        return !processingTutorial || PlayerProfile.Instance.IsTutorialStateCompleted(TutorialState.CraftingTutorial);
	}

    public void ResetTutorialStates()
    {
        PlayerProfile.Instance.completedTutorialStates.Clear();
        // processingTutorial is false only while Save runs and is then set to true, leaving the
        // manager in the processing state with every state cleared.
        Instance.processingTutorial = false;
        PlayerProfile.Instance.Save();
        Instance.processingTutorial = true;
    }

    public void CompleteAllTutorialStates()
    {
        PlayerProfile.Instance.completedTutorialStates.Clear();
        // Every value of the enum is marked complete, so all of the Is… checks and OnStartup
        // report nothing to start.
        foreach (var state in Enum.GetValues(typeof(TutorialState)))
        {
            PlayerProfile.Instance.completedTutorialStates.Add((TutorialState)state);
        }
        Instance.processingTutorial = false;
        PlayerProfile.Instance.Save();
    }

    public void ShowFastFowardTutorial()
    {
        if (!PlayerProfile.Instance.IsTutorialStateCompleted(TutorialState.FastFowardTutorial))
        {
            animator.SetTrigger("StartFastForwardTutorial");
        }
    }

    public void BackRowEnemyTappedTutorial()
    {
        animator.SetTrigger("StartTapBackRowEnemyTutorial");
    }



    public bool OnStartup()
    {
        // Town Attacked Tutorial
        if (!PlayerProfile.Instance.IsTutorialStateCompleted(TutorialState.CombatTutorial))
        {
            // A player above level 1 with combat still incomplete gets no tutorial at all, because
            // this returns before the later checks.
            if (PlayerProfile.Instance.lordLevel > 1)
            {
                return false;
            }
            animator.SetTrigger("StartTownAttackedTutorial");
            PlayTutorialMusic();
            return true;
        }
        // Training Points Tutorial
        else if (!PlayerProfile.Instance.IsTutorialStateCompleted(TutorialState.TrainingPointsTutorial))
        {
            animator.SetTrigger("StartTrainingPointsTutorial");
            return true;
        }
        // Skill Scrolls Tutorial
        else if (!PlayerProfile.Instance.IsTutorialStateCompleted(TutorialState.SkillScrollsTutorial))
        {
            animator.SetTrigger("StartSkillScrollsTutorial");
            return true;
        }
        // Hero And Class Tutorial
        else if (!PlayerProfile.Instance.IsTutorialStateCompleted(TutorialState.HeroTutorial))
        {
            animator.SetTrigger("StartHeroTutorial");
            return true;
        }
        // Quest And Adventure Tutorial
        else if (!PlayerProfile.Instance.IsTutorialStateCompleted(TutorialState.AdventureTutorial))
        {
            animator.SetTrigger("StartAdventureTutorial");
            return true;
        }
        return false;
    }


    private void PlayTutorialMusic()
    {
        // Called only when the town-attacked tutorial starts.
        SoundManager.PlayMusic(AudioEffectType.BGM_BOSS3, 0.5f);
    }

    public bool FighterCanUseSoulSkill()
    {
        // This starts the tutorial again on every call until the state is recorded as complete.
        if (!PlayerProfile.Instance.IsTutorialStateCompleted(TutorialState.FighterCanUseSoulSkill))
        {
            animator.SetTrigger("StartSoulBarTutorial");
            return true;
        }
        return false;
    }

    public void StartCaravanRescueTutorial()
    {
        animator.SetTrigger("StartCaravanRescueTutorial");
    }


    public bool IsPostDarkWoodsStory()
    {
        if (!PlayerProfile.Instance.IsTutorialStateCompleted(TutorialState.PostDarkWoodsStory))
        {
            // Normal Dark Woods complete
            if (PlayerProfile.Instance.IsAdventureModeComplete(1, Difficulty.Normal))
            {
                return true;
            }
        }
        return false;
    }

    public bool IsPostRoadsideAmbushStory()
    {
        if (!PlayerProfile.Instance.IsTutorialStateCompleted(TutorialState.PostRoadsideAmbush))
        {
            // If adventure 3 was already complete, complete tutorial state and return false
            if (PlayerProfile.Instance.IsAdventureModeComplete(3, Difficulty.Normal))
            {
                // The state is completed here as a side effect of a query.
                PlayerProfile.Instance.CompleteTutorialState(TutorialState.PostRoadsideAmbush);
                return false;
            }
            if (PlayerProfile.Instance.IsAdventureModeComplete(2, Difficulty.Normal))
            {
                return true;
            }
        }
        return false;
    }

    public bool IsCraftingTutorial()
    {
        if (!PlayerProfile.Instance.IsTutorialStateCompleted(TutorialState.CraftingTutorial))
        {
            if (PlayerProfile.Instance.IsAdventureModeComplete(3, Difficulty.Normal))
            {
                return true;
            }
        }
        return false;
    }

    public bool IsUnlockDarkWoodsHard()
    {    
        if (!PlayerProfile.Instance.IsTutorialStateCompleted(TutorialState.UnlockDarkWoodsHard))
        {
            var darkWoods = PlayerProfile.Instance.GetAdventure(1);
            // Fires when adventure 1's hard difficulty is unlocked and the dialog has not yet been
            // shown.
            if (darkWoods.IsUnlocked(Difficulty.Hard))
            {
                return true;
            }
        }
        return false;
    }

    public bool IsFindLootUnlocked()
    {
        if (!PlayerProfile.Instance.IsTutorialStateCompleted(TutorialState.HeroLootUnlocked))
        {
            var lootItemsUnlock = PlayerProfile.Instance.GetFeatureUnlock(FeatureUnlockType.HeroLoot);
            if (lootItemsUnlock.unlocked)
            {
                return true;
            }
        }
        return false;
    }

    public bool IsCombineMenuUnlocked()
	{
		// There is no further condition: this is true until the state is completed.
		if (!PlayerProfile.Instance.IsTutorialStateCompleted(TutorialState.CombineMenuUnlocked))
		{
			return true;
		}
        return false;
	}

    public void EnterMainMenu()
    {
        // Each story returns early, so at most one story starts per menu entry and the tutorial
        // checks after it wait for a later visit.
        if (IsPostDarkWoodsStory())
        {
            animator.SetTrigger("StartPostDarkWoodsStory");
            return;
		}
        // When adventures 2 and 3 are both complete, this marks the story as seen and returns
        // false, and the crafting check below can then fire in the same call.
        if (IsPostRoadsideAmbushStory())
        {
            animator.SetTrigger("StartPostRoadsideAmbushStory");
            return;
        }
        // This does not return, so the crafting tutorial and the hard-unlock dialog can both be
        // triggered in one call.
        if (IsCraftingTutorial())
        {
            animator.SetTrigger("StartCraftingTutorial");
        }

        if (IsUnlockDarkWoodsHard())
        {
            // The state is completed before the dialog starts, so the dialog is shown at most once
            // even if it is interrupted.
            PlayerProfile.Instance.CompleteTutorialState(TutorialState.UnlockDarkWoodsHard);
            animator.SetTrigger("StartUnlockDarkWoodsHardDialog");
        }
    }

    public void EnterCharacterMenu()
    {
        if (IsFindLootUnlocked())
        {
            animator.SetTrigger("HeroLootUnlocked");
        }
    }

    public void EnterCombineMenu()
	{
		if (IsCombineMenuUnlocked())
		{
			animator.SetTrigger("CombineMenuUnlocked");
		}
	}
        

    public BClickBlocker blockclickBlocker;
    
    public RectTransform selectUnitArrow;
	
	public Transform blackBG;

	public Transform btnTransparentBlock;

    public Canvas canvas;
   


    // Update is called once per frame
    public void Update()
    {
		// The object persists across scenes, so the camera is looked up again each frame; a tagged
		// tutorial camera is used when present, otherwise the main camera.
		var tutorialCamera = GameObject.FindGameObjectWithTag("TutorialCamera");
		if (tutorialCamera != null)
		{
			canvas.worldCamera = tutorialCamera.GetComponent<Camera>();
		}
		else
		{
			canvas.worldCamera = Camera.main;
		}
    }

    
    
}
