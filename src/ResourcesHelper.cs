/*
 * Loads an asset by name from the downloaded bundle through BundleDownloadManager, getting null
 * when the name is unknown.
 */
using UnityEngine;
using Renromex.Framework.AssetBundles;
using Renromex.Framework.Utils;

public class ResourcesHelper
{
    public ResourcesHelper()
    {
    }

    public static T Load<T>(string name) where T : Object
    {
        return NKDontDestroySingleton<BundleDownloadManager>.getSingleton().LoadAsset<T>(name);
    }
}
