/*
 * Serializable pair of a skuEventID string and a skin type.
 */
using System;
using UnityEngine;

[Serializable]
public class SkinEvent
{
	private string skuEventID;
	private UnitSkin skinType;
}
