/*
 * Plays the press sound whenever the pointer goes down on this object; RequireComponent guarantees
 * a Button on the same GameObject, so the lookup in Awake finds one.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
namespace TaltaNex
{
    [RequireComponent(typeof(Button))]
    public class BtnSound : MonoBehaviour, IPointerDownHandler
    {
        Button button;
        [HideInInspector]
        public Action pointerDown;

        private void Awake()
        {
            button = transform.GetComponent<Button>();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            AudioMgr.Instance.Play(EnumsAudio.press);
        }

        private void OnDestroy()
        {
            button = null;
        }
    }
}
