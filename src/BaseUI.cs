/*
 * Gives every UI panel a shared lifecycle. Init caches the first Canvas found among the children
 * and then runs the OnInit hook. SetSortingOrder writes to that cached Canvas. Destroying the
 * object runs OnDispose, which removes every event listener registered under the panel's name.
 */
using UnityEngine;

namespace TaltaNex
{
    /// <summary>
    /// UI基类：UIMgr打开时先Init一次，每次打开调OnOpen、OnAfterOpen，关闭调OnClose。
    /// </summary>
    public class BaseUI : MonoBehaviour
    {
        protected string _uiname;
        protected Canvas _canvas;

        public BaseUI(string name)
        {
            _uiname = name;
        }

        //UIMgr第一次打开时调用
        public void Init()
        {
            _canvas = GetComponentInChildren<Canvas>();
            OnInit();
        }

        protected virtual void OnInit() { }

        public virtual void OnOpen(params object[] param) { }

        public virtual void OnAfterOpen(params object[] param) { }

        public virtual void OnClose() { }

        //移除这个UI注册的所有事件
        public virtual void OnDispose()
        {
            EventMgr.Instance().RemoveListener(_uiname);
        }

        public void CloseSelf<T>() where T : BaseUI
        {
            UIMgr.Instance().Close(_uiname);
        }

        public void SetSortingOrder(int order)
        {
            // Needs Init to have run first, since _canvas is only assigned there.
            _canvas.sortingOrder = order;
        }

        void OnDestroy()
        {
            OnDispose();
        }
    }
}
