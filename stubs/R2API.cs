// Working replacement of R2API (namespace R2API), which can't be had here: resource providers, skins and
// language tokens, written from the plug-in's calls and comments, with only the members that it calls.
namespace R2API
{
    using System;
    using System.Collections.Generic;
    using RoR2;
    using UnityEngine;
    using Object = UnityEngine.Object;

    public class AssetBundleResourcesProvider
    {
        private readonly AssetBundle bundle;

        public AssetBundleResourcesProvider(string modPrefix, AssetBundle bundle)
        {
            ModPrefix = modPrefix;
            this.bundle = bundle;
        }

        public string ModPrefix { get; }

        public Object Load(string path, Type type)
        {
            return bundle.LoadAsset(path, type);
        }
    }

    public static class ResourcesAPI
    {
        private static readonly Dictionary<string, AssetBundleResourcesProvider> providers = new Dictionary<string, AssetBundleResourcesProvider>();

        static ResourcesAPI()
        {
            Resources.loadHook = Load;
        }

        public static void AddProvider(AssetBundleResourcesProvider provider)
        {
            providers[provider.ModPrefix] = provider;
        }

        // "@Prefix:Assets/..." loads "Assets/..." from the provider whose prefix is the part before the
        // colon; a path with no colon, or a prefix that no provider has, gives null.
        private static Object Load(string path, Type type)
        {
            var colon = path.IndexOf(':');
            if (colon < 0 || !providers.TryGetValue(path.Substring(0, colon), out var provider))
            {
                return null;
            }
            return provider.Load(path.Substring(colon + 1), type);
        }
    }

    public static class LoadoutAPI
    {
        private const int IconSize = 128;

        public class SkinDefInfo
        {
            public Sprite Icon;
            public string Name;
            public string NameToken;
            public GameObject RootObject;
            public SkinDef[] BaseSkins;
            public string UnlockableName;
            public SkinDef.GameObjectActivation[] GameObjectActivations;
            public CharacterModel.RendererInfo[] RendererInfos;
            public SkinDef.MeshReplacement[] MeshReplacements;
            public SkinDef.ProjectileGhostReplacement[] ProjectileGhostReplacements;
            public SkinDef.MinionSkinReplacement[] MinionSkinReplacements;
        }

        public static SkinDef CreateNewSkinDef(SkinDefInfo skin)
        {
            var skinDef = ScriptableObject.CreateInstance<SkinDef>();
            skinDef.icon = skin.Icon;
            skinDef.name = skin.Name;
            skinDef.nameToken = skin.NameToken;
            skinDef.rootObject = skin.RootObject;
            skinDef.baseSkins = skin.BaseSkins;
            skinDef.unlockableName = skin.UnlockableName;
            skinDef.gameObjectActivations = skin.GameObjectActivations;
            skinDef.rendererInfos = skin.RendererInfos;
            skinDef.meshReplacements = skin.MeshReplacements;
            skinDef.projectileGhostReplacements = skin.ProjectileGhostReplacements;
            skinDef.minionSkinReplacements = skin.MinionSkinReplacements;
            return skinDef;
        }

        // The icon is cut into four upright stripes, left to right, each painted with one colour in the order given.
        public static Sprite CreateSkinIcon(params Color[] colors)
        {
            var texture = new Texture2D(IconSize, IconSize);
            for (var x = 0; x < IconSize; x++)
            {
                for (var y = 0; y < IconSize; y++)
                {
                    texture.SetPixel(x, y, colors[x * colors.Length / IconSize]);
                }
            }
            return Sprite.Create(texture);
        }
    }

    public static class LanguageAPI
    {
        public static void Add(string token, string text)
        {
            Language.strings[token] = text;
        }
    }
}
