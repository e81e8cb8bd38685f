// Stand-in for Unity's UnityEngine.Rendering: only the shadow setting that a renderer info carries.
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        On
    }
}
