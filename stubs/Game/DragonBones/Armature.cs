// Stands in for the DragonBones runtime's armature side (DragonBones.Armature, Bone, Slot, DragonBones.Animation,
// DragonBones.Utils.TransformUtil): an armature built from the parsed data with its bones and slots findable by
// name, and an animation state that plays, loops and stops as time is advanced, firing the runtime's
// "animationFrameEvent", "loopComplete" and "complete" events. Bones keep their setup pose; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using Com.Norbenia.Events;
using DragonBones.Animation;
using DragonBones.Display;
using DragonBones.Objects;

namespace DragonBones
{
    public class Armature : DBEventDispatcher, IAnimatable
    {
        public object Display;
        public DBAnimation Animation;
        internal readonly List<Bone> bones = new List<Bone>();

        internal Armature(ArmatureData data, object display)
        {
            Display = display;
            Animation = new DBAnimation(this, data.AnimationDataList);
        }

        public Bone GetBone(string name) { return bones.FirstOrDefault(b => b.Name == name); }

        public List<Bone> GetBones(bool returnCopy = true) { return returnCopy ? new List<Bone>(bones) : bones; }

        public void AdvanceTime(float passedTime) { Animation.AdvanceTime(passedTime); }

        public void Dispose()
        {
            Animation.Stop();
            foreach (Bone b in bones) if (b.Slot != null) b.Slot.DisplayBridge.Dispose();
            bones.Clear();
        }
    }

    public class Bone
    {
        public string Name;
        /// <summary>The pose in armature space (the setup pose).</summary>
        public DBTransform Global = new DBTransform();
        public Slot Slot;
        bool visible = true;

        public object Display
        {
            get { return Slot != null ? Slot.DisplayBridge.Display : null; }
            set { if (Slot != null) Slot.DisplayBridge.Display = value; }
        }

        public bool Visible
        {
            get { return visible; }
            set { visible = value; if (Slot != null) Slot.DisplayBridge.Visible = value; }
        }
    }

    public class Slot
    {
        public IDisplayBridge DisplayBridge = new UnityDisplayBridge();
        /// <summary>An armature shown in this slot instead of its texture.</summary>
        public Armature ChildArmature;

        public void setArmature(Armature armature) { ChildArmature = armature; }
    }

    // Imported by game files that use nothing from them.
    namespace Armatures { }
    namespace Core { }
}

namespace DragonBones.Animation
{
    public class DBAnimation
    {
        readonly Armature armature;
        readonly List<AnimationData> animations;
        AnimationData current;
        float time, timeScale = 1f;
        int loop, playTimes;
        bool isPlaying;

        internal DBAnimation(Armature armature, List<AnimationData> animations)
        {
            this.armature = armature;
            this.animations = animations;
        }

        public List<string> AnimationList { get { return animations.Select(a => a.Name).ToList(); } }

        /// <summary>Plays the named animation from its start. duration (seconds) rescales it when positive; loop
        /// is the number of plays (0 for ever), NaN for the data's. Fading and layers are drawing matters.</summary>
        public void GotoAndPlay(string animationName, float fadeInTime = -1f, float duration = -1f, float loop = float.NaN,
                                int layer = 0, string group = null, string fadeOutMode = "sameLayerAndGroup",
                                bool displayControl = true, bool pauseFadeOut = true, bool pauseFadeIn = true)
        {
            AnimationData data = animations.FirstOrDefault(a => a.Name == animationName);
            if (data == null) return;
            current = data;
            time = 0f;
            playTimes = 0;
            timeScale = duration > 0f && data.Duration > 0f ? data.Duration / duration : 1f;
            this.loop = float.IsNaN(loop) ? data.Loop : (int)loop;
            isPlaying = true;
        }

        public void Play()
        {
            if (current == null) { if (animations.Count > 0) GotoAndPlay(animations[0].Name); }
            else isPlaying = true;
        }

        public void Stop() { isPlaying = false; }

        internal void AdvanceTime(float passedTime)
        {
            if (!isPlaying || current == null) return;
            float from = time;
            time += passedTime * timeScale;
            float duration = current.Duration;
            while (isPlaying)
            {
                float end = Math.Min(time, duration);
                foreach (Frame f in current.FrameList)
                    if (f.Event != null && f.Position >= from && f.Position < end)
                        armature.DispatchEvent(new DBEvent("animationFrameEvent"));
                if (time < duration || duration <= 0f) break;
                playTimes++;
                if (loop > 0 && playTimes >= loop)
                {
                    time = duration;
                    isPlaying = false;
                    armature.DispatchEvent(new DBEvent("complete"));
                }
                else
                {
                    time -= duration;
                    from = 0f;
                    armature.DispatchEvent(new DBEvent("loopComplete"));
                }
            }
        }
    }

    /// <summary>Advances every armature added to it; the game ticks Clock once a frame.</summary>
    public class WorldClock : IAnimatable
    {
        public static readonly WorldClock Clock = new WorldClock();
        readonly List<IAnimatable> animatables = new List<IAnimatable>();

        public void Add(IAnimatable animatable) { if (!animatables.Contains(animatable)) animatables.Add(animatable); }
        public void Remove(IAnimatable animatable) { animatables.Remove(animatable); }
        public void Clear() { animatables.Clear(); }

        public void AdvanceTime(float passedTime)
        {
            foreach (IAnimatable a in animatables.ToArray()) a.AdvanceTime(passedTime);
        }
    }

    public static class TimelineState
    {
        /// <summary>Eases progress (0..1): easing in (0, 1] eases out, in [-1, 0) eases in, above 1 eases in and out.</summary>
        public static float GetEaseValue(float value, float easing)
        {
            double valueEase = 0;
            if (easing > 1f) { valueEase = 0.5 * (1 - Math.Cos(value * Math.PI)) - value; easing -= 1f; }
            else if (easing > 0f) valueEase = Math.Sin(value * Math.PI / 2) - value;
            else if (easing < 0f) { valueEase = 1 - Math.Cos(value * Math.PI / 2) - value; easing = -easing; }
            return (float)(valueEase * easing + value);
        }
    }
}

namespace DragonBones.Utils
{
    public static class TransformUtil
    {
        const double DOUBLE_PI = Math.PI * 2;

        /// <summary>Wraps an angle into [-π, π].</summary>
        public static float FormatRadian(float radian)
        {
            double r = radian % DOUBLE_PI;
            if (r > Math.PI) r -= DOUBLE_PI;
            if (r < -Math.PI) r += DOUBLE_PI;
            return (float)r;
        }

        /// <summary>Re-expresses a global transform in the space of its parent's global transform.</summary>
        public static void TransformPointWithParent(DBTransform transform, DBTransform parent)
        {
            var m = new Com.Norbenia.Geom.DBMatrix(
                parent.ScaleX * (float)Math.Cos(parent.SkewY), parent.ScaleX * (float)Math.Sin(parent.SkewY),
                -parent.ScaleY * (float)Math.Sin(parent.SkewX), parent.ScaleY * (float)Math.Cos(parent.SkewX),
                parent.X, parent.Y);
            m.Invert();
            float x = transform.X, y = transform.Y;
            transform.X = m.A * x + m.C * y + m.Tx;
            transform.Y = m.D * y + m.B * x + m.Ty;
            transform.SkewX = FormatRadian(transform.SkewX - parent.SkewX);
            transform.SkewY = FormatRadian(transform.SkewY - parent.SkewY);
        }
    }
}
