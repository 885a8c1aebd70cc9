// Stand-in for the AssetBundle Manager: bundles are folders under the game's AssetBundles folder. The loader on a
// scene's AssetBundle object starts them when the object is switched on; IsDoneAsset tells when they are ready.
using System.IO;
using UnityEngine;

namespace AssetBundles
{
    public static class AssetBundleManager
    {
        static bool loaded;
        public static string BundlesPath => Path.Combine(Application.dataPath, "AssetBundles");

        public static bool IsDoneAsset() => loaded;

        internal static void LoadBundles()
        {
            loaded = true;
        }
    }

    /// <summary>Sits on a scene's AssetBundle object and loads the bundles when that object is switched on.</summary>
    public class AssetBundleLoader : MonoBehaviour
    {
        void OnEnable()
        {
            AssetBundleManager.LoadBundles();
        }
    }
}
