/*
 * Shows a short text toast that closes itself on a timer; the optional first open parameter
 * becomes the message via ToString.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TaltaNex
{
    public class Notify : BaseUI
    {
        public Text desc;
        private Task _closeTask;

        public Notify() : base(EnumsUI.Notify)
        {
        }

        protected override void OnInit()
        {
            // Overlay mode draws the toast on top of the screen without depending on a camera.
            _canvas.renderMode = RenderMode.ScreenSpaceOverlay;
            InitEvent();
        }

        void InitEvent()
        {
        }

        public override void OnOpen(params object[] param)
        {
            if (param.Length != 0)
            {
                desc.text = param[0].ToString();
            }else
            {
                desc.text = "";
            }

            // Cancelling the pending close first means reopening while visible restarts the
            // countdown instead of closing early.
            Scheduler.Instance.UnSchedule(_closeTask, false);
            _closeTask = Scheduler.Instance.ScheduleOnce(() => { CloseSelf<Notify>(); }, 1);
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
