// Stand-in for the maker's platform services (RenroMex.Framework.PlatformDependentServices: GooglePlay,
// GameCenter, AchievementSubmitter). There is no phone platform here: a service starts at once, but signing in
// is refused (no player signs in); achievements a quest unlocks are written to the log and kept for this run, and
// the achievement screen lists them.
// The auth providers import the namespace; GPSButton and Quest2RecordPanel, with only `using RenroMex.Framework;`,
// write PlatformDependentServices.X, which the global alias below resolves to the same namespace.
global using PlatformDependentServices = RenroMex.Framework.PlatformDependentServices;

using System.Collections.Generic;
using RSG;
using UnityEngine;

namespace RenroMex.Framework.PlatformDependentServices
{
    public static class GooglePlay
    {
        internal static readonly List<string> unlocked = new List<string>();

        public static IPromise InitIfNeeded(bool signIn)
        {
            return signIn ? Promise.Rejected(new System.Exception("Not signed in to Google Play")) : Promise.Resolved();
        }

        public static IPromise ShowAchievementUI()
        {
            Debug.Log("Google Play achievements: " + string.Join(", ", unlocked));
            return Promise.Resolved();
        }
    }

    public static class GameCenter
    {
        public static IPromise InitIfNeeded(bool signIn)
        {
            return signIn ? Promise.Rejected(new System.Exception("Not signed in to Game Center")) : Promise.Resolved();
        }
    }

    public static class AchievementSubmitter
    {
        public static void Submit(QuestDef quest)
        {
            if (!string.IsNullOrEmpty(quest.googlePlayID) && !GooglePlay.unlocked.Contains(quest.googlePlayID)) GooglePlay.unlocked.Add(quest.googlePlayID);
            Debug.Log("Achievement unlocked: " + quest.googlePlayID + " / " + quest.gameCenterID);
        }
    }
}
