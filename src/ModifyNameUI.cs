/*
 * Edits the player's name: OnOpen loads the stored name into the input field, and confirm saves
 * the field's text through DbMgr unless InputFieldExt reports it is showing a hint.
 */
using System;
using UnityEngine;using UnityEngine.UI;using Random = UnityEngine.Random;
namespace TaltaNex
{
    public class ModifyNameUI : BaseUI
    {
        public Button bg;
        public Button btnCancel;
        public Button btnConfirm;
        public InputField inputField;
        private InputFieldExt inputFieldExt;
        private string lastText;
        private Text placeHolder;

        public ModifyNameUI() : base(EnumsUI.ModifyNameUI)
        {
        }


        protected override void OnInit()
        {
            InitEvent();
            inputFieldExt = inputField.GetComponent<InputFieldExt>();
            // Length limit enforced by InputFieldExt, set once at init.
            inputFieldExt.limit = 12;
            placeHolder = inputField.transform.Find("Placeholder").GetComponent<Text>();
        }

        void InitEvent()
        {
            bg.onClick.AddListener(() => { CloseSelf<ModifyNameUI>(); });
            btnConfirm.onClick.AddListener(() =>
            {
                // While the hint is shown confirm does nothing and the dialog stays open;
                // background and cancel close without saving.
                if (inputFieldExt.isShowHint())
                {
                    return;
                }

                DbMgr.Instance().SetMyName(inputField.text);
                CloseSelf<ModifyNameUI>();
            });
            btnCancel.onClick.AddListener(() => { CloseSelf<ModifyNameUI>(); });
        }

        public override void OnOpen(params object[] param)
        {
            lastText = DbMgr.Instance().ReadMyName();
            // Reloaded on every open, so text typed before a cancel is discarded.
            inputField.text = lastText;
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
