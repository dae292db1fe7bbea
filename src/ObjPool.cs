/*
 * Reuses GameObjects by prefab name. PopItem takes the most recently pushed object for that name
 * and reactivates it, or instantiates the prefab through ResMgr when none is pooled. PushItem
 * deactivates an object and files it under the given name.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TaltaNex
{
    /// <summary>
    /// 对象池：按名字存放隐藏的物体，新建的物体名字就是池的名字。
    /// </summary>
    public class ObjPool
    {
        private static ObjPool _instance;
        private Dictionary<string, List<GameObject>> _pool = new Dictionary<string, List<GameObject>>();

        public static ObjPool Instance()
        {
            if (_instance == null)
            {
                _instance = new ObjPool();
            }
            return _instance;
        }

        public GameObject PopItem(string name)
        {
            List<GameObject> list;
            if (_pool.TryGetValue(name, out list) && list.Count > 0)
            {
                // Taking from the end makes the pool last-in first-out and avoids shifting the
                // list.
                GameObject pooled = list[list.Count - 1];
                list.RemoveAt(list.Count - 1);
                pooled.SetActive(true);
                return pooled;
            }
            GameObject obj = Object.Instantiate(ResMgr.Instance().GetPrefabLoadRes(name));
            // Renaming drops Unity's "(Clone)" suffix so that PushItem<T> can file the object by
            // item.name.
            obj.name = name;
            return obj;
        }

        public T PopItem<T>(string name) where T : Component
        {
            // If the object has no T this returns null, while the object stays popped and active.
            return PopItem(name).GetComponent<T>();
        }

        public void PushItem(string name, GameObject obj)
        {
            obj.SetActive(false);
            if (!_pool.ContainsKey(name))
            {
                _pool.Add(name, new List<GameObject>());
            }
            _pool[name].Add(obj);
        }

        //按物体名字放回，名字在PopItem时设为池的名字
        public void PushItem<T>(T item) where T : Component
        {
            PushItem(item.name, item.gameObject);
        }
    }
}
