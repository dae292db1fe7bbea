/*
 * Keeps one button of a group selected. The buttons share a bool array, and each writes its own
 * slot on select and on deselect. On deselect, a callback registered with CameraMgr reselects this
 * button at the next touch begin if no slot in the shared array is still set. SetBtnSelected and
 * SetIndex must run before any select or deselect event arrives.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
namespace TaltaNex
{
    public class BtnExt : MonoBehaviour, IDeselectHandler, ISelectHandler, IPointerDownHandler
    {
        Button button;
        bool[] _btnSelected;
        int _index;
        [HideInInspector]
        public Action pointerDown;

        private void Awake()
        {
            button = transform.GetComponent<Button>();
        }

        public void OnDeselect(BaseEventData eventData)
        {
            _btnSelected[_index] = false;
            CameraMgr.Instance.touchBeginFunc["btnExt"] = () =>
            {
                // If another button of the group took selection, its slot is true, so this button
                // stays deselected.
                if (HaveSelected()) return;
                button.Select();
            };
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (pointerDown != null) pointerDown();
        }

        public void OnSelect(BaseEventData eventData)
        {
            _btnSelected[_index] = true;
        }

        bool HaveSelected()
        {
            // Stops at the first true slot; an empty array yields false.
            bool have = false;
            for (int i = 0; i < _btnSelected.Length; i++)
            {
                if (_btnSelected[i])
                {
                    have = true;
                    break;
                }
            }
            return have;
        }
        public void SetIndex(int index)
        {
            _index = index;
        }

        public void SetBtnSelected(bool[] btnSelected)
        {
            _btnSelected = btnSelected;
        }

        private void OnDestroy()
        {
            _btnSelected = null;
            button = null;
        }
    }
}
