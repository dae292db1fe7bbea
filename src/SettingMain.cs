/*
 * Settings panel that pauses the game while open and restores normal time on close. OnInit caches
 * child widgets by hierarchy path and wires every button, the two toggle sliders and the one-entry
 * dropdown. OnOpen loads the vibration and music switches from SimpleStorage and picks a layout
 * based on whether a PreviewUI is open, while the slider callbacks write the switches back.
 * Restart resets schedules, tweens, the board, the role and the camera before closing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
namespace TaltaNex
{
    public class SettingMain : BaseUI
    {
        /// <summary>
        /// Entries copied into the dropdown by InitEvent, one option per entry.
        /// </summary>
        List<string> _listNames = new List<string> {
            "中文"
        };

        public Button btnModifyCountry;

        public Button btnModifyName;
        public Button bgClick;
        public Button btnContinue;
        public Button btnRestart;
        public Button btnHome;
        public Button btnUserProto;
        public Button btnPrivacyProto;
        public Button btnContact;
        public Slider sliderMusic;
        public Slider sliderShake;
        public Dropdown options;
        public RectTransform nameGroup;
        public RectTransform bg;
        Image _shakeSliderHandle;
        Image _musicSliderHandle;
        RectTransform _btnGroup;
        GameObject _title1;
        GameObject _title2;
        Text _sliderShakeText;
        Text _sliderMusicText;
        Text _nameText;
        Text _id;
        Image _country;
        string vibrate;
        string bgmVolume;

        public SettingMain() : base(EnumsUI.SettingMain)
        {
            // Storage keys are the enum member names, shared by the reads in OnOpen and the writes
            // in the slider callbacks.
            vibrate = prefName.vibrate.ToString();
            bgmVolume = prefName.bgmVolume.ToString();
        }

        protected override void OnInit()
        {
            // These paths must match the prefab hierarchy; a missing child makes Find return null,
            // and the GetComponent call on it then throws.
            _btnGroup = sliderMusic.transform.parent.parent.GetComponent<RectTransform>();
            _sliderShakeText = sliderShake.GetComponentInChildren<Text>();
            _sliderMusicText = sliderMusic.GetComponentInChildren<Text>();
            _nameText = nameGroup.Find("name/content").GetComponent<Text>();
            _country = nameGroup.Find("country/content").GetComponent<Image>();
            _id = nameGroup.Find("id/content").GetComponent<Text>();
            _title1 = bg.Find("title").gameObject;
            _title2 = bg.Find("title1").gameObject;
            _shakeSliderHandle = sliderShake.transform.Find("Handle Slide Area/Handle").GetComponent<Image>();
            _musicSliderHandle = sliderMusic.transform.Find("Handle Slide Area/Handle").GetComponent<Image>();

            InitEvent();
        }

        void InitEvent()
        {
            btnModifyCountry.onClick.AddListener(() =>
            {
                UIMgr.Instance().Open<ModifyCountryUI>(EnumsUI.ModifyCountryUI, new object[] { this });
            });

            btnModifyName.onClick.AddListener(() =>
            {
                UIMgr.Instance().Open<ModifyNameUI>(EnumsUI.ModifyNameUI);
            });

            bgClick.onClick.AddListener(() =>
            {
                CloseSelf<SettingMain>();
            });

            btnHome.onClick.AddListener(() =>
            {
                RoleMgr.Instance().ClickHome();
                CloseSelf<SettingMain>();
            });

            btnContinue.onClick.AddListener(() =>
            {
                CloseSelf<SettingMain>();
            });

            btnRestart.onClick.AddListener(() =>
            {
                // Stops pending scheduled calls and the tweens on the role's parent before the
                // board and the role are reset.
                Scheduler.Instance.UnScheduleAll(true);
                RoleMgr.Instance().GetMyRole().transform.parent.DOKill();

                InfiniteChanllenge inChallenge = InfiniteChanllenge.Instance();
                // Restarts whichever mode is active, the infinite challenge or the normal block
                // level.
                if (inChallenge.isInInfinite)
                {
                    inChallenge.Restart();
                }
                else
                {
                    BlockMgr.Instance().Restart();
                }
                RoleMgr.Instance().Restart(true, true);
                CameraMgr.Instance.TweenFollowRole(null);
                // If a preview panel is open, ClickBg is called on it as if its background had
                // been tapped.
                PreviewUI previewUI = UIMgr.Instance().GetUI<PreviewUI>(EnumsUI.PreviewUI);
                if (previewUI != null)
                {
                    previewUI.ClickBg();
                }
                CloseSelf<SettingMain>();
            });

            btnUserProto.onClick.AddListener(() =>
            {
                Application.OpenURL("http://studio.example/agreement_cn.html");
            });

            btnPrivacyProto.onClick.AddListener(() =>
            {
                Application.OpenURL("http://studio.example/privacypolicy_cn.html");
            });

            btnContact.onClick.AddListener(() =>
            {
                Application.OpenURL("http://studio.example");
            });

            // The stored value is the slider value plus one, so off (0) saves 1 and on (1) saves
            // 2; OnOpen maps a stored 1 back to 0 and anything else to 1.
            sliderShake.GetComponent<SliderExt>().pointerUp = () =>
            {
                UpdateSliderShake();
                SimpleStorage.Instance().SetFloat(vibrate, sliderShake.value + 1);
            };

            sliderMusic.GetComponent<SliderExt>().pointerUp = () =>
            {
                UpdateSliderMusic();
                // Only a full 1 counts as on, and effect volume and background music switch
                // together.
                if (sliderMusic.value == 1)
                {
                    //音效
                    AudioMgr.Instance.AdjustAllEffVolume(1);
                    //音乐
                    AudioMgr.Instance.PlayBGM();
                }
                else
                {
                    //音效
                    AudioMgr.Instance.AdjustAllEffVolume(0);
                    //音乐
                    AudioMgr.Instance.StopBGM();
                }
                SimpleStorage.Instance().SetFloat(bgmVolume, sliderMusic.value + 1);
            };

            // Index changes are only logged.
            options.onValueChanged.AddListener((int index) =>
            {
                Debug.Log("language:" + index.ToString());
            });
            // 初始化下拉菜单的值
            options.options.Clear();
            for (int i = 0; i < _listNames.Count; i++)
            {
                Dropdown.OptionData op = new Dropdown.OptionData();
                op.text = (_listNames[i]);
                options.options.Add(op);
            }
            options.captionText.text = "";
        }
        public override void OnOpen(params object[] param)
        {
            // Freezes scaled time while the panel is open; OnClose sets it back to 1.
            Time.timeScale = 0;
            _nameText.text = DbMgr.Instance().ReadMyName();
            _id.text = "10000100";//占位的假数据
            // Any stored value other than 1 opens the switch as on.
            sliderShake.value = SimpleStorage.Instance().GetFloat(vibrate) == 1 ? 0 : 1;
            // InitLastValue must follow each value set in code, so the SliderExt tap toggle starts
            // from the loaded state rather than snapping back.
            sliderShake.GetComponent<SliderExt>().InitLastValue();
            sliderMusic.value = SimpleStorage.Instance().GetFloat(bgmVolume) == 1 ? 0 : 1;
            sliderMusic.GetComponent<SliderExt>().InitLastValue();
            UpdateSliderShake();
            UpdateSliderMusic();
            // With no PreviewUI open, the panel counts as in-level: the button group sits at y 0,
            // home, restart, continue and the first title show, and the name group hides. With a
            // preview open, the group drops by 200, and the name group and second title show
            // instead.
            bool isInLevel = UIMgr.Instance().GetUICounts(EnumsUI.PreviewUI) <= 0;
            _btnGroup.anchoredPosition = new Vector2(0, isInLevel ? 0 : -200);
            nameGroup.gameObject.SetActive(!isInLevel);
            _title1.SetActive(isInLevel);
            _title2.SetActive(!isInLevel);
            btnHome.gameObject.SetActive(isInLevel);
            btnRestart.gameObject.SetActive(isInLevel);
            btnContinue.gameObject.SetActive(isInLevel);
            UpdateCountry();
        }

        public void UpdateCountry()
        {
            string country = DbMgr.Instance().ReadMyCountry();
            // Strips the first and last characters before the sprite lookup, so a stored "xaby"
            // becomes "ab". The stored string needs at least two characters, or these calls throw.
            country = country.Substring(1, country.Length - 1);
            country = country.Remove(country.Length - 1, 1);
            _country.sprite = ResMgr.Instance().GetImgLoadRes(country);
        }

        void UpdateSliderShake()
        {
            // Value 1 shows ON with one handle sprite; any other value shows OFF with the other.
            string str = (sliderShake.value == 1 ? "dil_kdlsn" : "dil_hdanh");
            _sliderShakeText.text = sliderShake.value == 1 ? "ON" : "OFF";
            _shakeSliderHandle.sprite = ResMgr.Instance().GetImgLoadRes(str);
        }

        void UpdateSliderMusic()
        {
            string str = (sliderMusic.value == 1 ? "dil_kdlsn" : "dil_hdanh");
            _sliderMusicText.text = sliderMusic.value == 1 ? "ON" : "OFF";
            _musicSliderHandle.sprite = ResMgr.Instance().GetImgLoadRes(str);
        }

        public override void OnClose()
        {
            base.OnClose();
            Time.timeScale = 1;
        }
        public override void OnDispose()
        {
            base.OnDispose();
        }
    }
}
