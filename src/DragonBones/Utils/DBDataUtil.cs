/*
 * Converts DragonBones armature data from global, world-space transforms into parent-relative
 * values, then turns each animation frame into an offset from its bone's setup pose and from its
 * timeline's first frame. TransformArmatureData sets each bone's Transform. TransformAnimationData
 * reads those bone Transforms, so it must run afterwards. While doing so it calls
 * GetTimelineTransform to sample a parent bone's timeline at each frame's time. AddHideTimeline
 * gives every bone without a timeline a shared hide timeline. The two static scratch transforms
 * are shared by every call, so calls must not overlap.
 */
using DragonBones.Objects;
using Com.Norbenia.Geom;
using System.Collections.Generic;

namespace DragonBones.Utils {

    public class DBDataUtil {
        /// <summary>
        /// Writes each bone's Global transform, expressed in its parent's Global space, into the
        /// bone's Transform. Root bones and bones whose parent name is not found keep their
        /// Transform unchanged. Iteration order does not matter, because only Global values are
        /// read and only Transform values are written.
        /// </summary>
        public static void TransformArmatureData(ArmatureData armatureData) {
            List<BoneData> boneDataList = armatureData.BoneDataList;
            int i = boneDataList.Count;
            while (i-->0) {
                BoneData boneData = boneDataList[i];
                if (boneData.Parent != null) {
                    BoneData parent = armatureData.GetBoneData(boneData.Parent);
                    if (parent != null) {
                        boneData.Transform.Copy(boneData.Global);
                        TransformUtil.TransformPointWithParent(boneData.Transform, parent.Global);
                    }
                }
            }
        }

        /// <summary>
        /// Runs TransformAnimationData on every animation of the armature, from the last animation
        /// to the first.
        /// </summary>
        public static void transformArmatureDataAnimations(ArmatureData armatureData) {
            List<AnimationData> animationDataList = armatureData.AnimationDataList;
            int i = animationDataList.Count;
            while (i-->0) {
                TransformAnimationData(animationDataList[i], armatureData);
            }
        }

