/*
 * A lazily created shared facade that forwards asset lookups by path to AddrMgr; only the UI
 * prefab lookup has a second source.
 */
using UnityEngine;

namespace TaltaNex {
    public class ResMgr
    {
        private static ResMgr _instance;
        /// <summary>
        /// The constructor is public, so other instances can still be made beside the shared one.
        /// </summary>
        public ResMgr() {}
        public static ResMgr Instance()
        {
            if (_instance == null) {
                _instance = new ResMgr();
            }
            return _instance;
	    }
        
        public Sprite GetImgLoadRes(string path)
        {
            return AddrMgr.Instance.GetLoadedSprite(path);
        }

        public Material GetMatLoadRes(string path)
        {
            return AddrMgr.Instance.GetLoadedMaterial(path);
        }

        public GameObject GetUILoadRes(string path)
        {
            var obj = AddrMgr.Instance.GetLoadedPrefab(path);
            // A null from AddrMgr falls back to Resources under the UI folder, so path "Shop"
            // loads "UI/Shop"; if both miss, null is returned.
            if (obj == null) obj = Resources.Load<GameObject>("UI/" + path);
            return obj;
        }

        public GameObject GetPrefabLoadRes(string path)
        {
            return AddrMgr.Instance.GetLoadedPrefab(path);
        }

        public AudioClip GetLoadAudioRes(string path)
        {
            return AddrMgr.Instance.GetLoadedAudio(path);
        }
    }
}
