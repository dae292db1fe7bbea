// Stand-in for Unity's Addressables (the package is not available here): assets come from the
// engine stand-in's AssetStore (Assets/Prefabs and placeholders); there is no asset catalogue.
using System;
using System.Collections.Generic;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        public static AsyncOperationHandle InitializeAsync()
        {
            return new AsyncOperationHandle(() => null);
        }

        public static AsyncOperationHandle<T> LoadAssetAsync<T>(object key)
        {
            return new AsyncOperationHandle<T>(() => (T)AssetStore.Load(typeof(T), key.ToString()));
        }

        // No catalogue lists the assets under a label, so the callback gets none.
        public static AsyncOperationHandle<IList<T>> LoadAssetsAsync<T>(object key, Action<T> callback)
        {
            return new AsyncOperationHandle<IList<T>>(() => new List<T>());
        }

        // The copy of the prefab becomes a scene root, or a child of parent.
        public static AsyncOperationHandle<GameObject> InstantiateAsync(object key, Transform parent = null)
        {
            return new AsyncOperationHandle<GameObject>(() =>
            {
                var prefab = (GameObject)AssetStore.Load(typeof(GameObject), key.ToString());
                return parent == null ? Object.Instantiate(prefab) : Object.Instantiate(prefab, parent);
            });
        }

        public static void Release(AsyncOperationHandle handle)
        {
        }
    }
}