        public static void TransformAnimationData(AnimationData animationData, ArmatureData armatureData) {
            // Slot z-orders are taken from the skin returned for a null name.
            SkinData skinData = armatureData.GetSkinData(null);
            List<BoneData> boneDataList = armatureData.BoneDataList;
            List<SlotData> slotDataList = skinData.SlotDataList;
            int i = boneDataList.Count;
            while (i-->0) {
                BoneData boneData = boneDataList[i];
                // Bones that have no timeline in this animation are left alone.
                TransformTimeline sourceTimeline = animationData.GetTimeline(boneData.Name);
                if (sourceTimeline == null) {
                    continue;
                }

                SlotData slotData = null;
                TransformTimeline parentTimeline;
                List<Frame> frameList;
                DBTransform originTransform;
                DBPoint originPivot;
                TransformFrame prevFrame;

                // The first slot attached to this bone supplies the z-order baseline that is
                // subtracted below. If there is none, ZOrder is left as it is.
                foreach (SlotData eachValue in slotDataList) {
                    if (eachValue.Parent == boneData.Name) {
                        slotData = eachValue;
                        break;
                    }
                }

                // When the parent bone has a timeline, each frame's global pose is re-expressed
                // relative to the parent's pose sampled at the same time. Otherwise the frame's
                // Global is used directly.
                parentTimeline = boneData.Parent != null ? animationData.GetTimeline(boneData.Parent) : null;
                frameList = sourceTimeline.FrameList;
                originTransform = null;
                originPivot = null;
                prevFrame = null;

                uint l = (uint)frameList.Count;
                for (int j = 0; j < l; ++j) {
                    TransformFrame transformFrame = frameList[j] as TransformFrame;
                    if (parentTimeline != null) {
                        _helpTransform1.Copy(transformFrame.Global);
                        GetTimelineTransform(parentTimeline, transformFrame.Position, _helpTransform2);
                        TransformUtil.TransformPointWithParent(_helpTransform1, _helpTransform2);
                        transformFrame.Transform.Copy(_helpTransform1);
                    }
                    else {
                        transformFrame.Transform.Copy(transformFrame.Global);
                    }

                    // Makes the frame a delta from the bone's setup pose: a bone Transform.X of 10
                    // and a frame X of 15 leave 5.
                    transformFrame.Transform.X -= boneData.Transform.X;
                    transformFrame.Transform.Y -= boneData.Transform.Y;
                    transformFrame.Transform.SkewX -= boneData.Transform.SkewX;
                    transformFrame.Transform.SkewY -= boneData.Transform.SkewY;
                    transformFrame.Transform.ScaleX -= boneData.Transform.ScaleX;
                    transformFrame.Transform.ScaleY -= boneData.Transform.ScaleY;

                    // The Transformed flag keeps z-order and pivot from being offset a second time
                    // when the timeline is processed again.
                    if (!sourceTimeline.Transformed && slotData != null) {
                        transformFrame.ZOrder -= slotData.ZOrder;
                    }

                    // The first frame becomes the timeline's origin, stored in OriginTransform and
                    // OriginPivot. It is then subtracted from every frame, the first one included,
                    // so the first frame ends at zero. For example, a first X of 5 and a later X
                    // of 8 become 0 and 3.
                    if (originTransform == null) {
                        originTransform = sourceTimeline.OriginTransform;
                        originTransform.Copy(transformFrame.Transform);
                        originTransform.SkewX = TransformUtil.FormatRadian(originTransform.SkewX);
                        originTransform.SkewY = TransformUtil.FormatRadian(originTransform.SkewY);
                        originPivot = sourceTimeline.OriginPivot;
                        originPivot.X = transformFrame.Pivot.X;
                        originPivot.Y = transformFrame.Pivot.Y;
                    }

                    transformFrame.Transform.X -= originTransform.X;
                    transformFrame.Transform.Y -= originTransform.Y;
                    transformFrame.Transform.SkewX = TransformUtil.FormatRadian(transformFrame.Transform.SkewX - originTransform.SkewX);
                    transformFrame.Transform.SkewY = TransformUtil.FormatRadian(transformFrame.Transform.SkewY - originTransform.SkewY);
                    transformFrame.Transform.ScaleX -= originTransform.ScaleX;
                    transformFrame.Transform.ScaleY -= originTransform.ScaleY;
                    if (!sourceTimeline.Transformed) {
                        transformFrame.Pivot.X -= originPivot.X;
                        transformFrame.Pivot.Y -= originPivot.Y;
                    }

                    // Unwraps rotation against the previous frame. With a positive TweenRotate, a
                    // backwards step gains 2π, plus 2π for each turn beyond the first. For
                    // example, TweenRotate 2, previous skew 0.5 and current 0.2 give dRadian -0.3,
                    // so the current skew becomes 0.2 + 4π.
                    if (prevFrame != null) {
                        float dRadian = transformFrame.Transform.SkewX - prevFrame.Transform.SkewX;
                        if (prevFrame.TweenRotate != 0) {
                            if (prevFrame.TweenRotate > 0) {
                                if (dRadian < 0.0f) {
                                    transformFrame.Transform.SkewX += (float)(System.Math.PI * 2.0);
                                    transformFrame.Transform.SkewY += (float)(System.Math.PI * 2.0);
                                }

                                if (prevFrame.TweenRotate > 1) {
                                    transformFrame.Transform.SkewX += (float)(System.Math.PI * 2.0) * (prevFrame.TweenRotate - 1);
                                    transformFrame.Transform.SkewY += (float)(System.Math.PI * 2.0) * (prevFrame.TweenRotate - 1);
                                }
                            }
                            else {
                                // Mirror case: with TweenRotate -2 and a forward step, 2π is taken
                                // off here. Then 2π × (-2 + 1) is added, for -4π in total.
                                if (dRadian > 0.0f) {
                                    transformFrame.Transform.SkewX -= (float)(System.Math.PI * 2.0);
                                    transformFrame.Transform.SkewY -= (float)(System.Math.PI * 2.0);
                                }

                                if (prevFrame.TweenRotate < 1) {
                                    transformFrame.Transform.SkewX += (float)(System.Math.PI * 2.0) * (prevFrame.TweenRotate + 1);
                                    transformFrame.Transform.SkewY += (float)(System.Math.PI * 2.0) * (prevFrame.TweenRotate + 1);
                                }
                            }
                        }
                        else {
                            // Without tween rotation, the FormatRadian-wrapped difference is added
                            // to the previous skew, so consecutive frames stay continuous.
                            transformFrame.Transform.SkewX = prevFrame.Transform.SkewX + TransformUtil.FormatRadian(transformFrame.Transform.SkewX - prevFrame.Transform.SkewX);
                            transformFrame.Transform.SkewY = prevFrame.Transform.SkewY + TransformUtil.FormatRadian(transformFrame.Transform.SkewY - prevFrame.Transform.SkewY);
                        }
                    }

                    prevFrame = transformFrame;
                }

                // Set only after all frames are converted.
                sourceTimeline.Transformed = true;
            }
        }

