/*
 * Hides a platform display object behind an interface, so armature code can show, transform, tint,
 * blend, attach and detach it without knowing its concrete type, which Display holds untyped.
 */
using Com.Norbenia.Geom;
namespace DragonBones
{
    namespace Display
    {
        using Matrix = Com.Norbenia.Geom.DBMatrix;
        using DBTransform = Objects.DBTransform;

        public interface IDisplayBridge
        {
            bool Visible { get; set; }
            object Display { get; set; }
            void Dispose();
            void UpdateTransform(Matrix matrix, DBTransform transform);
            /// <summary>
            /// Offsets come first and multipliers last, each in alpha, red, green, blue order, so
            /// swapping argument positions silently changes the colour.
            /// </summary>
            void UpdateColor(float aOffset, float rOffset, float gOffset, float bOffset, float aMultiplier, float rMultiplier, float gMultiplier, float bMultiplier);
            void UpdateBlendMode(string blendMode);
            void AddDisplay(object container, float index = -1f);
            void RemoveDisplay();
        }
    }
}
