/*
 * UI behaviour that only exposes a hero image reference.
 */
using UnityEngine;
using UnityEngine.UI;

public class CraftingBubble : MonoBehaviour {

    public Image heroImg;
}
