// Stands in for the DragonBones runtime's data side (DragonBones.Objects, DragonBones.Textures, the parsers):
// skeleton data read from the exported skeleton.json (armatures, bones, skins and slots, animations with
// their bone timelines and event frames) and atlas data from texture.json. As in the runtime, the exported
// poses are global and DBDataUtil (src/) turns them into parent-relative ones. Times are in seconds.
using System;
using System.Collections.Generic;
using System.Linq;
using Com.Norbenia.Geom;
using DragonBones.Textures;
using DragonBones.Utils;

namespace DragonBones.Objects
{
    public class DBTransform
    {
        public float X, Y, SkewX, SkewY, ScaleX = 1f, ScaleY = 1f;

        public float Rotation { get { return SkewX; } }

        public void Copy(DBTransform t)
        {
            X = t.X; Y = t.Y; SkewX = t.SkewX; SkewY = t.SkewY; ScaleX = t.ScaleX; ScaleY = t.ScaleY;
        }
    }

    public class Frame
    {
        public float Position, Duration;
        public string Event;
    }

    public class TransformFrame : Frame
    {
        public DBTransform Global = new DBTransform();
        public DBTransform Transform = new DBTransform();
        public DBPoint Pivot = new DBPoint();
        public float TweenEasing = float.NaN;
        public int TweenRotate;
        public float ZOrder;
    }

    public class TransformTimeline
    {
        public static readonly TransformTimeline HIDE_TIMELINE = new TransformTimeline();

        public List<Frame> FrameList = new List<Frame>();
        public DBTransform OriginTransform = new DBTransform();
        public DBPoint OriginPivot = new DBPoint();
        public bool Transformed;
    }

    public class AnimationData
    {
        public string Name;
        public float Duration;
        /// <summary>How many times it plays; 0 loops for ever.</summary>
        public int Loop;
        /// <summary>The animation's own frames, which carry its events.</summary>
        public List<Frame> FrameList = new List<Frame>();
        readonly Dictionary<string, TransformTimeline> timelines = new Dictionary<string, TransformTimeline>();

        public TransformTimeline GetTimeline(string name)
        {
            TransformTimeline t;
            return timelines.TryGetValue(name, out t) ? t : null;
        }

        public void AddTimeline(TransformTimeline timeline, string name) { timelines[name] = timeline; }
    }

    public class BoneData
    {
        public string Name, Parent;
        public DBTransform Global = new DBTransform();
        public DBTransform Transform = new DBTransform();
    }

    public class SlotData
    {
        public string Name, Parent;
        public float ZOrder;
        public List<string> DisplayNames = new List<string>();
    }

    public class SkinData
    {
        public string Name;
        public List<SlotData> SlotDataList = new List<SlotData>();
    }

    public class ArmatureData
    {
        public string Name;
        public List<BoneData> BoneDataList = new List<BoneData>();
        public List<SkinData> SkinDataList = new List<SkinData>();
        public List<AnimationData> AnimationDataList = new List<AnimationData>();

        public BoneData GetBoneData(string name) { return BoneDataList.FirstOrDefault(b => b.Name == name); }

        /// <summary>The named skin; without a name, the first.</summary>
        public SkinData GetSkinData(string name)
        {
            return name == null ? SkinDataList.FirstOrDefault() : SkinDataList.FirstOrDefault(s => s.Name == name);
        }
    }

    public class SkeletonData
    {
        public string Name;
        public List<ArmatureData> ArmatureDataList = new List<ArmatureData>();

        public ArmatureData GetArmatureData(string name) { return ArmatureDataList.FirstOrDefault(a => a.Name == name); }
    }

    public static class ObjectDataParser
    {
        const float ANGLE_TO_RADIAN = (float)(Math.PI / 180.0);

        public static SkeletonData ParseSkeletonData(Dictionary<string, object> rawData)
        {
            var data = new SkeletonData { Name = (string)Get(rawData, "name") };
            float frameRate = Number(rawData, "frameRate", 24f);
            foreach (Dictionary<string, object> armatureObject in List(rawData, "armature"))
            {
                var armature = new ArmatureData { Name = (string)Get(armatureObject, "name") };
                foreach (Dictionary<string, object> boneObject in List(armatureObject, "bone"))
                {
                    var bone = new BoneData { Name = (string)Get(boneObject, "name"), Parent = (string)Get(boneObject, "parent") };
                    ParseTransform(Get(boneObject, "transform"), bone.Global, null);
                    bone.Transform.Copy(bone.Global);
                    armature.BoneDataList.Add(bone);
                }
                foreach (Dictionary<string, object> skinObject in List(armatureObject, "skin"))
                {
                    var skin = new SkinData { Name = (string)Get(skinObject, "name") };
                    foreach (Dictionary<string, object> slotObject in List(skinObject, "slot"))
                    {
                        var slot = new SlotData { Name = (string)Get(slotObject, "name"), Parent = (string)Get(slotObject, "parent"), ZOrder = Number(slotObject, "z", 0f) };
                        foreach (Dictionary<string, object> displayObject in List(slotObject, "display"))
                            slot.DisplayNames.Add((string)Get(displayObject, "name"));
                        skin.SlotDataList.Add(slot);
                    }
                    armature.SkinDataList.Add(skin);
                }
                DBDataUtil.TransformArmatureData(armature);
                foreach (Dictionary<string, object> animationObject in List(armatureObject, "animation"))
                {
                    AnimationData animation = ParseAnimationData(animationObject, frameRate);
                    DBDataUtil.AddHideTimeline(animation, armature);
                    DBDataUtil.TransformAnimationData(animation, armature);
                    armature.AnimationDataList.Add(animation);
                }
                data.ArmatureDataList.Add(armature);
            }
            return data;
        }

