/*
 * Lets callers register callbacks under an event key and a caller name, and fires every callback
 * for a key with Broadcast. A caller's callbacks only run while UIMgr reports at least one UI
 * counted under that same caller name, so the names used when registering must match the names
 * UIMgr counts. Callers can be removed from every key, from one key, or a key can be dropped
 * altogether.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TaltaNex {

    public class EventMgr  {

        static EventMgr _instance;
        public delegate void callFunc(params object[] param);
        /// <summary>
        /// Maps event key to caller name to the list of callbacks for that caller.
        /// </summary>
        private Dictionary<string, Dictionary<string,List<callFunc>>> _listeners;

        public static EventMgr Instance()
        {
            if (null == _instance)
            {
                _instance = new EventMgr();
            }
            return _instance;
        }

        public EventMgr()
        {
            _listeners = new Dictionary<string, Dictionary<string, List<callFunc>>>();
        }
        /// <summary>
        ///  AddListener
        /// </summary>
        /// <param name="key">EventType</param>
        /// <param name="caller">caller GetType()</param>
        /// <param name="listener">响应函数</param>
        public  bool AddListener(string key, string caller, callFunc listener)
        {
            // Null is rejected, but duplicates are not, so adding the same callback twice makes it
            // run twice per broadcast.
            if (listener == null)
                return false;
            if (!_listeners.ContainsKey(key))
            {
                _listeners.Add(key, new Dictionary<string, List<callFunc>>
                {
                    { caller,new List<callFunc>{listener} }
                });
            }
            else if (!_listeners[key].ContainsKey(caller))
            {
                _listeners[key].Add(caller,new List<callFunc> { listener});
            }
            else
            {
                _listeners[key][caller].Add(listener);
            }
            return true;
        }

        public  bool Broadcast(string key, params object[] param)
        {
            if (!_listeners.ContainsKey(key))
            {
                return false;
            }
            // Callbacks run while this key's caller dictionary is being enumerated, so a callback
            // must not add or remove callers under the same key.
            foreach(var caller in _listeners[key])
            {
                var listenerList = _listeners[key][caller.Key];
                // Callers with no open UI are skipped, though their callbacks stay registered.
                if (UIMgr.Instance().GetUICounts(caller.Key) > 0)
                {
                    for (int i = 0; i < listenerList.Count; i++)
                    {
                        listenerList[i].Invoke(param);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Removes the caller under every key. Key entries are kept even when they end up with no
        /// callers.
        /// </summary>
        public  bool RemoveListener( string caller)
        {
            bool removed = false;
            foreach (var kv in _listeners)
            {
                foreach (var value in kv.Value)
                {
                    if (caller == value.Key)
                    {
                        // Breaking right away is required, because continuing the foreach over a
                        // modified dictionary would throw. The caller is cleared from every key.
                        _listeners[kv.Key].Remove(value.Key);
                        removed = true;
                        break;
                    }
                }
            }
            return removed;
        }

        public  bool RemoveListener(string key,string caller)
        {
            if (!_listeners.ContainsKey(key))
            {
                return false;
            }
            if (!_listeners[key].ContainsKey(caller))
            {
                return false;
            }
            _listeners[key].Remove(caller);
            return true;
        }

        public  bool RemoveAllListener(string key)
        {
            if (!_listeners.ContainsKey(key))
            {
                return false;
            }
            _listeners.Remove(key);
            return true;
        }

        /// <summary>
        /// EventMgr does not derive from MonoBehaviour, so this only runs when other code calls it.
        /// </summary>
        public void OnApplicationQuit()
        {
            _listeners.Clear();
        }
    }
}
