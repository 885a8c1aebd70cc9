// Stand-in for the AssetBundle Manager: bundles are folders under the game's AssetBundles folder. The loader on a
// scene's AssetBundle object starts them when the object is switched on; IsDoneAsset tells when they are ready.
// A bundle's data files load as TextAssets, its prefabs are the host's (by "bundle/asset").
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;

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

        /// <summary>An asset of a bundle, ready once the bundles are loaded.</summary>
        public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, Type type) =>
            new AssetBundleLoadAssetOperation(assetBundleName, assetName, type);
    }

    public class AssetBundleLoadAssetOperation : IEnumerator
    {
        readonly string bundle, asset;
        readonly Type type;

        internal AssetBundleLoadAssetOperation(string bundle, string asset, Type type)
        {
            this.bundle = bundle;
            this.asset = asset;
            this.type = type;
        }

        public object Current => null;
        public bool MoveNext() => !AssetBundleManager.IsDoneAsset();
        public void Reset() { }

        /// <summary>The asset, or null while the bundles load or when the bundle has no such asset.</summary>
        public T GetAsset<T>() where T : UnityEngine.Object
        {
            if (!AssetBundleManager.IsDoneAsset()) return null;
            if (typeof(GameObject).IsAssignableFrom(type)) return Engine.LoadPrefab(bundle + "/" + asset) as T;
            return Engine.LoadDataFile(Path.Combine(AssetBundleManager.BundlesPath, bundle), asset) as T;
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
