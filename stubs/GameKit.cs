// Stand-in for GameKit.Dependencies.Utilities' transform extensions: set or get in local (true) or world (false) space.
using UnityEngine;

namespace GameKit.Dependencies.Utilities
{
    public static class TransformExtensions
    {
        public static void SetScale(this Transform t, Vector3 scale) => t.localScale = scale;

        public static void SetPosition(this Transform t, bool localSpace, Vector3 position)
        {
            if (localSpace) t.localPosition = position; else t.position = position;
        }

        public static void SetRotation(this Transform t, bool localSpace, Quaternion rotation)
        {
            if (localSpace) t.localRotation = rotation; else t.rotation = rotation;
        }

        public static Vector3 GetPosition(this Transform t, bool localSpace) => localSpace ? t.localPosition : t.position;
        public static Quaternion GetRotation(this Transform t, bool localSpace) => localSpace ? t.localRotation : t.rotation;
    }
}
