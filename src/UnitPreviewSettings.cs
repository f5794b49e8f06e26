/*
 * Serialisable pair of a camera size and a 2D position, defaulting to 2.2 and (0, 2).
 */
using UnityEngine;

[System.Serializable]
public class UnitPreviewSettings
{
	public float cameraSize = 2.2f;
	public Vector2 position = new Vector2(0, 2.0f);
}
