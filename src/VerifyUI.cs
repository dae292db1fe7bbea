/*
 * Identity verification form, opened with the LoadUI passed as the first parameter. Confirm hides
 * the form, spins a loading icon, then checks the name and ID and shows one of three result
 * panels: accepted, wrong info or underage. The outcome is stored under the verifyID key, 1 for
 * accepted and 2 for underage, and a stored 2 sends later openings straight to the underage panel.
 * The result panels either return to the form or call loadUI.AfterVerify before closing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
namespace TaltaNex
{
    public class VerifyUI : BaseUI
    {
        public GameObject ageLow;
        public GameObject wrongInfo;
        public GameObject normal;
        public GameObject load;
        public GameObject fill;

        public InputField inputFieldName;
        public InputField inputFieldId;
        public Button btnConfirm;
        LoadUI loadUI;
        /// <summary>
        /// Spin length for PlayVerifyAnim, both in seconds and in full turns.
        /// </summary>
        int times = 3;
        public VerifyUI() : base(EnumsUI.VerifyUI) { }

        protected override void OnInit()
        {
            InitEvent();
        }

        void InitEvent()
        {
            // The true argument lets GetComponentInChildren find the button while its panel is
            // still inactive.
            normal.GetComponentInChildren<Button>(true).onClick.AddListener(() =>
            {
                loadUI.AfterVerify();
                CloseSelf<VerifyUI>();
            });
            wrongInfo.GetComponentInChildren<Button>(true).onClick.AddListener(() =>
            {
                wrongInfo.SetActive(false);
                fill.SetActive(true);
            });
            ageLow.GetComponentInChildren<Button>(true).onClick.AddListener(() =>
            {
                // For a stored underage result, the app quits unless TimeMgr.IsTeenagerTime
                // returns true; otherwise loading continues.
                if (SimpleStorage.Instance().GetInt(prefName.verifyID.ToString()) == 2)
                {
                    load.SetActive(true);
                    bool result = TimeMgr.IsTeenagerTime();
                    load.SetActive(false);
                    if (!result)
                    {
                        Application.Quit();
                        return;
                    }
                }
                loadUI.AfterVerify();
                CloseSelf<VerifyUI>();
            });
            btnConfirm.onClick.AddListener(() =>
            {
                PlayVerifyAnim(() =>
                {
                    switch (IDMgr.CheckValid(inputFieldId.text, inputFieldName.text))
                    {
                        case EnumVerifyID.Verify:
                            {
                                normal.SetActive(true);
                                SimpleStorage.Instance().SetInt(prefName.verifyID.ToString(), 1);
                                break;
                            }
                        // NameError and IllegalID both show the wrong-info panel, whose button
                        // returns to the form.
                        case EnumVerifyID.NameError:
                            {
                                wrongInfo.SetActive(true);
                                break;
                            }
                        case EnumVerifyID.IllegalID:
                            {
                                wrongInfo.SetActive(true);
                                break;
                            }
                        case EnumVerifyID.AgeLow:
                            {
                                ageLow.SetActive(true);
                                SimpleStorage.Instance().SetInt(prefName.verifyID.ToString(), 2);
                                break;
                            }
                    }
                });
            });
        }

        void PlayVerifyAnim(Action cb)
        {
            fill.SetActive(false);
            load.SetActive(true);
            // With times 3, the icon rotates -1080 degrees about Z, which is three full turns,
            // over 3 seconds at a linear ease.
            load.GetComponent<RectTransform>().DORotate(Vector3.back * 360 * times, times, RotateMode.FastBeyond360).SetEase(Ease.Linear).onComplete = () =>
                    {
                        load.SetActive(false);
                        // The check runs inside cb before the fields are cleared, so it still
                        // reads the entered text.
                        cb();
                        inputFieldId.text = "";
                        inputFieldName.text = "";
                    };
        }

        public override void OnOpen(params object[] param)
        {
            loadUI = (LoadUI)param[0];
            if (SimpleStorage.Instance().GetInt(prefName.verifyID.ToString()) == 2)
            {
                fill.SetActive(false);
                ageLow.SetActive(true);
            }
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
