// Stand-in for the game's generated hooks (namespace On.RoR2): only SurvivorCatalog.Init, whose hooks the
// game's SurvivorCatalog.Init runs.
namespace On.RoR2
{
    using System.Collections.Generic;
    using System.Linq;

    public static class SurvivorCatalog
    {
        private static readonly List<hook_Init> initHooks = new List<hook_Init>();

        public delegate void orig_Init();

        public delegate void hook_Init(orig_Init orig);

        public static event hook_Init Init
        {
            add => initHooks.Add(value);
            remove => initHooks.Remove(value);
        }

        // Each hook is handed the next one as orig, so a hook added later wraps those added before it,
        // and the innermost orig is the catalog's own fill; with no hook it only fills.
        internal static void Run(orig_Init fill)
        {
            initHooks.Aggregate(fill, (orig, hook) => () => hook(orig))();
        }
    }
}
