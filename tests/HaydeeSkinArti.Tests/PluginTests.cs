/*
 * Checks what the plug-in leaves behind once the host has loaded it and started the game: its
 * asset bundle answering Resources.Load under its prefix, three outfits after the default skin in
 * the Artificer's skin row, and names for their tokens. MageBody and MageRow are read fresh from
 * the survivor and body catalogs, which RoR2Application.Start filled, so every test sees the state
 * after that start.
 */
namespace HaydeeSkinArti.Tests
{
    using System.Linq;
    using Example;
    using RoR2;
    using UnityEngine;
    using Xunit;

    // The stand-ins' state is static, as the game's is, so the host loads the plug-in and starts the game
    // once, as the example does, for every test here.
    public class PluginTests
    {
        /// <summary>
        /// ResourcesAPI splits at the first colon, so the part before it must equal the provider's
        /// ModPrefix, and the rest is the path the bundle is asked for.
        /// </summary>
        private const string Prefix = "@HaydeeSkinArti:";
        private const string Folder = "Assets/Imported/Haydee/";

        /// <summary>
        /// The type's static constructor runs once, before the first test touches the class, so the
        /// plug-in is loaded and the catalogs are filled only once.
        /// </summary>
        static PluginTests()
        {
            Program.StartHost();
        }

        private static GameObject MageBody => SurvivorCatalog.GetSurvivorDef(SurvivorIndex.Mage).bodyPrefab;

        private static SkinDef[] MageRow => BodyCatalog.GetBodySkins(BodyCatalog.FindBodyIndex(MageBody));

        [Fact]
        public void LoadingRegistersTheBundleAsProvider()
        {
            // The asset is named by its path without the prefix, so this passes only if the
            // provider was added and the bundle lists that path.
            Assert.Equal(Folder + "Suit_D.mat", Resources.Load<Material>(Prefix + Folder + "Suit_D.mat").name);
        }

        [Fact]
        public void ProviderAnswersOnlyItsPrefixAndTheBundlesPaths()
        {
            // A prefix no provider has, a path with no colon, and a path missing from the bundle
            // each give null.
            Assert.Null(Resources.Load<Material>("@OtherMod:" + Folder + "Suit_D.mat"));
            Assert.Null(Resources.Load<Material>(Folder + "Suit_D.mat"));
            Assert.Null(Resources.Load<Material>(Prefix + Folder + "Suit_X.mat"));
        }

        [Fact]
        public void CatalogInitAddsTheThreeOutfitsAfterTheDefaultSkin()
        {
            var controller = MageBody.GetComponentInChildren<ModelSkinController>();
            // BodyCatalog.Init took the controller's array by reference before
            // SurvivorCatalog.Init ran, so a new array given only to the controller would leave
            // the row at the default skin alone.
            Assert.Same(controller.skins, MageRow);
            Assert.Equal(new[] { "MageDefault", "HaydeeArtiHuman", "HaydeeArtiBlack", "HaydeeArtiWhite" }, MageRow.Select(skin => skin.name));

            // Depth-first order puts MageMesh, the main mesh, at index 7.
            var renderers = MageBody.GetComponentsInChildren<Renderer>(true);
            var suits = new[] { "Suit_H.mat", "Suit_D.mat", "Suit_W.mat" };
            var thirdColours = new[] { new Color(0.514f, 0.361f, 0.263f), Color.black, Color.white };
            for (var outfit = 0; outfit < 3; outfit++)
            {
                var skin = MageRow[outfit + 1];
                Assert.Equal(new[] { MageRow[0] }, skin.baseSkins);
                Assert.Equal("", skin.unlockableName);
                Assert.Same(controller.gameObject, skin.rootObject);

                var suit = Assert.Single(skin.rendererInfos, info => info.renderer == renderers[7]);
                Assert.Equal(Folder + suits[outfit], suit.defaultMaterial.name);
                Assert.False(suit.ignoreOverlays);
                // Compared as sets, so the order of the other seven renderers isn't checked.
                var others = skin.rendererInfos.Where(info => info.renderer != renderers[7]).ToArray();
                Assert.Equal(renderers.Take(7).ToHashSet(), others.Select(info => info.renderer).ToHashSet());
                Assert.All(others, info => Assert.Equal(Folder + "EmptyMat.mat", info.defaultMaterial.name));
                Assert.All(others, info => Assert.True(info.ignoreOverlays));

                var replacement = Assert.Single(skin.meshReplacements);
                Assert.Same(renderers[7], replacement.renderer);
                Assert.Equal(Folder + "HaydeeArti.mesh", replacement.mesh.name);

                var texture = skin.icon.texture;
                // With width 128, x is 0, 32, 64 and 96, and CreateSkinIcon's x * 4 / 128 maps
                // these to stripes 0 to 3, so one pixel is read from each stripe.
                var colours = Enumerable.Range(0, 4).Select(part => texture.GetPixel(part * texture.width / 4, 0));
                Assert.Equal(new[] { Color.black, new Color(0.000f, 0.404f, 0.553f), thirdColours[outfit], Color.white }, colours);
            }
        }

        [Fact]
        public void OutfitTokensShowTheirNames()
        {
            // GetString falls back to the token itself, so a token never added fails here.
            Assert.Equal(
                new[] { "Haydee (Human Legs)", "Haydee (Black Legs)", "Haydee (White Legs)" },
                MageRow.Skip(1).Select(skin => Language.GetString(skin.nameToken)));
        }
    }
}
