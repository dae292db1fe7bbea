/*
 * Pools BaseData objects by name so they can be reused instead of reallocated. PopData hands out
 * the oldest pooled object for a name, or a new T when that name has none, and PushData adds one
 * to the end of its list. Each type argument has its own singleton and pool. Popped objects keep
 * their old values, so callers re-initialise them, as BlockMgr does with Init.
 */
using System.Collections.Generic;

namespace TaltaNex
{
    /// <summary>
    /// 数据的内存管理，用来比之前返回数据减少GC的消耗
    /// </summary>
    public class DataMgr<T> where T:BaseData, new()
    {
        private Dictionary<string, List<T>> _data = new Dictionary<string, List<T>>();
        private static DataMgr<T> _instance;
        public static DataMgr<T> Instance()
        {
            if (_instance == null)
            {
                _instance = new DataMgr<T>();
                _instance._data = new Dictionary<string, List<T>>();
            }
            return _instance;
        }

        /// <summary>
        /// 数据需要要用的时候弹一个出来
        /// 类似对象池的弹出对象方法
        /// </summary>
        public T PopData(string name)
        {
            if(!_data.ContainsKey(name))
            {
                return new T();
            }
            if(_data[name].Count <= 0)
            {
                return new T();
            }
            T s = _data[name][0];
            _data[name].RemoveAt(0);
            return s;
        }

        /// <summary>
        /// 数据使用完之后调用此方法存入内存容器
        /// 类似对象池的插入方法
        /// </summary>
        public void PushData(string name,T obj)
        {
            if(!_data.ContainsKey(name))
            {
                _data.Add(name, new List<T>());
            }
            _data[name].Add(obj);
        }
    }

}
