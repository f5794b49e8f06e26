// Stand-in for Stan's Assets' shared singleton (SA_Singleton<T>) and Android Native's billing manager
// (AndroidInAppPurchaseManager): one instance of a component per type, the one in the scene or one made on a new
// object kept across scene loads. Billing: no purchase is ever paid here, so there is nothing to consume; Consume is
// written to the log.
using UnityEngine;

public abstract class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
                if (instance == null)
                {
                    instance = new GameObject(typeof(T).Name).AddComponent<T>();
                    DontDestroyOnLoad(instance.gameObject);
                }
            }
            return instance;
        }
    }
}

public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager>
{
    public void Consume(string SKU)
    {
        Debug.Log("AndroidInAppPurchaseManager: Consume " + SKU);
    }
}
