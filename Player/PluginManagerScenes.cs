using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>The plugin manager's prefabs (Resources "PluginManager/...").</summary>
        static void PluginManagerPrefabs()
        {
        }
    }
}
