/*
 * Tracks UI screens and pooled UI pieces by name. Open instantiates the prefab from ResMgr on
 * first use and keeps its BaseUI in _uis from then on. _opened holds the names currently shown,
 * and GetUI and both GetUICounts read only that set. PopUIObj and PushUIObj recycle objects
 * separately, and each object stays tied to its wrapper node through _nodes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TaltaNex
{
    /// <summary>
    /// UI管理：每个名字一个实例（场景根节点，名字就是UI名），关闭只隐藏，下次打开再显示。
    /// </summary>
    public class UIMgr
    {
        private static UIMgr _instance;
        private Dictionary<string, BaseUI> _uis = new Dictionary<string, BaseUI>();
        private HashSet<string> _opened = new HashSet<string>();
        //UI里用的物体池，每个物体在一个UINode里
        private Dictionary<string, List<GameObject>> _objs = new Dictionary<string, List<GameObject>>();
        private Dictionary<GameObject, Transform> _nodes = new Dictionary<GameObject, Transform>();

        public static UIMgr Instance()
        {
            if (_instance == null)
            {
                _instance = new UIMgr();
            }
            return _instance;
        }

        public T Open<T>(string name, params object[] param) where T : BaseUI
        {
            BaseUI ui;
            if (!_uis.TryGetValue(name, out ui))
            {
                GameObject obj = Object.Instantiate(ResMgr.Instance().GetUILoadRes(name));
                obj.name = name;
                ui = obj.GetComponent<T>();
                _uis[name] = ui;
                // Init runs only when the instance is created; OnOpen and OnAfterOpen run on every
                // Open, including an Open of a UI that is already open.
                ui.Init();
            }
            ui.gameObject.SetActive(true);
            _opened.Add(name);
            ui.OnOpen(param);
            ui.OnAfterOpen(param);
            // If the cached component is not a T, as when a name is opened again with another
            // type, this cast throws.
            return (T)ui;
        }

        public void Close(string name)
        {
            // Closing a name that is not open does nothing, so OnClose never runs twice in a row.
            if (!_opened.Remove(name))
            {
                return;
            }
            BaseUI ui = _uis[name];
            ui.gameObject.SetActive(false);
            ui.OnClose();
        }

        //打开着的UI，没打开返回null
        public T GetUI<T>(string name) where T : BaseUI
        {
            return _opened.Contains(name) ? (T)_uis[name] : null;
        }

        public int GetUICounts(string name)
        {
            return _opened.Contains(name) ? 1 : 0;
        }

        //挡住棋盘的UI数量，关卡里的MainUI和TopUI不算
        public int GetUICounts()
        {
            int count = 0;
            foreach (var name in _opened)
            {
                // With MainUI, TopUI and one dialog open, the result is 1.
                if (name != EnumsUI.MainUI && name != EnumsUI.TopUI)
                {
                    count++;
                }
            }
            return count;
        }

        //取一个UI物体，放在新的UINode下，调用方用transform.parent拿到这个node
        public GameObject PopUIObj(string name)
        {
            List<GameObject> list;
            if (_objs.TryGetValue(name, out list) && list.Count > 0)
            {
                // The last pushed object comes back first, with its node reactivated at the scene
                // root where PushUIObj left it.
                GameObject pooled = list[list.Count - 1];
                list.RemoveAt(list.Count - 1);
                _nodes[pooled].gameObject.SetActive(true);
                return pooled;
            }
            Transform node = new GameObject(EnumsUI.Node, typeof(RectTransform)).transform;
            GameObject obj = Object.Instantiate(ResMgr.Instance().GetUILoadRes(name), node);
            obj.name = name;
            _nodes[obj] = node;
            return obj;
        }

        public T PopUIObj<T>(string name) where T : Component
        {
            return PopUIObj(name).GetComponent<T>();
        }

        //放回池里：物体回到自己的node，node隐藏并移到根节点
        public void PushUIObj(string name, GameObject obj)
        {
            // obj has to have come from PopUIObj, or this lookup throws. Moving obj back under its
            // node first brings it home if the caller re-parented it.
            Transform node = _nodes[obj];
            obj.transform.SetParent(node);
            node.SetParent(null);
            node.gameObject.SetActive(false);
            if (!_objs.ContainsKey(name))
            {
                _objs.Add(name, new List<GameObject>());
            }
            _objs[name].Add(obj);
        }

        public void PushUIObj<T>(T item) where T : Component
        {
            if (item == null)
            {
                return;
            }
            // Uses the GameObject's name as the pool key, which PopUIObj set to the UI name.
            PushUIObj(item.name, item.gameObject);
        }
    }
}
