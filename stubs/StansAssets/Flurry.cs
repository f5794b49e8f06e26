// Stand-in for Stan's Assets' Flurry Analytics plugin (FlurryUnity, iFlurryUnity, FA_Settings, FA_Gender): there is
// no Flurry agent here, so FlurryUnity writes its calls to the log. FA_Settings is the Resources asset "FA_Settings"
// (blank keys when it is not shipped). iFlurryUnity is the contract of the game's platform bridges (FA_Android,
// FA_IOS), none of which runs here.
using UnityEngine;

public enum FA_Gender { male }

public interface iFlurryUnity { }

public class FA_Settings : ScriptableObject
{
    public string IOS_ApplicationKey = "";
    public string Android_ApplicationKey = "";

    static FA_Settings instance;

    public static FA_Settings Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Resources.Load<FA_Settings>("FA_Settings");
                if (instance == null) instance = CreateInstance<FA_Settings>();
            }
            return instance;
        }
    }
}

public class FlurryUnity : SA_Singleton<FlurryUnity>
{
    public void Init()
    {
        Debug.Log("Flurry: Init");
    }
}
