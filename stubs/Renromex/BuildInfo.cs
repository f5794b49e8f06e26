// Stand-in for the maker's framework build info and server clock (Renromex.Framework.Utils: BuildInfoSettings,
// NKTimer): the build's version numbers, from a BuildInfoSettings asset in Resources if the game ships one, and
// the server time, which here is the machine's clock.
using System;
using UnityEngine;

namespace Renromex.Framework.Utils
{
    /// <summary>The running build's version. Without a shipped asset it is 1.7.0, the newest version the code names
    /// (PlayerProfile treats saves from before 1.7.0 as old), build number 1.</summary>
    public class BuildInfoSettings : ScriptableObject
    {
        static BuildInfoSettings instance;

        public int majorVersion = 1;
        public int minorVersion = 7;
        public int patchVersion = 0;
        public int buildNumber = 1;

        public string BuildVersion { get { return majorVersion + "." + minorVersion + "." + patchVersion; } }

        public static BuildInfoSettings Instance
        {
            get
            {
                if (instance == null) instance = Resources.Load<BuildInfoSettings>("BuildInfoSettings");
                if (instance == null) instance = CreateInstance<BuildInfoSettings>();
                return instance;
            }
        }
    }

    /// <summary>The server clock; with no time server, the estimate is the machine's UTC clock.</summary>
    public class NKTimer : NKDontDestroySingleton<NKTimer>
    {
        public DateTime EstimatedServerUTC { get { return DateTime.UtcNow; } }

        public void Init(Action<bool> callback)
        {
            callback(true);
        }
    }
}
