/*
 * Loads DragonBones skeleton and texture-atlas data from Resources, parses their JSON and caches
 * both in one shared UnityFactory, so each name is read from disk once. BuildArmature fills that
 * cache through the two getters, asks the factory to assemble the armature from the cached names,
 * and passes the result to the callback before returning. Cleanup clears the world clock and
 * disposes the factory, so later calls load everything again.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using DragonBones.Factorys;
using DragonBones.Objects;
using DragonBones.Textures;
using DragonBones.Animation;
using DragonBones;
using Newtonsoft.Json;
using Com.Norbenia.Utils;

public class DragonBonesManager
{
    private static DragonBonesManager _instance;

    private float lastTime = -1f;
    // 缓存
    public UnityFactory factory = new UnityFactory();

    public DragonBonesManager()
    {
    }

    public static DragonBonesManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new DragonBonesManager();
            }
            return _instance;
        }
    }

	//=============================
	//DragonBones Getter
	//=============================
	
	/// <summary>
	/// 获取不存在则从本地读取，存在则返回gameObject骨骼文件基数
	/// </summary>
	/// <param name="skeletonName">Skeleton name.</param>
    public SkeletonData GetSkeletonData(string path, string skeletonName)
    {
        // The cache is keyed by skeletonName alone, so calls with different paths but the same
        // name get whichever skeleton was loaded first.
        if (factory.HasSkeletonData(skeletonName))
        {
            var skeleton = factory.GetSkeletonData(skeletonName);
            return skeleton;
        }
        // For path "Units" and name "Orc" this reads "Units/Orc/skeleton.json".
        var skeletonAsset = ResourcesHelper.Load<TextAsset>(path + "/" + skeletonName + "/skeleton.json");
        if (skeletonAsset == null)
        {
            // Nothing is cached when the asset is missing, so a later call tries the load again.
            return null;
        }
        TextReader tr = new StringReader(skeletonAsset.text);
        Dictionary<string, object> skeletonObject = Json.Deserialize(tr) as Dictionary<string, object>;

        SkeletonData data = ObjectDataParser.ParseSkeletonData(skeletonObject);
        factory.AddSkeletonData(data, skeletonName);
        return data;
	}

	
	/// <summary>
	/// 获取不存在则从本地读取，存在则返回gameObject图集文件基数
	/// </summary>
	/// <param name="armatureName">Armature name.</param>
    public TextureAtlas GetTextureAtlas(string path, string armatureName)
    {
        if (factory.HasTextureAtlas(armatureName))
        {
            var cachedAtlas = factory.GetTextureAtlas(armatureName);
            return cachedAtlas;
        }
        // The texture is read from path/name/name and its layout from texture.json in the same
        // folder.
        Texture2D textureAtlasData = ResourcesHelper.Load<Texture2D>(path + "/" + armatureName + "/" + armatureName);
        var textureAtlasAsset = ResourcesHelper.Load<TextAsset>(path + "/" + armatureName + "/texture.json");
        if (textureAtlasAsset == null)
        {
            return null;
        }
        TextReader tr = new StringReader(textureAtlasAsset.text);
        Dictionary<string, object> textureAtlasObject = Json.Deserialize(tr) as Dictionary<string, object>;
        AtlasData textureAtlasRawData = AtlasDataParser.ParseAtlasData(textureAtlasObject);
		
        TextureAtlas textureAtlas = new TextureAtlas(textureAtlasData, textureAtlasRawData);
        factory.AddTextureAtlas(textureAtlas);

        return textureAtlas;
	}

    public void BuildArmature(string path, string armatureName, string skeletonName, System.Action<Armature> callback, string textureAtlasName = null, string skinName = null, GameObject gameObjectDisplay = null)
	{
        // Without an explicit atlas name, the atlas is loaded and looked up under the armature's
        // own name.
        if (textureAtlasName == null)
            textureAtlasName = armatureName;

		// These calls only make sure both assets are in the factory cache; their return values are
		// not used because the factory builds from the names.
		GetSkeletonData(path, skeletonName);
		GetTextureAtlas(path, textureAtlasName);
		
		Armature armature = factory.BuildArmature(armatureName, null, skeletonName, textureAtlasName, null, gameObjectDisplay);
        if (armature == null)
        {
            Debug.LogError("BuildArmature failed " + armatureName);
            return;
        }
        // A zero-length advance updates the armature once before the callback receives it.
        armature.AdvanceTime(0f);
        callback(armature);
    }

	/// <summary>
	/// 清除一些数据
	/// </summary>
	public void Cleanup()
	{
		WorldClock.Clock.Clear();
		factory.Dispose(true);
	}
}
