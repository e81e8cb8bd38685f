/*
 * Adds three extra outfits to the Mage survivor's body, all built from assets in an asset bundle
 * embedded in the assembly. Awake registers the bundle under a resource prefix, hooks survivor
 * catalog initialisation and registers the display names. Once the original initialisation has
 * run, the hook calls the three add methods in a fixed order. Each add method builds a skin
 * description from the body prefab's renderers and the bundled materials and mesh. It then appends
 * the result to the prefab's skin controller array and points the body catalog's skin table at the
 * grown array, so both see the same list.
 */
namespace HaydeeSkinArti
{
    using System;
    using System.Reflection;
    using BepInEx;
    using RoR2;
    using R2API;
    using R2API.Utils;
    using UnityEngine;

    /// <summary>
    /// The compatibility level tells R2API that players in a session need not all run this plugin,
    /// and the version strictness lets differing plugin versions play together.
    /// </summary>
    [NetworkCompatibility(CompatibilityLevel.NoNeedForSync, VersionStrictness.DifferentModVersionsAreOk)] //For multiplayer
    [R2APISubmoduleDependency(new string[]
    {
        "PrefabAPI", "LoadoutAPI", "SurvivorAPI", "ResourcesAPI", "LanguageAPI"
    })] //API Check
    [BepInPlugin(PluginGUID, PluginName, PluginVersion)] //Plugin Information
    [BepInDependency("com.bepis.r2api", BepInDependency.DependencyFlags.HardDependency)] //BepinEx Check
    public class HaydeeSkinArti : BaseUnityPlugin
    {
        // The GUID is the key BepInEx uses to identify this plugin, so changing it makes this a
        // different plugin to anything that refers to it by this string.
        private const string PluginGUID = "com.skinmaker.Artificer_Haydee_Skin";
        private const string PluginName = "Artificer Haydee Skin";
        private const string PluginVersion = "1.0.2";

