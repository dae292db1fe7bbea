/*
 * Validates a text field's length and shows the result in an optional child Text named hint.
 * Selecting the field wipes its text, and both that and every value change rerun the check. Text
 * that is over the limit or empty turns the hint red and visible; otherwise the text goes to
 * StrUtils for the sensitive-word check. Without a hint child every hint method does nothing, and
 * UpdateHint stops before the sensitive-word check.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
namespace TaltaNex
{
    public class InputFieldExt : MonoBehaviour, ISelectHandler, IDeselectHandler
    {
        InputField inputField;
        [HideInInspector]
        public Action pointerUp;
        [HideInInspector]
        public int limit;
        Text _hint;

        private void Awake()
        {
            inputField = transform.GetComponent<InputField>();
            inputField.onValueChanged.AddListener((string info) =>
            {
                OnValueChange();
            });
            Transform child = transform.Find("hint");
            if (child != null)
            {
                _hint = child.GetComponent<Text>();
            }
        }
        public void OnSelect(BaseEventData eventData)
        {
            inputField.text = "";
            UpdateHint();
        }

        public void OnDeselect(BaseEventData eventData)
        {

        }

        void OnValueChange()
        {
            UpdateHint();
        }

        void UpdateHint()
        {
            if (_hint == null) return;
            ShowHint(false);
            _hint.text = "";
            int length = StrUtils.GetTextLen(inputField.text);
            _hint.color = Color.black;
            // With limit 10, a text of measured length 12 shows the red over-limit hint and skips
            // the empty check.
            if (length > limit)
            {
                _hint.text = "超出字数";
                _hint.color = Color.red;
                ShowHint(true);
                return;
            }
            if (length <= 0)
            {
                _hint.text = "不能为空";
                _hint.color = Color.red;
                ShowHint(true);
                return;
            }
            StrUtils.CheckSentiWord(inputField);
        }

        void ShowHint(bool isShow)
        {
            if (_hint == null) return;
            _hint.gameObject.SetActive(isShow);
        }
        public bool isShowHint()
        {
            if (_hint == null) return false;
            return _hint.gameObject.activeSelf;
        }
        public string GetHint()
        {
            if (_hint == null) return "";
            return _hint.text;
        }
    }
}
