// Stand-in for the Unity engine (namespace UnityEngine): the engine can't run here, so this holds only
// the objects, components and assets that the plug-in and the game's stand-in use, with no rendering.
namespace UnityEngine
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;

    public class Object
    {
        public string name { get; set; }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            return new T();
        }
    }

    public class GameObject : Object
    {
        private readonly List<Component> components = new List<Component>();
        private readonly List<GameObject> children = new List<GameObject>();

        public GameObject(string name)
        {
            this.name = name;
        }

        public void AddChild(GameObject child)
        {
            children.Add(child);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            var component = (Component)Activator.CreateInstance(componentType);
            component.gameObject = this;
            components.Add(component);

            // As the engine does, the component's Awake, private or not, runs as it is added.
            componentType.GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
            return component;
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>(true).FirstOrDefault();
        }

        // The stand-in has no inactive objects, so includeInactive changes nothing. The search takes this
        // object, then its children depth-first in the order they were added, so indexes stay fixed.
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return components.OfType<T>().Concat(children.SelectMany(child => child.GetComponentsInChildren<T>(includeInactive))).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
    }

    public class MonoBehaviour : Component
    {
    }

    public class Renderer : Component
    {
    }

    public class Material : Object
    {
    }

    public class Mesh : Object
    {
    }

    public class Texture2D : Object
    {
        private readonly Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            pixels = new Color[width * height];
        }

        public int width { get; }

        public void SetPixel(int x, int y, Color color)
        {
            pixels[y * width + x] = color;
        }

        public Color GetPixel(int x, int y)
        {
            return pixels[y * width + x];
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture)
        {
            return new Sprite { texture = texture };
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color black => new Color(0f, 0f, 0f);

        public static Color white => new Color(1f, 1f, 1f);
    }

    // The placeholder bundle holds no art, only the paths of its assets, one a line.
    public class AssetBundle
    {
        private readonly HashSet<string> assetPaths = new HashSet<string>();

        public static AssetBundle LoadFromStream(Stream stream)
        {
            var bundle = new AssetBundle();
            var reader = new StreamReader(stream);
            for (var line = reader.ReadLine(); line != null; line = reader.ReadLine())
            {
                bundle.assetPaths.Add(line.Trim());
            }
            return bundle;
        }

        // A path that the bundle holds gives an asset of the asked type, named by its path; any other gives
        // null, as Unity does.
        public Object LoadAsset(string name, Type type)
        {
            if (!assetPaths.Contains(name))
            {
                return null;
            }
            var asset = (Object)Activator.CreateInstance(type);
            asset.name = name;
            return asset;
        }
    }

    public static class Resources
    {
        // The game's own resources are not rebuilt: a path is answered only by what R2API's ResourcesAPI
        // hooks in here, as it hooks Resources.Load in the game, else null.
        internal static Func<string, Type, Object> loadHook = (path, type) => null;

        public static T Load<T>(string path) where T : Object
        {
            return loadHook(path, typeof(T)) as T;
        }
    }
}
