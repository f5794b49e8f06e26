/*
 * On scene start, sends service startup to the iOS plugin or the Android activity; the editor and
 * other platforms skip both.
 */
using UnityEngine;

public class FirebaseHandler : MonoBehaviour
{
    private void Start()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            
            FirebasePluginiOS.InitFirebase();
        }
        
        else if (Application.platform == RuntimePlatform.Android)
        {
            
            FirebasePluginAndroid.InitFirebase();
        }
        
    }
}