        static AnimationData ParseAnimationData(Dictionary<string, object> animationObject, float frameRate)
        {
            var animation = new AnimationData
            {
                Name = (string)Get(animationObject, "name"),
                Duration = Number(animationObject, "duration", 1f) / frameRate,
                Loop = (int)Number(animationObject, "loop", Number(animationObject, "playTimes", 0f)),
            };
            float position = 0f;
            foreach (Dictionary<string, object> frameObject in List(animationObject, "frame"))
            {
                var frame = new Frame { Position = position, Duration = Number(frameObject, "duration", 1f) / frameRate, Event = (string)Get(frameObject, "event") };
                animation.FrameList.Add(frame);
                position += frame.Duration;
            }
            foreach (Dictionary<string, object> timelineObject in List(animationObject, "timeline"))
            {
                var timeline = new TransformTimeline();
                position = 0f;
                foreach (Dictionary<string, object> frameObject in List(timelineObject, "frame"))
                {
                    var frame = new TransformFrame
                    {
                        Position = position,
                        Duration = Number(frameObject, "duration", 1f) / frameRate,
                        Event = (string)Get(frameObject, "event"),
                        TweenEasing = Number(frameObject, "tweenEasing", float.NaN),
                        TweenRotate = (int)Number(frameObject, "tweenRotate", 0f),
                        ZOrder = Number(frameObject, "z", 0f),
                    };
                    ParseTransform(Get(frameObject, "transform"), frame.Global, frame.Pivot);
                    timeline.FrameList.Add(frame);
                    position += frame.Duration;
                }
                animation.AddTimeline(timeline, (string)Get(timelineObject, "name"));
            }
            return animation;
        }

        static void ParseTransform(object raw, DBTransform transform, DBPoint pivot)
        {
            var o = raw as Dictionary<string, object>;
            if (o == null) return;
            transform.X = Number(o, "x", 0f);
            transform.Y = Number(o, "y", 0f);
            transform.SkewX = Number(o, "skX", 0f) * ANGLE_TO_RADIAN;
            transform.SkewY = Number(o, "skY", 0f) * ANGLE_TO_RADIAN;
            transform.ScaleX = Number(o, "scX", 1f);
            transform.ScaleY = Number(o, "scY", 1f);
            if (pivot != null) { pivot.X = Number(o, "pX", 0f); pivot.Y = Number(o, "pY", 0f); }
        }

        internal static object Get(Dictionary<string, object> o, string key)
        {
            object v;
            return o != null && o.TryGetValue(key, out v) ? v : null;
        }

        internal static float Number(Dictionary<string, object> o, string key, float fallback)
        {
            object v = Get(o, key);
            return v == null ? fallback : Convert.ToSingle(v, System.Globalization.CultureInfo.InvariantCulture);
        }

        internal static IEnumerable<object> List(Dictionary<string, object> o, string key)
        {
            return (Get(o, key) as List<object>) ?? Enumerable.Empty<object>();
        }
    }

    public static class AtlasDataParser
    {
        public static AtlasData ParseAtlasData(Dictionary<string, object> rawData)
        {
            var data = new AtlasData { Name = (string)ObjectDataParser.Get(rawData, "name") };
            foreach (Dictionary<string, object> sub in ObjectDataParser.List(rawData, "SubTexture"))
                data.SubTextures[(string)ObjectDataParser.Get(sub, "name")] = new UnityEngine.Rect(
                    ObjectDataParser.Number(sub, "x", 0f), ObjectDataParser.Number(sub, "y", 0f),
                    ObjectDataParser.Number(sub, "width", 0f), ObjectDataParser.Number(sub, "height", 0f));
            return data;
        }
    }
}

namespace DragonBones.Textures
{
    public class AtlasData
    {
        public string Name;
        public Dictionary<string, UnityEngine.Rect> SubTextures = new Dictionary<string, UnityEngine.Rect>();
    }

    public class TextureAtlas
    {
        public UnityEngine.Texture Texture;
        public AtlasData AtlasData;

        public TextureAtlas(UnityEngine.Texture texture, AtlasData atlasData) { Texture = texture; AtlasData = atlasData; }

        public string Name { get { return AtlasData.Name; } }
    }
}
