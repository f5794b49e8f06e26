using System.Collections.Generic;
using UnityEngine;

public class BRewardItemsPanel : MonoBehaviour
{
	public BBaseLootItem itemPrefab;
	public GameObject dontRemoveChild; //special mouse block child to ignore

	/// <summary>
	/// A list of all the instantiated loot items
	/// </summary>
	List<BBaseLootItem> lootItems = new List<BBaseLootItem>();

	/// <summary>
	/// A list of all the rewards that will be displayed in RewardsItemPanel
	/// </summary>
	List<ILoot> rewards;

	/// <summary>
	/// The current index in all rewards
	/// </summary>
	int rewardIndex;

	int animateItemIndex;

	/// <summary>
	/// The size of the pool of loot items to use - if 0 then creates and removes
	/// items each time the panel is refreshed. Create if to increase performance
	/// by never deleteing item prefabs at runtime.
	/// </summary>
	public int poolSize;

	/// <summary>
	/// Max items to display per screen
	/// </summary>
	public int maxItemsPerScreen = int.MaxValue;

	/// <summary>
	/// The scale of the item prefab
	/// </summary>
	public float prefabScale = 1.0f;

	/// <summary>
	/// Displaies a list of rewards. If LootSet has too many, will display
	/// multiple pages.
	/// </summary>
	/// <param name="rewardSet">Reward set.</param>
	public void DisplayRewards(LootSet rewardSet)
	{
		if(rewardSet == null || rewardSet.loot == null)
		{
			return;
		}

		this.rewards = rewardSet.loot;
		rewardIndex = 0;

		if(poolSize <= 0)
		{
			LoadNextGroup();
		}
		else
		{
			LoadNextGroupPool();
		}
	}

	public void LoadNextGroup()
	{
		//cleanup
		foreach(Transform t in transform)
		{
			if(t.gameObject == this.dontRemoveChild)
			{
				continue;
			}

			Destroy(t.gameObject);
		}

		lootItems.Clear();

		LootRewardTheme rewardTheme = DataAsset.Instance.def.globalAssets.lootRewardTheme;

		int i;
		for(i = 0; i < maxItemsPerScreen && rewardIndex < rewards.Count; i++)
		{
			var theReward = rewards[rewardIndex];
			BBaseLootItem itemPrefab = GameObject.Instantiate(this.itemPrefab);

			itemPrefab.Display(theReward, rewardTheme.GetSprite(theReward));

			itemPrefab.transform.SetParent(transform, false);
			itemPrefab.scaleMeObj.transform.localScale = new Vector3(prefabScale, prefabScale, prefabScale);
			itemPrefab.gameObject.SetActive(true);

			lootItems.Add(itemPrefab);

			rewardIndex++;
		}
	}

	public void LoadNextGroupPool()
	{
		LootRewardTheme rewardTheme = DataAsset.Instance.def.globalAssets.lootRewardTheme;

		//grow the pool when there are more rewards than pool items
		if(rewards.Count > poolSize)
		{
			poolSize = rewards.Count;
		}

		//add up to new pool size
		for(int i = 0; i < poolSize; i++)
		{
			//add new item pool items until pool is populated
			if(i >= lootItems.Count)
			{
				BBaseLootItem lootItem = GameObject.Instantiate(this.itemPrefab);
				lootItem.transform.SetParent(transform, false);
				lootItem.scaleMeObj.transform.localScale = new Vector3(prefabScale, prefabScale, prefabScale);
				lootItem.gameObject.SetActive(true);
					
				lootItems.Add(lootItem);
			} 

			//disable unused pool items
			lootItems[i].gameObject.SetActive(i < maxItemsPerScreen && i < rewards.Count - rewardIndex);
		}

		//set new pool values
		int count;
		for(count = 0; count < maxItemsPerScreen && rewardIndex < rewards.Count; count++)
		{
			var theReward = rewards[rewardIndex];
			var lootItemPrefab = lootItems[count];

			lootItemPrefab.Display(theReward, rewardTheme.GetSprite(theReward));

			rewardIndex++;
		}
	}

	public void SkipAnimation()
	{
		animateItemIndex = 0;
		foreach(BBaseLootItem item in this.lootItems)
		{
			item.SetTrigger("SkipAnimation");
		}
	}

	public void PrepAnimation()
	{
		animateItemIndex = 0;
		foreach(BBaseLootItem item in this.lootItems)
		{
			item.SetTrigger("SlamStart");
		}
	}

	public void StartAnimation(float timeBetweenItems)
	{
		InvokeRepeating("PlayNext", 0.1f, timeBetweenItems);
	}
	
	void PlayNext()
	{
		if(animateItemIndex >= lootItems.Count)
		{
			CancelInvoke("PlayNext");
		}
		else
		{
			lootItems[animateItemIndex].SetTrigger("SlamIn");
			SoundManager.PlaySFX(AudioEffectType.UI_UNSELECT1, 1f);

			animateItemIndex++;
		}
	}

	public bool IsAnimationFinished()
	{
		return animateItemIndex >= lootItems.Count;
	}

	public void ForceAnimationFinish()
	{
		while(animateItemIndex < lootItems.Count)
		{
			PlayNext();
		}
	}

	public bool IsThereMoreRewardsToDisplay()
	{
		return rewardIndex < rewards.Count;
	}
}
