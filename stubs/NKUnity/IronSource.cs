// Stand-in for the maker's ironSource ad-network wrapper (NKUnity.IronSourceAPIBehaviour): there is no ad network
// to reach; Init makes the one instance on the persistent object and InitAPI records the user it was given.
using Renromex.Framework.Utils;
using UnityEngine;

namespace NKUnity
{
    public class IronSourceAPIBehaviour : MonoBehaviour
    {
        public static IronSourceAPIBehaviour instance;

        public string userID;

        public static void Init()
        {
            if (instance == null) instance = GameObjectUtil.getDontDestroyOnLoadGameObject().AddComponent<IronSourceAPIBehaviour>();
        }

        public void InitAPI(string userID)
        {
            this.userID = userID;
            Debug.Log("ironSource: started for user " + userID);
        }
    }
}
