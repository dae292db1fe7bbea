/*
 * Makes a slider behave as a tap toggle between 0 and 1. Pointer down snaps the value back to the
 * last committed one; pointer up flips it if it did not change, commits it and invokes pointerUp.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
namespace TaltaNex
{
    public class SliderExt : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        Slider slider;
        private float lastValue { get; set; }
        [HideInInspector]
        public Action pointerUp;
        private void Awake()
        {
            slider = transform.GetComponent<Slider>();
            InitLastValue();
        }

        /// <summary>
        /// Callers that set the value in code must call this afterwards, or the next pointer down
        /// restores the old value.
        /// </summary>
        public void InitLastValue()
        {
            lastValue = slider.value;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            slider.value = lastValue;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            //向上中值的规则
            if (slider.value == lastValue)
            {
                // Example: a committed 0 that is unchanged at release becomes 1, and 1 is
                // committed.
                slider.value = 1 - slider.value;
            }
            lastValue = slider.value;
            if (pointerUp != null)
            {
                pointerUp();
            }
        }
    }
}
