/*
 * Pairs a Rarity value with a Sprite as one serializable entry.
 */
using System;
using UnityEngine;

[Serializable]
public class RaritySprite
{
	public Rarity	rarity;
	public Sprite	sprite;
}
