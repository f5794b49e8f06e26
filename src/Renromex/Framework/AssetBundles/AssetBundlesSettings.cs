/*
 * ScriptableObject holding asset-bundle options, including the editor simulation switch and CRC.
 * On first access, Instance loads the asset named AssetBundlesSettings from a Resources folder and
 * caches it. If no such asset is found, it creates a default in-memory instance with
 * CreateInstance, which is not saved as an asset file.
 */
using UnityEngine;

namespace Renromex.Framework.AssetBundles
{
    public class AssetBundlesSettings : ScriptableObject
    {
        // Pseudo Singleton:
        private static AssetBundlesSettings instance = null;

        // Constants
        const string AssetBundlesSettingsAssetName = "AssetBundlesSettings";
        const string AssetBundlesSettingsPath = "Renromex/Framework/AssetBundles/Resources";
        const string AssetBundlesSettingsAssetExtension = ".asset";

        public UnityEngine.Object tkPackFolder;
        public bool editorSimulation = false;
        public uint editorSimulationCRC = 123;

        public static AssetBundlesSettings Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = Resources.Load(AssetBundlesSettingsAssetName) as AssetBundlesSettings;

                    if (instance == null)
                    {
                        // If not found, autocreate the asset object.
                        instance = CreateInstance<AssetBundlesSettings>();
                    }
                }
                return instance;
            }
        }

    }

}
