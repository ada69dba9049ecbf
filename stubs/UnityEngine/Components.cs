// Stand-in for UnityEngine's built-in components, assets and attributes that the scripts use:
// cameras, canvas, animator, rigidbody, collisions, ScriptableObject assets read by Resources, and the inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        // The enabled camera tagged "MainCamera".
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera");
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
    }

    // No physics: a force only adds to the velocity.
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public void AddForce(Vector3 force) => velocity += force;
    }

    public class CharacterController : Component
    {
    }

    public class Collision
    {
        public Vector3 relativeVelocity;
        public GameObject gameObject;
    }

    public class ScriptableObject : Object
    {
    }

    public class Sprite : Object
    {
    }

    public static class Resources
    {
        // Reads every *.asset under Resources/path beside the program (Unity's YAML, "key: value" lines) into a new T, setting its public string fields.
        public static T[] LoadAll<T>(string path) where T : Object =>
            Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources", path), "*.asset", SearchOption.AllDirectories).OrderBy(f => f).Select(file =>
            {
                T asset = (T)Activator.CreateInstance(typeof(T), true);
                asset.name = Path.GetFileNameWithoutExtension(file);
                foreach (string[] pair in File.ReadLines(file).Select(l => l.Split(':', 2)).Where(p => p.Length == 2))
                {
                    FieldInfo field = typeof(T).GetField(pair[0].Trim());
                    if (field?.FieldType == typeof(string))
                    {
                        field.SetValue(asset, pair[1].Trim());
                    }
                }
                return asset;
            }).ToArray();
    }

    public class SerializeField : Attribute
    {
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public class MinAttribute : Attribute
    {
        public MinAttribute(float min) { }
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }
}
