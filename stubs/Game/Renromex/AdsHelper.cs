// Stand-in for the maker's ad manager (Renromex.Framework.Utils.AdsHelper): it picks the ad helper and hands
// rewarded and interstitial calls on to it. No ad network can be reached, so the helper it picks is the
// project's own EditorAdHelper (src/EditorAdHelper.cs), whose videos are always ready and play at once. A rewarded
// video is reported to the game's analytics (startVideoWatch with its placement, amount and the profile's video id;
// endVideoWatch once watched, when the profile's video id moves on), the only callers those reports have.
using System;
using System.Collections;
using UnityEngine;

namespace Renromex.Framework.Utils
{
    public class AdsHelper : NKDontDestroySingleton<AdsHelper>
    {
        IAdHelper helper;

        public void Init()
        {
            if (helper != null) return;
            helper = gameObject.AddComponent<EditorAdHelper>();
            helper.Init();
        }

        /// <summary>Kongregate's ad connector: there is no Kongregate page to show ads, so the helper stays.</summary>
        public void AddKongConnector()
        {
            Debug.Log("AdsHelper: no Kongregate ads here, keeping " + helper);
        }

        /// <summary>ironSource's ad connector: there is no ironSource to show ads, so the helper stays.</summary>
        public void AddIronSourceConnector()
        {
            Debug.Log("AdsHelper: no ironSource ads here, keeping " + helper);
        }

        /// <summary>Shows an interstitial if one is ready and waits until it is over.</summary>
        public IEnumerator ShowInterstitialIfReady()
        {
            Init();
            if (!helper.IsInterstitialReady()) yield break;
            bool done = false;
            helper.ShowInterstitial(shown => done = true);
            while (!done) yield return null;
        }

        /// <summary>Plays a rewarded video for the given placement; the callback gets true once it was watched to
        /// its reward, or false and the reason.</summary>
        public void ShowRewardedIfReady(Action<bool, string> callback, string placement, int amount = 0)
        {
            Init();
            if (!helper.IsRewardedReady())
            {
                callback(false, "No video is available right now.");
                return;
            }
            Debug.Log("AdsHelper: rewarded video for " + placement + (amount != 0 ? " (" + amount + ")" : ""));
            int videoID = Secure.PlayerProfile.Instance.VideoID;
            Singleton<AnalyticsManager>.singleton.StartVideoWatch(placement, amount, videoID);
            helper.ShowRewarded((finished, rewarded) =>
            {
                if (finished && rewarded)
                {
                    Singleton<AnalyticsManager>.singleton.EndVideoWatch(videoID);
                    Secure.PlayerProfile.Instance.UpdateVideoID();
                    callback(true, null);
                }
                else callback(false, "The video was not watched to the end.");
            });
        }

        /// <summary>The helper keeps nothing between runs.</summary>
        public string Serialise()
        {
            return string.Empty;
        }

        public void Deserialise(string values)
        {
        }
    }
}

// The maker's ad namespace that EditorAdHelper imports; its types (src/Renromex/Framework/Ads) wait for their
// ad plugins, and the using shouldn't wait with them.
namespace Renromex.Framework.Ads { }
