using System.Collections.Generic;
using UnityEngine;

public class BHitTextTimer
{
	public MonoBehaviour actor;
	public float yOffest;
	public float countdownTimer;

	public void IncOffset()
	{
		yOffest += 1;
	}

	public void ResetTimer()
	{
		countdownTimer = 0.5f;
	}

	public void IncFloatOffset() {
		yOffest -= 2f;
	}
}

public class BHitTextManager : MonoBehaviour
{

	List<BHitTextTimer> hitTextTimers = null;

	/// <summary>
	/// Instance of a hit text float up
	/// </summary>
	public Transform hitTextPrefab;

	public int poolSize;

	/// <summary>
	/// Pool of pre-populated hit text float up items
	/// </summary>
	List<BHitText> pool;

	public void Awake()
	{
	}

	// Use this for initialization
	void Start ()
	{
		pool = new List<BHitText>();
		hitTextTimers = new List<BHitTextTimer>();
		ResizePool(poolSize);
	}
	
	/// <summary>
	/// Resize the pool and seed each with a item
	/// </summary>
	/// <param name="newSize">New size.</param>
	void ResizePool(int newSize)
	{
		poolSize = newSize;
		while(pool.Count < newSize)
		{
			Transform poolItem = GameObject.Instantiate(hitTextPrefab);			
			poolItem.SetParent(this.transform);
			poolItem.localScale = Vector3.one/100f;
			BHitText hitText = poolItem.gameObject.GetComponent<BHitText>();
			pool.Add(hitText);
		}
	}

	/// <summary>
	/// Gets the next available pool item or creates a new pool item and returns that.
	/// </summary>
	/// <returns>The pooled item.</returns>
	BHitText GetPooledItem()
	{
		foreach(BHitText poolItem in pool)
		{
			if(poolItem.gameObject.activeInHierarchy == false)
			{
				return poolItem;
			}
		}
		
		ResizePool(this.poolSize + 1);
		return pool[pool.Count - 1];
	}

	// Update is called once per frame
	void Update ()
	{
		foreach(BHitTextTimer hitTextTimer in hitTextTimers)
		{
			if(hitTextTimer.countdownTimer > 0)
			{
				hitTextTimer.countdownTimer -= Time.deltaTime;
				if(hitTextTimer.countdownTimer < 0)
				{
					hitTextTimer.yOffest = 0;
				}
			}
		}
	}

	int GetHitTextTimerIndex(MonoBehaviour actor)
	{
		for(int t = 0; t < this.hitTextTimers.Count; t++)
		{
			if(this.hitTextTimers[t].actor == actor)
			{
				return t;
			}
		}

		return -1;
	}

	BHitTextTimer GetHitTextTimer(MonoBehaviour actor)
	{
		for(int t = 0; t < this.hitTextTimers.Count; t++)
		{
			if(this.hitTextTimers[t].actor == actor)
			{
				return this.hitTextTimers[t];
			}
		}
		
		//else not found, make new
		BHitTextTimer newHitTextTimer = new BHitTextTimer();
		newHitTextTimer.actor = actor;
		newHitTextTimer.yOffest = 0;
		newHitTextTimer.ResetTimer();
		
		this.hitTextTimers.Add(newHitTextTimer);
		
		return newHitTextTimer;
	}

	public void DisplayText(MonoBehaviour actor, string msg, Color color, Color outlineColor, float yOffset = 0, float endScale = 1f)
	{
		BHitTextTimer hitTextTimer = GetHitTextTimer(actor);

		hitTextTimer.ResetTimer();

		var hitText = GetPooledItem();
		
		Vector3 pos = actor.transform.position;

		pos.y += 1f + hitTextTimer.yOffest + yOffset;
		hitText.UpdateScale(endScale);
		hitText.Display(pos, msg, color, outlineColor);

		hitTextTimer.IncOffset();
	}
}
