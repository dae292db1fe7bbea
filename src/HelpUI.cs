/*
 * Shows a help screen that closes when its background button is tapped; opening, closing and
 * disposing add nothing to BaseUI.
 */
using UnityEngine;
using UnityEngine.UI;


namespace TaltaNex
{
    public class HelpUI : BaseUI
    {
        public Button bg;
        public HelpUI() : base("HelpUI")
        {
        }
        protected override void OnInit()
        {
            InitEvent();
        }
        void InitEvent()
        {
            bg.onClick.AddListener(() =>
            {
                CloseSelf<HelpUI>();
            });
        }
        public override void OnOpen(params object[] param)
        {

        }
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
