// Stand-in for the maker's framework singletons (Renromex.Framework.Utils: NKSingleton, NKDontDestroySingleton,
// GameObjectUtil): one instance of a component per type, found in the scene or made on demand; the persistent
// ones live together on one object that survives scene loads.
using UnityEngine;

namespace Renromex.Framework.Utils
{
    public static class GameObjectUtil
    {
        static GameObject persistent;

        /// <summary>The one object, kept across scene loads, that holds the persistent singletons.</summary>
        public static GameObject getDontDestroyOnLoadGameObject()
        {
            if (persistent == null)
            {
                persistent = new GameObject("DontDestroyOnLoad");
                Object.DontDestroyOnLoad(persistent);
            }
            return persistent;
        }
    }

    /// <summary>A component with one instance per type: the one in the scene, else one made on a new object.</summary>
    public class NKSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                    if (instance == null) instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                return instance;
            }
        }
    }

    /// <summary>A component with one instance per type, made on the persistent object; OnInit runs once when it is made.</summary>
    public class NKDontDestroySingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T instance;

        public static T getSingleton()
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
                if (instance == null)
                {
                    instance = GameObjectUtil.getDontDestroyOnLoadGameObject().AddComponent<T>();
                    var singleton = instance as NKDontDestroySingleton<T>;
                    if (singleton != null) singleton.OnInit();
                }
            }
            return instance;
        }

        protected virtual void OnInit() { }

        /// <summary>The name of the account service environment the player service talks to.</summary>
        public string getNinjaCloudEnvironment()
        {
            var service = FindObjectOfType<Renromex.Players.PlayerServiceComponent>();
            return (service != null ? service.Options.Environment : Renromex.LiNK.Environments.PROD_MANY_TO_ONE_SYNC).Name;
        }
    }
}
