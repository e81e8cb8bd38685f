// Stand-in for the game (namespace RoR2): the game can't run here, so this holds only the catalogs, skin
// types and content that the plug-in reads, and the game's start that fills the catalogs.
namespace RoR2
{
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using UnityEngine.Rendering;

    public enum SurvivorIndex
    {
        Mage
    }

    public class SurvivorDef
    {
        public GameObject bodyPrefab;
    }

    public class ModelSkinController : MonoBehaviour
    {
        public SkinDef[] skins;
    }

    public class CharacterModel
    {
        public struct RendererInfo
        {
            public Material defaultMaterial;
            public ShadowCastingMode defaultShadowCastingMode;
            public bool ignoreOverlays;
            public Renderer renderer;
        }
    }

    public class SkinDef : ScriptableObject
    {
        public Sprite icon;
        public string nameToken;
        public GameObject rootObject;
        public SkinDef[] baseSkins;
        public string unlockableName;
        public GameObjectActivation[] gameObjectActivations;
        public CharacterModel.RendererInfo[] rendererInfos;
        public MeshReplacement[] meshReplacements;
        public ProjectileGhostReplacement[] projectileGhostReplacements;
        public MinionSkinReplacement[] minionSkinReplacements;

        public struct GameObjectActivation
        {
        }

        public struct MeshReplacement
        {
            public Renderer renderer;
            public Mesh mesh;
        }

        public struct ProjectileGhostReplacement
        {
        }

        public struct MinionSkinReplacement
        {
        }
    }

    public static class Language
    {
        // The game's own strings; R2API's LanguageAPI adds a mod's tokens here.
        internal static readonly Dictionary<string, string> strings = new Dictionary<string, string>
        {
            { "DEFAULT_SKIN", "Default" }
        };

        public static string GetString(string token)
        {
            return strings.TryGetValue(token, out var text) ? text : token;
        }
    }

    public static class BodyCatalog
    {
        private static GameObject[] bodyPrefabs;
        private static SkinDef[][] skins;

        // One row a body, filled from each body's ModelSkinController; a body without one has no skins.
        public static void Init()
        {
            bodyPrefabs = new[] { new GameObject("CommandoBody"), CreateMageBody() };
            skins = bodyPrefabs.Select(body => body.GetComponentInChildren<ModelSkinController>()?.skins ?? new SkinDef[0]).ToArray();
        }

        public static GameObject FindBodyPrefab(string bodyName)
        {
            return bodyPrefabs.FirstOrDefault(body => body.name == bodyName);
        }

        public static int FindBodyIndex(GameObject bodyPrefab)
        {
            return System.Array.IndexOf(bodyPrefabs, bodyPrefab);
        }

        // The row that the loadout screen lists the skins a player may pick from.
        public static SkinDef[] GetBodySkins(int bodyIndex)
        {
            return skins[bodyIndex];
        }

        // The model child carries the skin controller and eight renderers, the last of them the body's main mesh.
        private static GameObject CreateMageBody()
        {
            var body = new GameObject("MageBody");
            var model = new GameObject("MageModel");
            body.AddChild(model);
            var defaultMaterial = new Material { name = "MageMaterial" };
            var rendererInfos = new List<CharacterModel.RendererInfo>();
            for (var index = 0; index < 8; index++)
            {
                var part = new GameObject(index == 7 ? "MageMesh" : "MagePart" + index);
                model.AddChild(part);
                rendererInfos.Add(new CharacterModel.RendererInfo
                {
                    defaultMaterial = defaultMaterial,
                    defaultShadowCastingMode = ShadowCastingMode.On,
                    renderer = part.AddComponent<Renderer>()
                });
            }
            var defaultSkin = ScriptableObject.CreateInstance<SkinDef>();
            defaultSkin.name = "MageDefault";
            defaultSkin.nameToken = "DEFAULT_SKIN";
            defaultSkin.rootObject = model;
            defaultSkin.rendererInfos = rendererInfos.ToArray();
            defaultSkin.meshReplacements = new SkinDef.MeshReplacement[0];
            model.AddComponent<ModelSkinController>().skins = new[] { defaultSkin };
            return body;
        }
    }

    public static class SurvivorCatalog
    {
        private static SurvivorDef[] survivorDefs;

        public static SurvivorDef GetSurvivorDef(SurvivorIndex survivorIndex)
        {
            return survivorDefs[(int)survivorIndex];
        }

        // Runs the hooks that mods added to On.RoR2.SurvivorCatalog.Init around the catalog's own fill.
        public static void Init()
        {
            global::On.RoR2.SurvivorCatalog.Run(() => survivorDefs = new[] { new SurvivorDef { bodyPrefab = BodyCatalog.FindBodyPrefab("MageBody") } });
        }
    }

    public static class RoR2Application
    {
        // The game's start, after the plug-ins are loaded.
        public static void Start()
        {
            BodyCatalog.Init();
            SurvivorCatalog.Init();
        }
    }
}
