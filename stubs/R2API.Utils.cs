// Working replacement of R2API's R2API.Utils: reading and writing static fields by name, and the
// attributes that a plug-in carries for R2API, kept as plain markers.
namespace R2API.Utils
{
    using System;
    using System.Reflection;

    /// <summary>
    /// Holds only NoNeedForSync; R2API's own enum also has EveryoneMustHaveMod, which this stub
    /// cannot express.
    /// </summary>
    public enum CompatibilityLevel
    {
        NoNeedForSync
    }

    public enum VersionStrictness
    {
        DifferentModVersionsAreOk
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class NetworkCompatibilityAttribute : Attribute
    {
        public NetworkCompatibilityAttribute(CompatibilityLevel compatibility, VersionStrictness versionStrictness)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class R2APISubmoduleDependencyAttribute : Attribute
    {
        public R2APISubmoduleDependencyAttribute(string[] submodules)
        {
        }
    }

    public static class Reflection
    {
        private const BindingFlags StaticField = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        public static T GetFieldValue<T>(Type staticType, string fieldName)
        {
            return (T)staticType.GetField(fieldName, StaticField).GetValue(null);
        }

        public static void SetFieldValue<T>(Type staticType, string fieldName, T value)
        {
            staticType.GetField(fieldName, StaticField).SetValue(null, value);
        }
    }
}