        /// <summary>
        /// Finds the frame whose span [Position, Position + Duration) holds position and writes the
        /// global pose at that time into retult, searching from the last frame. If no frame
        /// matches, retult keeps its old contents.
        /// </summary>
        public static void GetTimelineTransform(TransformTimeline timeline, float position, DBTransform retult) {
            List<Frame> frameList = timeline.FrameList;
            int i = frameList.Count;
            while (i-->0) {
                TransformFrame frame = frameList[i] as TransformFrame;
                if (frame.Position <= position && frame.Position + frame.Duration > position) {
                    float tweenEase = frame.TweenEasing;
                    // The last frame, NaN easing, or an exact hit on a frame start copies the
                    // frame's global pose without blending.
                    if (i == frameList.Count - 1 ||
                        float.IsNaN(tweenEase) ||
                        position == frame.Position) {
                        retult.Copy(frame.Global);
                    }
                    else {
                        // Linear progress through the frame: a frame at 10 lasting 20, sampled at
                        // 15, gives 0.25. A non-zero easing then reshapes that value before
                        // blending toward the next frame.
                        float progress = (position - frame.Position) / frame.Duration;
                        if (tweenEase != 0.0f && !float.IsNaN(tweenEase)) {
                            progress = Animation.TimelineState.GetEaseValue(progress, tweenEase);
                        }

                        TransformFrame nextFrame = frameList[i + 1] as TransformFrame;
                        retult.X = frame.Global.X + (nextFrame.Global.X - frame.Global.X) * progress;
                        retult.Y = frame.Global.Y + (nextFrame.Global.Y - frame.Global.Y) * progress;
                        retult.SkewX = TransformUtil.FormatRadian(frame.Global.SkewX + (nextFrame.Global.SkewX - frame.Global.SkewX) * progress);
                        retult.SkewY = TransformUtil.FormatRadian(frame.Global.SkewY + (nextFrame.Global.SkewY - frame.Global.SkewY) * progress);
                        retult.ScaleX = frame.Global.ScaleX + (nextFrame.Global.ScaleX - frame.Global.ScaleX) * progress;
                        retult.ScaleY = frame.Global.ScaleY + (nextFrame.Global.ScaleY - frame.Global.ScaleY) * progress;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Gives every bone that has no timeline in this animation the shared HIDE_TIMELINE under
        /// its name.
        /// </summary>
        public static void AddHideTimeline(AnimationData animationData, ArmatureData armatureData) {
            List<BoneData> boneDataList = armatureData.BoneDataList;
            int i = boneDataList.Count;
            while (i-->0) {
                BoneData boneData = boneDataList[i];
                string boneName = boneData.Name;
                if (animationData.GetTimeline(boneName) == null) {
                    animationData.AddTimeline(TransformTimeline.HIDE_TIMELINE, boneName);
                }
            }
        }

        /// <summary>
        /// Scratch transforms reused by TransformAnimationData and shared across all calls.
        /// </summary>
        private static DBTransform _helpTransform1 = new DBTransform();
        private static DBTransform _helpTransform2 = new DBTransform();
    }
}
