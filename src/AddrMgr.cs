/*
 * Caches Addressables assets by path in one dictionary per asset type. On a cache miss, each
 * getter loads the asset synchronously with WaitForCompletion and records the handle. OnDestroy
 * releases every recorded handle. LoadResources fills the same caches ahead of time from the
 * "default" label, so later getter calls for those assets skip loading. Instance is set in Awake,
 * so callers can only use it after this component has awoken.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace TaltaNex
{
    public class AddrMgr : MonoBehaviour
    {

        /// <summary>
        /// Each Awake overwrites this, so the most recently awoken instance wins.
        /// </summary>
        public static AddrMgr Instance;
        private void Awake()
        {
            Instance = this;
        }

        // 加载后的音频
        private Dictionary<string, AudioClip> _loadedAudioClip = new Dictionary<string, AudioClip>();
        // 加载后的预制体
        private Dictionary<string, GameObject> _loadedPrefab = new Dictionary<string, GameObject>();
        // 加载后的图片
        private Dictionary<string, Sprite> _loadedSprite = new Dictionary<string, Sprite>();
        
        private Dictionary<string, Material> _loadedMaterial = new Dictionary<string, Material>();
        
        // 加载后的资源句柄
        private List<AsyncOperationHandle> _handles = new List<AsyncOperationHandle>();
        //用于切换天空盒的渲染纹理
        private RenderTexture _renderTexture;


        public GameObject GetLoadedPrefab(string path)
        {
            //创建UI面板层时候直接instance
            if (path=="UINode")
            {
                return null;
            }

            if (!_loadedPrefab.ContainsKey(path))
            {
                // The async load is blocked on at once, so the caller gets the asset in the same
                // frame.
                var handle = Addressables.LoadAssetAsync<GameObject>(path);

                _loadedPrefab[path] = handle.WaitForCompletion();
                // The handle is kept so OnDestroy can release the asset.
                _handles.Add(handle);
            }
            
            return _loadedPrefab[path];
        }

        // 得到一个加载后的sprite图片
        public Sprite GetLoadedSprite(string path)
        {
            if (!_loadedSprite.ContainsKey(path))
            {
                var handle = Addressables.LoadAssetAsync<Sprite>(path);
                _loadedSprite[path] = handle.WaitForCompletion();
                _handles.Add(handle);
            }

            return _loadedSprite[path];
        }
        
        // 得到一个加载后的material材质
        public Material GetLoadedMaterial(string path)
        {
            if (!_loadedMaterial.ContainsKey(path))
            {
                var handle = Addressables.LoadAssetAsync<Material>(path);
                _loadedMaterial[path] = handle.WaitForCompletion();
                _handles.Add(handle);
            }

            return _loadedMaterial[path];
        }

        // 得到一个加载后的音频资源
        public AudioClip GetLoadedAudio(string path)
        {
            if (!_loadedAudioClip.ContainsKey(path))
            {
                var handle = Addressables.LoadAssetAsync<AudioClip>(path);
                _loadedAudioClip[path] = handle.WaitForCompletion();
                _handles.Add(handle);
            }

            return _loadedAudioClip[path];
        }
        
        //加载renderTexture， 切换不同的天空盒
        public RenderTexture GetRenderTexture(string path)
        {
            // Only one texture is cached: after the first load, every call returns it whatever
            // path is passed.
            if (_renderTexture == null)
            {
                var handle = Addressables.LoadAssetAsync<RenderTexture>(path);
                _renderTexture = handle.WaitForCompletion();
                _handles.Add(handle);
            }

            return _renderTexture;
        }

        public AsyncOperationHandle LoadResources()
        {
            // The callback runs once per asset under the label. The returned handle is not
            // recorded here, so a caller must hand it to AddHandle for it to be released.
            return Addressables.LoadAssetsAsync<object>("default", info =>
            {
                // For Unity objects, ToString gives the name followed by a space and the type in
                // brackets, so path[0] is the asset name up to its first space.
                var path = info.ToString().Split(' ');

                // Types other than these four are ignored.
                switch (info.GetType().ToString())
                {
                    case "UnityEngine.GameObject":
                        _loadedPrefab[path[0]] = info as GameObject;
                        break;
                    case "UnityEngine.Material":
                        _loadedMaterial[path[0]] = info as Material;
                        break;
                    case "UnityEngine.Sprite":
                        Debug.Log( path[0]+ ":sprite" );
                        _loadedSprite[path[0]] = info as Sprite;
                        break;
                    case "UnityEngine.Texture2D":
                        Debug.Log( path[0]+ ":texture2d" );
                        var _texture2D=info as Texture2D ;
                        // The texture becomes a sprite covering its full rect, with its pivot at
                        // the bottom-left (Vector2.zero).
                        _loadedSprite[path[0]] = Sprite.Create(_texture2D, new Rect(0, 0, _texture2D.width, _texture2D.height),Vector2.zero);
                        break;
                }
            });
        }
        public void AddHandle(AsyncOperationHandle handle)
        {
            _handles.Add(handle);
        }

        /// <summary>
        /// Releases all handles this component recorded, including those passed in through
        /// AddHandle.
        /// </summary>
        private void OnDestroy()
        {
            for (int i = 0; i < _handles.Count; i++)
            {
                Addressables.Release(_handles[i]);
            }
            _handles.Clear();
        }
    }
}
