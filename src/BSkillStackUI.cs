/*
 * Keeps the on-screen queue of upcoming combat actions in step with the battle model. Update calls
 * DisplayStack refreshRate times per second. DisplayStack builds an ordered list of newly
 * requested soul skills followed by predicted future turns. ProcessStack diffs that list against
 * the current items: it moves matches to their new slots, animates the rest out and instantiates
 * items for new entries. After each refresh, stack lines up index for index with the list it was
 * built from.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;

public class BSkillStackUI : MonoBehaviour
{
	private BGameControllerView gameController;

	public BSkillStackItemUI heroItemPrefab; 
	public BSkillStackItemUI monsterItemPrefab;

	public Transform container;
	public List<BSkillStackItemUI> stack = new List<BSkillStackItemUI>();

	private float refreshCountdown;
	public float refreshRate = 1.0f;

	public float verticalSpacing = 150.0f;
	public float removeDistance = 200.0f;

	public Button btnShowHide;
	public TextMeshProUGUI lblButton;

	private bool ShowStack
	{
		get
		{
			if(Secure.PlayerProfile.Instance == null)
			{
				Debug.LogError("Secure.PlayerProfile.Instance == null");
			}

			if(Secure.PlayerProfile.Instance.options == null)
			{
				Debug.LogError("Secure.PlayerProfile.Instance.options == null");
			}

			return Secure.PlayerProfile.Instance.options.showCombatActions;
		}
		set
		{
			Secure.PlayerProfile.Instance.options.showCombatActions = value;
			Secure.PlayerProfile.Instance.Save(false);
		}
	}

	public void btnShowHide_clicked()
	{
		// Toggle it
		ShowStack = !ShowStack;
		RefreshShowHideButton();
	}

	public void RefreshShowHideButton()
	{
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK2, 1.0f);

		// Update the text element
		lblButton.text = Localization.Instance.GetText("Combat.PauseDlg.ShowStack" + (ShowStack ? "On" : "Off"), null);

		container.gameObject.SetActive( ShowStack );
	}

	void Awake()
	{
		gameController = FindObjectOfType<BGameControllerView>();
		RefreshShowHideButton();
	}

	void Update() 
	{
		refreshCountdown -= Time.deltaTime;
		// refreshCountdown starts at 0, so the first Update refreshes at once. With refreshRate 1,
		// later refreshes come once per second.
		if (refreshCountdown < 0.0f)
		{
			refreshCountdown = 1.0f / refreshRate;	
			DisplayStack();
		}
	}

	void MoveItem( BSkillStackItemUI item, int destIndex )
	{
		Vector2 moveTo = new Vector2(0.0f, destIndex * -verticalSpacing);
		item.Move( moveTo );
	}

	void RemoveItem( BSkillStackItemUI item )
	{
		RectTransform rt = item.transform as RectTransform;
		Vector2 moveTo = rt.localPosition;

		// The top item slides 350 units right at full scale, and any other item shrinks in place.
		// Both are destroyed when their tween ends.
		if (stack.IndexOf( item ) == 0)
		{
			moveTo.x += 350.0f; 
			item.Move(moveTo, 1.0f, 1.0f, true);
		}
		else
		{
			item.Move(moveTo, 1.0f, 0.001f, true);
		}
	}

	public BSkillStackItemUI CreateItem( BApplySkillModel applySkill, BSkillModel skill, int index )
	{
		bool isPlayer = skill.owner.team.IsPlayerTeam;
		// The hero prefab is used for units on the side the local player controls: player-team
		// units when controlling the left side, enemy units otherwise.
		bool useHeroType = (gameController.controlLeftSide && isPlayer) || (!gameController.controlLeftSide && !isPlayer);

		var go = Instantiate(useHeroType ? heroItemPrefab : monsterItemPrefab);
		go.DisplaySkill(applySkill, skill);
		go.transform.SetParent(container, false);

		RectTransform rt = go.transform as RectTransform;
		// The item is placed directly at its slot, so the tween only grows it from near-zero scale
		// to full size.
		rt.localPosition = new Vector2(0.0f, index * -verticalSpacing);

		Vector2 moveTo = new Vector2(0.0f, index * -verticalSpacing);
		go.Move(moveTo, 0.001f, 1.0f);

		go.gameObject.SetActive(true);

		return go;
	}
		
	public void DisplayStack()
	{
		if (gameController.state != BGameState.Playing)
		{
			ProcessStack(new List<BApplySkillModel>(), 0);
			return;
		}

		List<BUnitView> units = new List<BUnitView>();
		units.AddRange(gameController.playerTeam.GetLivingUnits());
		units.AddRange(gameController.enemyTeam.GetLivingUnits());

		List<BApplySkillModel> sortedSkills = new List<BApplySkillModel>();
		List<BApplySkillModel> turns = gameController.battleModel.futureCombat.history.turns; 

		int futureTurns = gameController.battleModel.futureTurns;
		int count = futureTurns;
		// Caps count at the last turn index. With an empty turn list, count becomes -1 and the
		// loop below adds nothing.
		if (count >= turns.Count) count = turns.Count-1;

		int soulSkillCount = 0;
		soulSkillCount += AddSoulSkill(gameController.battleModel.currentCombat.requestedP1SoulSkill, sortedSkills);
		soulSkillCount += AddSoulSkill(gameController.battleModel.currentCombat.requestedP2SoulSkill, sortedSkills);

		// Adds count - soulSkillCount + 1 turns, so soul skills take slots from the preview.
		// Example: futureTurns 5, 10 turns and one new soul skill give count 5, turns 0 to 4, and
		// 6 entries in all.
		for (int i = 0; i <= count - soulSkillCount; i++)
		{
			sortedSkills.Add(turns[i]);
		}

		ProcessStack(sortedSkills, soulSkillCount);
	}

	private int AddSoulSkill(BSkillModel soulSkill, List<BApplySkillModel> skills)
	{
		if (soulSkill != null)
		{
			foreach (BSkillStackItemUI item in stack)
			{
				if (item == null)
				{
					continue;
				}
				BSkillModel left = item.skill;
				BSkillModel right = soulSkill;
				if (left != null && right != null)
				{
					// A soul skill already on screen, with the same code and the same owner ID, is
					// not queued again and adds 0 to the count.
					if (left.skillAsset.skillType == SkillType.Soul && left.SkillCode == right.SkillCode && left.owner.uniqueID == right.owner.uniqueID)
					{
						return 0;
					}
				}
			}

			BApplySkillModel ap = new BApplySkillModel();
			ap.Init(soulSkill.owner, soulSkill.SkillCode, 0);
			ap.skill = soulSkill;
			ap.skillAsset = soulSkill.skillAsset;
			skills.Add(ap);

			return 1;
		}

		return 0;
	}

	private void ProcessStack(List<BApplySkillModel> sortedSkills, int soulSkillCount)
	{
		// Skips all work when the new list matches the current items one for one.
		if (sortedSkills.Count == stack.Count)
		{
			bool skip = true;
			for (int i = 0; i < stack.Count; ++i)
			{
				if (!stack[i].applySkill.IsEqual(sortedSkills[i]))
				{
					skip = false;
					break;
				}
			}

			if (skip == true)
			{
				return;
			}
		}

		List<BSkillStackItemUI> newStack = new List<BSkillStackItemUI>();
		for (int i = 0; i < sortedSkills.Count; ++i)
		{
			newStack.Add(null);
		}
		
		List<bool> found = new List<bool>();
		for (int i = 0; i < sortedSkills.Count; ++i)
		{
			found.Add(false);
		}
		
		int searchIndex = 0;
		for (int i = 0; i < stack.Count; ++i)
		{
			bool notFound = false;
			// searchIndex only grows, so matching preserves order. An item whose match lies before
			// an earlier item's match is removed and recreated. Example: current A,B and new B,A
			// keeps A and moves it to slot 1, removes B, then creates a new B at slot 0.
			for (int j = searchIndex; j < sortedSkills.Count; ++j) 
			{
				if (stack[i].applySkill.IsEqual(sortedSkills[j])) 
				{
					found[j] = true;
					MoveItem(stack[i], j);
					newStack[j] = stack[i];
					notFound = true;
					searchIndex = j+1;
					break;
				}
			}
			
			if (!notFound) 
			{
				RemoveItem(stack[i]);
			}
		}
		
		// Create any new ones
		for (int i = 0; i < found.Count; ++i) 
		{
			if (!found[i]) 
			{
				newStack[i] = CreateItem(sortedSkills[i], sortedSkills[i].skill, i);
			}
		}
		
		for( int i = 0; i < sortedSkills.Count; ++i )
		{
			if (newStack[i] == null)
			{
				Debug.LogError("Item not found at index " + i);
			}
		}
		
		stack = newStack;
	} 
}
