// Stand-in for the BepInEx loader (namespace BepInEx): the plug-in base class, its attributes, and loading
// as the loader does it, which adds each plug-in to a GameObject so that its Awake runs.
namespace BepInEx
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using UnityEngine;

    public class BaseUnityPlugin : MonoBehaviour
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public BepInPlugin(string guid, string name, string version)
        {
            Name = name;
            Version = version;
        }

        public string Name { get; }

        public string Version { get; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class BepInDependency : Attribute
    {
        public enum DependencyFlags
        {
            HardDependency
        }

        public BepInDependency(string dependencyGuid, DependencyFlags flags)
        {
        }
    }

    public static class Chainloader
    {
        // Each BaseUnityPlugin marked BepInPlugin in the plug-in file is added to one manager GameObject.
        public static List<BaseUnityPlugin> LoadPlugins(string pluginPath)
        {
            var manager = new GameObject("BepInEx_Manager");
            return Assembly.LoadFrom(pluginPath).GetTypes()
                .Where(type => typeof(BaseUnityPlugin).IsAssignableFrom(type) && type.GetCustomAttribute<BepInPlugin>() != null)
                .Select(type => (BaseUnityPlugin)manager.AddComponent(type))
                .ToList();
        }
    }
}
