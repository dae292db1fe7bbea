/*
 * Holds the panel's child named Canvas, found once in OnInit. GetCanvas hands it to callers and
 * returns null if called before OnInit. Opening adds no behavior beyond BaseUI.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
namespace TaltaNex
{
    public class TopUI : BaseUI
    {
        RectTransform _canvasTrans;

        public TopUI() : base(EnumsUI.TopUI) { }

        protected override void OnInit()
        {
            _canvasTrans = transform.Find("Canvas").GetComponent<RectTransform>();
            InitEvent();
        }

        void InitEvent() { }

        public override void OnOpen(params object[] param) { }
        public override void OnClose()
        {
            base.OnClose();
        }
        public override void OnDispose()
        {
            base.OnDispose();
        }

        public RectTransform GetCanvas()
        {
            return _canvasTrans;
        }
    }
}
