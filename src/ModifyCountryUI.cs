/*
 * Builds a grid of country flags once and lets the player pick one, marking the choice with each
 * item's bg child. The stored country is wrapped in single quotes, so OnInit and OnOpen strip them
 * before comparing with flag names. lastBg tracks the highlight shown now and chosenBg the last
 * confirmed one, and OnOpen moves the highlight back to chosenBg, so a cancelled pick is dropped.
 * The SettingMain passed as the first open parameter is told to refresh after a confirm.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TaltaNex
{
    /// <summary>
    /// Country picker built once in OnInit with 218 flags, named "flag (1)" to "flag (218)".
    /// </summary>
    public class ModifyCountryUI : BaseUI
    {
        public GameObject itemPrefab;
        public Button bg;
        public Transform content;
        public Button btnCancel;
        public Button btnConfirm;
        private Transform chosenBg;
        private Transform lastBg;
        private string chosen;
        SettingMain settingMain;

        public ModifyCountryUI() : base(EnumsUI.ModifyCountryUI)
        {
        }

        protected override void OnInit()
        {
            InitEvent();
            string country = DbMgr.Instance().ReadMyCountry();
            // Drops the first and last character, e.g. "'flag (5)'" becomes "flag (5)".
            country = country.Substring(1, country.Length - 1);
            country = country.Remove(country.Length - 1, 1);
            // The upper bound is exclusive, so the last flag is 218, the default country.
            for (int i = 1; i < 219; i++)
            {
                Transform t = Instantiate(itemPrefab, content).transform;
                // name and bg are declared inside the loop, so each click handler captures its own
                // flag; this bg also shadows the close-button field.
                string name = ("flag (" + i.ToString() + ")");
                Component imgTf = t.Find("image");

                Transform bg = t.Find("bg");
                // lastBg and chosenBg are only set when the stored country equals one of the
                // generated names.
                if (country == name)
                {
                    lastBg = bg;
                    chosenBg = bg;
                }

                bg.gameObject.SetActive(country == name);
                imgTf.GetComponent<Image>().sprite = ResMgr.Instance().GetImgLoadRes(name);
                imgTf.GetComponent<Button>().onClick.AddListener(() =>
                {
                    chosen = name;
                    // Clicking the already highlighted flag still records it in chosen but leaves
                    // the highlight unchanged.
                    if (bg == lastBg)
                    {
                        return;
                    }

                    bg.gameObject.SetActive(true);
                    lastBg.gameObject.SetActive(false);
                    lastBg = bg;
                });
            }
        }

        void InitEvent()
        {
            bg.onClick.AddListener(() => { CloseSelf<ModifyCountryUI>(); });
            btnConfirm.onClick.AddListener(() =>
            {
                // Saves the pick with the surrounding quotes that every reader here strips.
                SimpleStorage.Instance().SetString(prefName.country.ToString(), "'" + chosen + "'");
                DbMgr.Instance().UpdateMyInfoIntoRobot();
                chosenBg = lastBg;
                settingMain.UpdateCountry();
                CloseSelf<ModifyCountryUI>();
            });
            btnCancel.onClick.AddListener(() => { CloseSelf<ModifyCountryUI>(); });
        }

        public override void OnOpen(params object[] param)
        {
            settingMain = (SettingMain) param[0];
            lastBg.gameObject.SetActive(false);
            chosenBg.gameObject.SetActive(true);
            lastBg = chosenBg;
            // Trim removes the quotes, matching the Substring and Remove steps in OnInit for a
            // quoted value.
            chosen = DbMgr.Instance().ReadMyCountry().Trim('\'');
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
