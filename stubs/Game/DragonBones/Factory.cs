// Stands in for the DragonBones runtime's Unity side (DragonBones.Factorys.UnityFactory, DragonBones.Display):
// the factory keeps skeleton and atlas data by name and builds armatures from them; an armature's display is
// its GameObject (given, or made) with a MeshRenderer, each slot gets a display bridge holding a texture display
// from the atlas. Nothing is drawn: the displays only say which texture they would show.
using System.Collections.Generic;
using DragonBones.Objects;
using DragonBones.Textures;
using UnityEngine;

namespace DragonBones.Display
{
    public class UnityArmatureDisplay
    {
        public GameObject Display;

        public UnityArmatureDisplay(GameObject display)
        {
            Display = display;
            if (display.GetComponent<MeshRenderer>() == null) display.AddComponent<MeshRenderer>();
        }
    }

    /// <summary>A texture of an atlas, as a slot would show it.</summary>
    public class UnityBoneDisplay
    {
        public string TextureName;
        public TextureAtlas TextureAtlas;

        public UnityBoneDisplay(string textureName, TextureAtlas textureAtlas) { TextureName = textureName; TextureAtlas = textureAtlas; }
    }

    public class UnityDisplayBridge : IDisplayBridge
    {
        public bool Visible { get; set; }
        public object Display { get; set; }
        public object Container;

        public UnityDisplayBridge() { Visible = true; }

        public void Dispose() { Display = null; Container = null; }
        public void UpdateTransform(Com.Norbenia.Geom.DBMatrix matrix, DBTransform transform) { }
        public void UpdateColor(float aOffset, float rOffset, float gOffset, float bOffset, float aMultiplier, float rMultiplier, float gMultiplier, float bMultiplier) { }
        public void UpdateBlendMode(string blendMode) { }
        public void AddDisplay(object container, float index = -1f) { Container = container; }
        public void RemoveDisplay() { Container = null; }
    }
}

namespace DragonBones.Factorys
{
    using DragonBones.Display;

    public class UnityFactory
    {
        readonly Dictionary<string, SkeletonData> skeletons = new Dictionary<string, SkeletonData>();
        readonly Dictionary<string, TextureAtlas> atlases = new Dictionary<string, TextureAtlas>();

        public void AddSkeletonData(SkeletonData data, string name = null) { skeletons[name ?? data.Name] = data; }
        public bool HasSkeletonData(string name) { return skeletons.ContainsKey(name); }
        public SkeletonData GetSkeletonData(string name) { SkeletonData d; return skeletons.TryGetValue(name, out d) ? d : null; }

        public void AddTextureAtlas(TextureAtlas textureAtlas, string name = null) { atlases[name ?? textureAtlas.Name] = textureAtlas; }
        public bool HasTextureAtlas(string name) { return atlases.ContainsKey(name); }
        public TextureAtlas GetTextureAtlas(string name) { TextureAtlas t; return atlases.TryGetValue(name, out t) ? t : null; }

        /// <summary>Forgets all data (the runtime would also free it when disposeData).</summary>
        public void Dispose(bool disposeData = true)
        {
            skeletons.Clear();
            atlases.Clear();
        }

        /// <summary>A display for the named texture of the atlas (any atlas without a name), or null if there is none.</summary>
        public object GetTextureDisplay(string textureName, string textureAtlasName = null, float pivotX = float.NaN, float pivotY = float.NaN)
        {
            foreach (var pair in atlases)
                if ((textureAtlasName == null || pair.Key == textureAtlasName) && pair.Value.AtlasData.SubTextures.ContainsKey(textureName))
                    return new UnityBoneDisplay(textureName, pair.Value);
            return null;
        }

        /// <summary>Builds the named armature of the skeleton (of any skeleton without a name), or null if none
        /// has it. Its textures come from the named atlas, else the one named as the skeleton.</summary>
        public Armature BuildArmature(string armatureName, string animationName = null, string skeletonName = null,
                                      string textureAtlasName = null, string skinName = null, GameObject gameObject = null)
        {
            ArmatureData data = null;
            foreach (var pair in skeletons)
            {
                if (skeletonName != null && pair.Key != skeletonName) continue;
                data = pair.Value.GetArmatureData(armatureName);
                if (data != null) { skeletonName = pair.Key; break; }
            }
            if (data == null) return null;
            textureAtlasName = textureAtlasName ?? skeletonName;

            var display = new UnityArmatureDisplay(gameObject ?? new GameObject(armatureName));
            var armature = new Armature(data, display);
            foreach (BoneData boneData in data.BoneDataList)
            {
                var bone = new Bone { Name = boneData.Name };
                bone.Global.Copy(boneData.Global);
                armature.bones.Add(bone);
            }
            SkinData skin = data.GetSkinData(skinName) ?? data.GetSkinData(null);
            if (skin != null)
                foreach (SlotData slotData in skin.SlotDataList)
                {
                    var slot = new Slot();
                    if (slotData.DisplayNames.Count > 0 && slotData.DisplayNames[0] != null)
                        slot.DisplayBridge.Display = GetTextureDisplay(slotData.DisplayNames[0], textureAtlasName);
                    slot.DisplayBridge.AddDisplay(display.Display, slotData.ZOrder);
                    Bone bone = armature.GetBone(slotData.Parent);
                    if (bone != null && bone.Slot == null) bone.Slot = slot;
                }
            if (animationName != null) armature.Animation.GotoAndPlay(animationName);
            return armature;
        }
    }
}