        // Runs once when BepInEx creates the plugin component. The bundle provider must be
        // registered before any of the Resources.Load calls in the add methods, and those only run
        // later, inside the catalog hook.
        private void Awake()
        {
            // The name passed here must match the embedded file's manifest resource name exactly,
            // or no stream is found.
            using (var bundleStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("HaydeeSkinArti.haydeeartibundle"))
            {
                var bundle = AssetBundle.LoadFromStream(bundleStream);
                // Registers the bundle under the prefix "@HaydeeSkinArti". Asset paths loaded
                // later with that prefix followed by a colon are served from this bundle, so the
                // prefix here and in the add methods must stay identical.
                var provider = new AssetBundleResourcesProvider("@HaydeeSkinArti", bundle);
                ResourcesAPI.AddProvider(provider);
            }

            // The hook replaces SurvivorCatalog.Init. Calling orig first lets the catalog fill in
            // its survivor definitions, which the add methods then read through GetSurvivorDef.
            On.RoR2.SurvivorCatalog.Init += (orig) =>
            {
                orig();
                // With n skins already on the controller, this call puts the human variant at
                // index n, and the white call below puts its variant at n+2.
                AddHaydeeSkinArtiHuman();
                AddHaydeeSkinArtiBlack();
                AddHaydeeSkinArtiWhite();

            };

            // Each token here must match a NameToken set in one of the add methods for that skin
            // to get this display name.
            LanguageAPI.Add("HAYDEE_ARTI_HUMAN_SKIN", "Haydee (Human Legs)");
            LanguageAPI.Add("HAYDEE_ARTI_BLACK_SKIN", "Haydee (Black Legs)");
            LanguageAPI.Add("HAYDEE_ARTI_WHITE_SKIN", "Haydee (White Legs)");
        }
        // Adds the black variant. It reads the prefab's skin controller after the human call has
        // already grown the array. It indexes renderers 0 to 7 directly, so the prefab needs at
        // least eight renderers or the lookups throw IndexOutOfRangeException.
        private void AddHaydeeSkinArtiBlack()
        {
            var artificerDef = SurvivorCatalog.GetSurvivorDef(SurvivorIndex.Mage);
            var artificerPrefab = artificerDef.bodyPrefab;

            // Passing true includes renderers on inactive children, so the indexes count every
            // renderer in the prefab's hierarchy order. Any change to that hierarchy shifts which
            // renderer each index names.
            var rendererList = artificerPrefab.GetComponentsInChildren<Renderer>(true);
            var modelSkinController = artificerPrefab.GetComponentInChildren<ModelSkinController>();

            var rootObj = modelSkinController.gameObject;

            // Only the third icon colour differs between the three variants; the other three
            // colours are shared. BaseSkins takes the controller's first skin, so the new skin
            // starts from that one, and the lists below only set what differs from it.
            var skin = new LoadoutAPI.SkinDefInfo
            {
                Icon = LoadoutAPI.CreateSkinIcon(Color.black, new Color(0.000f, 0.404f, 0.553f), Color.black, Color.white),
                Name = "HaydeeArtiBlack",
                NameToken = "HAYDEE_ARTI_BLACK_SKIN",
                RootObject = rootObj,
                BaseSkins = new SkinDef[]
                {
                        modelSkinController.skins[0]
                },
                UnlockableName = "",
                GameObjectActivations = new SkinDef.GameObjectActivation[0],

                RendererInfos = new CharacterModel.RendererInfo[]
                {
                        new CharacterModel.RendererInfo{
                            // Renderer 7 gets the suit material and keeps overlays enabled, while
                            // renderers 0 to 6 all get EmptyMat with overlays ignored. The entries
                            // need not follow renderer index order, since each entry names its own
                            // renderer.
                            defaultMaterial = Resources.Load<Material>("@HaydeeSkinArti:Assets/Imported/Haydee/Suit_D.mat"),
                            defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                            ignoreOverlays = false,
                            renderer = rendererList[7]
                        },
                    new CharacterModel.RendererInfo{
                            defaultMaterial = Resources.Load<Material>("@HaydeeSkinArti:Assets/Imported/Haydee/EmptyMat.mat"),
                            defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                            ignoreOverlays = true,
                            renderer = rendererList[6]
                        },
                    new CharacterModel.RendererInfo{
                            defaultMaterial = Resources.Load<Material>("@HaydeeSkinArti:Assets/Imported/Haydee/EmptyMat.mat"),
                            defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                            ignoreOverlays = true,
                            renderer = rendererList[0]
                        },
                    new CharacterModel.RendererInfo{
                            defaultMaterial = Resources.Load<Material>("@HaydeeSkinArti:Assets/Imported/Haydee/EmptyMat.mat"),
                            defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                            ignoreOverlays = true,
                            renderer = rendererList[1]
                        },
                    new CharacterModel.RendererInfo{
                            defaultMaterial = Resources.Load<Material>("@HaydeeSkinArti:Assets/Imported/Haydee/EmptyMat.mat"),
                            defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                            ignoreOverlays = true,
                            renderer = rendererList[2]
                        },
                    new CharacterModel.RendererInfo{
                            defaultMaterial = Resources.Load<Material>("@HaydeeSkinArti:Assets/Imported/Haydee/EmptyMat.mat"),
                            defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                            ignoreOverlays = true,
                            renderer = rendererList[3]
                        },
                    new CharacterModel.RendererInfo{
                            defaultMaterial = Resources.Load<Material>("@HaydeeSkinArti:Assets/Imported/Haydee/EmptyMat.mat"),
                            defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                            ignoreOverlays = true,
                            renderer = rendererList[4]
                        },
                    new CharacterModel.RendererInfo{
                            defaultMaterial = Resources.Load<Material>("@HaydeeSkinArti:Assets/Imported/Haydee/EmptyMat.mat"),
                            defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                            ignoreOverlays = true,
                            renderer = rendererList[5]
                        }

                },
                MeshReplacements = new SkinDef.MeshReplacement[]
                    {
                            new SkinDef.MeshReplacement{
                                // The replacement mesh goes on renderer 7, the same renderer that
                                // carries the suit material. All three variants share this mesh
                                // and differ only in suit material, name and icon.
                                mesh = Resources.Load<Mesh>("@HaydeeSkinArti:Assets/Imported/Haydee/HaydeeArti.mesh"),
                                renderer = rendererList[7]
                            }

                    },

                ProjectileGhostReplacements = new SkinDef.ProjectileGhostReplacement[0],
                MinionSkinReplacements = new SkinDef.MinionSkinReplacement[0]
            };

            // Array.Resize allocates a new array and stores it back into the controller's field,
            // so the skin indexes already in the array keep their positions and the new outfit
            // always takes the last slot. With the base game's skins plus the outfit added by the
            // earlier call, the length goes from n+1 to n+2, and this outfit sits at index n+1.
            // Call order therefore fixes the outfit indexes, and reordering the three Add calls
            // changes which saved index picks which outfit.
            Array.Resize(ref modelSkinController.skins, modelSkinController.skins.Length + 1);
            // CreateNewSkinDef turns the description into a SkinDef, which is written into the
            // slot the resize just opened, at Length - 1.
            modelSkinController.skins[modelSkinController.skins.Length - 1] = LoadoutAPI.CreateNewSkinDef(skin);

            // Reads the body catalog's skins field, a table holding one skin array per body index,
            // through R2API's reflection helper.
            var bodySkins = Reflection.GetFieldValue<SkinDef[][]>(typeof(BodyCatalog), "skins");

            // The resize left the catalog's entry pointing at the old, shorter array, so the entry
            // is replaced with the controller's new array. Without this, the catalog would not
            // list the new skin.
            bodySkins[BodyCatalog.FindBodyIndex(artificerPrefab)] = modelSkinController.skins;
            // Writes the table back to the field, finishing the update before the next add method
            // resizes the array again and repeats these steps.
            Reflection.SetFieldValue(typeof(BodyCatalog), "skins", bodySkins);
        }

