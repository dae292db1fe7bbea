/*
 * Turns a panel into a pressable surface. Pointer down plays the press sound and forwards the
 * event; pointer up restores the normal scale and forwards the event. If CameraMgr reports a
 * button still down at release, an empty after-touch callback is stored under the panelExt key,
 * and both the scale reset and pointerUp are skipped.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
namespace TaltaNex
{
    public class PanelExt : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        float lastValue;
        [HideInInspector]
        public Action<PointerEventData> pointerDown;
        [HideInInspector]
        public Action<PointerEventData> pointerUp;

        private void Awake()
        {
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            AudioMgr.Instance.Play(EnumsAudio.press);
            if (pointerDown != null) pointerDown(eventData);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (CameraMgr.Instance.IsButtonDown())
            {
                CameraMgr.Instance.afterTouchFunc["panelExt"] = () =>
                {
                };
                return;
            }
            transform.localScale = Vector3.one;
            if (pointerUp != null) pointerUp(eventData);
        }

        public Transform GetTrans()
        {
            return transform;
        }

        /// <summary>
        /// Any scale set here lasts until the next pointer up that passes the CameraMgr check.
        /// </summary>
        public void SetScale(Vector3 scale)
        {
            transform.localScale = scale;
        }

        private void OnDestroy()
        {
            pointerUp = null;
            pointerDown = null;
        }
    }
}
