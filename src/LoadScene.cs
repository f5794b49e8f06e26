/*
 * Passes the stored scene name to the shared SceneLoadHelper instance whenever LoadLevel is
 * called.
 */
using UnityEngine;
using Renromex.Framework.Utils;



public class LoadScene: MonoBehaviour
{
	public string sceneToLoad;

	public void LoadLevel()
	{
		NKDontDestroySingleton<SceneLoadHelper>.getSingleton().LoadLevel(sceneToLoad);
	}
}
