using UnityEngine;

//Plays a crafting sound effect, called from an Animation on an Object
public class CraftingSound : MonoBehaviour 
{
    public void PlaySound()
    {
        SoundManager.PlaySFX(AudioEffectType.UI_CRAFTING, 1f);
    }
}
