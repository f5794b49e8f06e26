/*
 * Eases a displayed percentage toward a target percentage. Init sets both values at once so
 * nothing animates. Each Update call moves displayPercent with Mathf.SmoothDamp, using a 0.2
 * second smooth time and the velocity kept in currentVel, and does nothing once the two values are
 * equal.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BTweenBar
{
	float _targetPercent;
	public float displayPercent = 0;

	public float percentChangePerSecond = 0.5f;

	float currentVel = 0;

	public float targetPercent
	{
		get
		{
			return _targetPercent;
		}

		set
		{
			if(_targetPercent != value)
			{
				_targetPercent = value;
			}
		}
	}

	public void Init(float percent)
	{
		targetPercent = percent;
		displayPercent = percent;
	}

	/// <summary>
	/// Update the health bar display.
	/// </summary>
	public void Update()
	{
		if(targetPercent == displayPercent)
		{
			return;
		}


		displayPercent = Mathf.SmoothDamp(displayPercent, targetPercent, ref currentVel, 0.2f);
	}


}
