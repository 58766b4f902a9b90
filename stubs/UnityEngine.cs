// Stand-in for UnityEngine: only the members that the plugin uses. No engine runs here: the
// host sets Time.unscaledDeltaTime and calls Update, and Resources finds the objects created so
// far.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum HideFlags
    {
        HideAndDontSave
    }

    public class Object
    {
        // Every object created stays loaded: nothing here unloads a scene.
        internal static readonly List<Object> loaded = new List<Object>();

        public Object()
        {
            loaded.Add(this);
        }

        public string name { get; set; }
        public HideFlags hideFlags { get; set; }

        public static void DontDestroyOnLoad(Object target)
        {
            // No scene is ever unloaded, so every object already survives.
        }
    }

    public class MonoBehaviour : Object
    {
    }

    public static class Time
    {
        // Set by the host before each Update.
        public static float unscaledDeltaTime { get; set; }
    }

    public static class Resources
    {
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            return Object.loaded.OfType<T>().ToArray();
        }
    }

    public class Font : Object
    {
        public Font(string name)
        {
            this.name = name;
        }
    }
}

namespace UnityEngine.TextCore
{
    public struct FaceInfo
    {
        public int pointSize { get; set; }
        public float scale { get; set; }
        public float lineHeight { get; set; }
        public float ascentLine { get; set; }
        public float capLine { get; set; }
        public float meanLine { get; set; }
        public float descentLine { get; set; }
    }
}

namespace UnityEngine.TextCore.LowLevel
{
    public enum GlyphRenderMode
    {
        SDFAA
    }
}
