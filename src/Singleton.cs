/*
 * Gives T a single, lazily created instance on a persistent GameObject, and Awake records it.
 */
using UnityEngine;




public class Singleton<T> : MonoBehaviour where T : Singleton<T>{

	private static T _singleton;
	public static T singleton
	{
		get
		{
			if (Singleton<T>._singleton == null) 
			{
				GameObject go = new GameObject ();
				DontDestroyOnLoad (go);
				go.name = typeof(T).Name;
                // AddComponent runs T's Awake at once, which fills _singleton before the getter
                // returns. Subclasses that override Awake must call base.Awake.
                go.AddComponent<T>();
			}
			return Singleton<T>._singleton;
		}
	}

	protected virtual void Awake ()
	{
		Singleton<T>._singleton = this as T;
	}

}
