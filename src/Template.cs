/*
 * Minimal BaseUI panel: it registers under the MainUI identifier, wires its one button in OnInit
 * to close itself, and does nothing on open, while the other overrides only pass through to
 * BaseUI.
 */
using UnityEngine;
using UnityEngine.UI;
namespace TaltaNex
{
    public class Template : BaseUI
    {
        public Button _button;

        public Template() : base(EnumsUI.MainUI) { }

        protected override void OnInit()
        {
            InitEvent();
        }
        void InitEvent()
        {
            _button.onClick.AddListener(() =>
            {
                CloseSelf<Template>();
            });
        }
        public override void OnOpen(params object[] param) { }
        public override void OnClose()
        {
            base.OnClose();
        }
        public override void OnDispose()
        {
            base.OnDispose();
        }
    }
}
