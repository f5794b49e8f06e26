/*
 * Resets all tutorial states when this object wakes, saves the player profile, then starts the
 * tutorial manager again.
 */
using UnityEngine;

public class BTestTutorial : MonoBehaviour
{
    private void Awake()
    {
        BNewTutorialManager.Instance.ResetTutorialStates();

        Secure.PlayerProfile.Instance.Save(false);

        BNewTutorialManager.Instance.OnStartup();
    }
}