        // Adds the human-legs variant and runs first in the hook, so the array it grows still
        // holds only the skins present before this plugin. It follows the same steps as the black
        // variant and differs only in name, token, the icon's third colour and the suit material.
        private void AddHaydeeSkinArtiHuman()
        {
            // GetSurvivorDef needs the catalog to be initialised, which the hook ensures by
            // calling orig before this method.
            var artificerDef = SurvivorCatalog.GetSurvivorDef(SurvivorIndex.Mage);
            var artificerPrefab = artificerDef.bodyPrefab;

            // Each add method looks up the prefab, renderers and controller again instead of
            // sharing them. The three methods therefore depend on each other only through the
            // controller array they all grow.
            var rendererList = artificerPrefab.GetComponentsInChildren<Renderer>(true);
            var modelSkinController = artificerPrefab.GetComponentInChildren<ModelSkinController>();

            var rootObj = modelSkinController.gameObject;

            // BaseSkins again takes index 0, which this plugin only ever appends after and never
            // replaces, so all three variants build on the same base skin.
            var skin = new LoadoutAPI.SkinDefInfo
            {
                Icon = LoadoutAPI.CreateSkinIcon(Color.black, new Color(0.000f, 0.404f, 0.553f), new Color(0.514f, 0.361f, 0.263f), Color.white),
                Name = "HaydeeArtiHuman",
                NameToken = "HAYDEE_ARTI_HUMAN_SKIN",
                RootObject = rootObj,
                BaseSkins = new SkinDef[]
                {
                        modelSkinController.skins[0]
                },
                UnlockableName = "",
                GameObjectActivations = new SkinDef.GameObjectActivation[0],

                RendererInfos = new CharacterModel.RendererInfo[]
                {
                        new CharacterModel.RendererInfo{
                            // Apart from the icon, Suit_H is the only asset that sets this variant
                            // apart; the remaining renderer entries match the black variant's.
                            defaultMaterial = Resources.Load<Material>("@HaydeeSkinArti:Assets/Imported/Haydee/Suit_H.mat"),
                            defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                            ignoreOverlays = false,
                            renderer = rendererList[7]
                        },
                    new CharacterModel.RendererInfo{
                            defaultMaterial = Resources.Load<Material>("@HaydeeSkinArti:Assets/Imported/Haydee/EmptyMat.mat"),
                            defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                            ignoreOverlays = true,
                            renderer = rendererList[6]
                        },
                    new CharacterModel.RendererInfo{
                            defaultMaterial = Resources.Load<Material>("@HaydeeSkinArti:Assets/Imported/Haydee/EmptyMat.mat"),
                            defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                            ignoreOverlays = true,
                            renderer = rendererList[0]
                        },
                    new CharacterModel.RendererInfo{
                            defaultMaterial = Resources.Load<Material>("@HaydeeSkinArti:Assets/Imported/Haydee/EmptyMat.mat"),
                            defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                            ignoreOverlays = true,
                            renderer = rendererList[1]
                        },
                    new CharacterModel.RendererInfo{
                            defaultMaterial = Resources.Load<Material>("@HaydeeSkinArti:Assets/Imported/Haydee/EmptyMat.mat"),
                            defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                            ignoreOverlays = true,
                            renderer = rendererList[2]
                        },
                    new CharacterModel.RendererInfo{
                            defaultMaterial = Resources.Load<Material>("@HaydeeSkinArti:Assets/Imported/Haydee/EmptyMat.mat"),
                            defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                            ignoreOverlays = true,
                            renderer = rendererList[3]
                        },
                    new CharacterModel.RendererInfo{
                            defaultMaterial = Resources.Load<Material>("@HaydeeSkinArti:Assets/Imported/Haydee/EmptyMat.mat"),
                            defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                            ignoreOverlays = true,
                            renderer = rendererList[4]
                        },
                    new CharacterModel.RendererInfo{
                            defaultMaterial = Resources.Load<Material>("@HaydeeSkinArti:Assets/Imported/Haydee/EmptyMat.mat"),
                            defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                            ignoreOverlays = true,
                            renderer = rendererList[5]
                        }

                },
                MeshReplacements = new SkinDef.MeshReplacement[]
                    {
                            new SkinDef.MeshReplacement{
                                mesh = Resources.Load<Mesh>("@HaydeeSkinArti:Assets/Imported/Haydee/HaydeeArti.mesh"), 
                                renderer = rendererList[7]
                            }

                    },

                ProjectileGhostReplacements = new SkinDef.ProjectileGhostReplacement[0],
                MinionSkinReplacements = new SkinDef.MinionSkinReplacement[0]
            };

            // The human variant is appended at the end of the original array, so its index equals
            // the number of skins the controller held before the hook ran.
            Array.Resize(ref modelSkinController.skins, modelSkinController.skins.Length + 1);
            modelSkinController.skins[modelSkinController.skins.Length - 1] = LoadoutAPI.CreateNewSkinDef(skin);

            var bodySkins = Reflection.GetFieldValue<SkinDef[][]>(typeof(BodyCatalog), "skins");

            // Each method must refresh the catalog entry itself, since the next resize creates yet
            // another array that the catalog would not otherwise see.
            bodySkins[BodyCatalog.FindBodyIndex(artificerPrefab)] = modelSkinController.skins;
            Reflection.SetFieldValue(typeof(BodyCatalog), "skins", bodySkins);
        }
        // Adds the white variant. It is called last, so it takes the final slot after the human
        // and black variants.
        private void AddHaydeeSkinArtiWhite()
        {
            var artificerDef = SurvivorCatalog.GetSurvivorDef(SurvivorIndex.Mage);
            var artificerPrefab = artificerDef.bodyPrefab;

            var rendererList = artificerPrefab.GetComponentsInChildren<Renderer>(true);
            // This finds the same controller the two earlier calls grew, which is what lets the
            // three appends build up on one array.
            var modelSkinController = artificerPrefab.GetComponentInChildren<ModelSkinController>();

            var rootObj = modelSkinController.gameObject;

            var skin = new LoadoutAPI.SkinDefInfo
            {
                Icon = LoadoutAPI.CreateSkinIcon(Color.black, new Color(0.000f, 0.404f, 0.553f), Color.white, Color.white),
                Name = "HaydeeArtiWhite",
                NameToken = "HAYDEE_ARTI_WHITE_SKIN",
                RootObject = rootObj,
                BaseSkins = new SkinDef[]
                {
                        modelSkinController.skins[0]
                },
                UnlockableName = "",
                GameObjectActivations = new SkinDef.GameObjectActivation[0],

                RendererInfos = new CharacterModel.RendererInfo[]
                {
                        new CharacterModel.RendererInfo{
                            // Suit_W replaces the suit material on renderer 7, the same renderer
                            // that gets the shared mesh below.
                            defaultMaterial = Resources.Load<Material>("@HaydeeSkinArti:Assets/Imported/Haydee/Suit_W.mat"),
                            defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                            ignoreOverlays = false,
                            renderer = rendererList[7]
                        },
                    new CharacterModel.RendererInfo{
                            defaultMaterial = Resources.Load<Material>("@HaydeeSkinArti:Assets/Imported/Haydee/EmptyMat.mat"),
                            defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                            ignoreOverlays = true,
                            renderer = rendererList[6]
                        },
                    new CharacterModel.RendererInfo{
                            defaultMaterial = Resources.Load<Material>("@HaydeeSkinArti:Assets/Imported/Haydee/EmptyMat.mat"),
                            defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                            ignoreOverlays = true,
                            renderer = rendererList[0]
                        },
                    new CharacterModel.RendererInfo{
                            defaultMaterial = Resources.Load<Material>("@HaydeeSkinArti:Assets/Imported/Haydee/EmptyMat.mat"),
                            defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                            ignoreOverlays = true,
                            renderer = rendererList[1]
                        },
                    new CharacterModel.RendererInfo{
                            defaultMaterial = Resources.Load<Material>("@HaydeeSkinArti:Assets/Imported/Haydee/EmptyMat.mat"),
                            defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                            ignoreOverlays = true,
                            renderer = rendererList[2]
                        },
                    new CharacterModel.RendererInfo{
                            defaultMaterial = Resources.Load<Material>("@HaydeeSkinArti:Assets/Imported/Haydee/EmptyMat.mat"),
                            defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                            ignoreOverlays = true,
                            renderer = rendererList[3]
                        },
                    new CharacterModel.RendererInfo{
                            defaultMaterial = Resources.Load<Material>("@HaydeeSkinArti:Assets/Imported/Haydee/EmptyMat.mat"),
                            defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                            ignoreOverlays = true,
                            renderer = rendererList[4]
                        },
                    new CharacterModel.RendererInfo{
                            defaultMaterial = Resources.Load<Material>("@HaydeeSkinArti:Assets/Imported/Haydee/EmptyMat.mat"),
                            defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                            ignoreOverlays = true,
                            renderer = rendererList[5]
                        }

                },
                MeshReplacements = new SkinDef.MeshReplacement[]
                    {
                            new SkinDef.MeshReplacement{
                                mesh = Resources.Load<Mesh>("@HaydeeSkinArti:Assets/Imported/Haydee/HaydeeArti.mesh"),
                                renderer = rendererList[7]
                            }

                    },

                ProjectileGhostReplacements = new SkinDef.ProjectileGhostReplacement[0],
                MinionSkinReplacements = new SkinDef.MinionSkinReplacement[0]
            };

            // After this resize the array has three more entries than before the hook ran, and the
            // last of them is this variant.
            Array.Resize(ref modelSkinController.skins, modelSkinController.skins.Length + 1);
            modelSkinController.skins[modelSkinController.skins.Length - 1] = LoadoutAPI.CreateNewSkinDef(skin);

            var bodySkins = Reflection.GetFieldValue<SkinDef[][]>(typeof(BodyCatalog), "skins");

            // This final refresh leaves the catalog entry and the controller holding the same
            // array, containing all three variants.
            bodySkins[BodyCatalog.FindBodyIndex(artificerPrefab)] = modelSkinController.skins;
            Reflection.SetFieldValue(typeof(BodyCatalog), "skins", bodySkins);
        }
    }
}
