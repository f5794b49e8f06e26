/*
 * Pairs a background type with the name of its resource.
 */
using UnityEngine;

[System.Serializable]
public class BackgroundDef
{
	public BackgroundType backgroundType;
	public string resourceName;
}
