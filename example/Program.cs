// The program's start: it does the host's part, that of the game with BepInEx, through the stand-ins in stubs/.
namespace Example
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using BepInEx;
    using RoR2;
    using UnityEngine;

    public static class Program
    {
        // BepInEx loads the plug-ins in HaydeeSkinArti.dll, then the game starts and fills its catalogs.
        public static List<BaseUnityPlugin> StartHost()
        {
            var plugins = Chainloader.LoadPlugins(Path.Combine(AppContext.BaseDirectory, "HaydeeSkinArti.dll"));
            RoR2Application.Start();
            return plugins;
        }

        public static void Main()
        {
            foreach (var plugin in StartHost())
            {
                var info = plugin.GetType().GetCustomAttribute<BepInPlugin>();
                Console.WriteLine($"Loaded {info.Name} {info.Version}");
            }

            // The Artificer's skins as the loadout screen lists them, from BodyCatalog's row for its body.
            var mageBody = BodyCatalog.FindBodyPrefab("MageBody");
            var mainRenderer = mageBody.GetComponentsInChildren<Renderer>(true)[7];
            var skins = BodyCatalog.GetBodySkins(BodyCatalog.FindBodyIndex(mageBody));
            for (var index = 0; index < skins.Length; index++)
            {
                var skin = skins[index];
                var material = skin.rendererInfos.FirstOrDefault(info => info.renderer == mainRenderer).defaultMaterial;
                var mesh = skin.meshReplacements.FirstOrDefault(replacement => replacement.renderer == mainRenderer).mesh;
                Console.WriteLine($"{index}: {Language.GetString(skin.nameToken)}, material {material?.name ?? "none"}, mesh {mesh?.name ?? "none"}");
            }
        }
    }
}
