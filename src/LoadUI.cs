using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TaltaNex
{
    //加载界面
    public class LoadUI : BaseUI
    {
        /// <summary>
        /// Number of progress steps; it also serves as the loop bound and as the index that ends
        /// the sequence.
        /// </summary>
        private const float capacity = 4f;//这里总容量就是4，如果现在有更新任务中有n步子流程，那么这里可以设置为n
        private float[] loadSections = new float[4];
        public Image _progress;//进度条
        /// <summary>
        /// Indicator moved with the fill: it sits (1 - fill) * 750 right of its start x, e.g. fill
        /// 0.6 puts it 300 right.
        /// </summary>
        public RectTransform _nodeEff;
        private Vector2 pos;
        /// <summary>
        /// Set when verification was shown, and passed to PreviewUI.
        /// </summary>
        private bool _helpNotify;
        public LoadUI() : base("LoadUI") { }
        protected override void OnInit()
        {
            InitEvent();
        }
        void InitEvent()
        {
            
        }
        void Update()
        {

        }
        public override void OnOpen(params object[] param)
        {
            _nodeEff.gameObject.SetActive(false);
            // A stored id of 1 means a verified adult; otherwise (0 not verified yet, 2 under 18)
            // VerifyUI is opened with this screen as a parameter, and the progress waits for AfterVerify.
            if (SimpleStorage.Instance().GetInt(prefName.verifyID.ToString()) != 1)
            {
                UIMgr.Instance().Open<VerifyUI>("VerifyUI", this).SetSortingOrder(Consts.VerifyOrder);
                _helpNotify = true;
            }
            else
            {
                AfterVerify();
            }
        }
        /// <summary>
        /// Opens TopUI and PreviewUI first and then starts the bar. The four targets are random,
        /// each drawn from the previous target and a bound that drops by 0.25 per step.
        /// </summary>
        public void AfterVerify()
        {
            _nodeEff.gameObject.SetActive(true);
            pos = new Vector2(_nodeEff.anchoredPosition.x, 0);
            UIMgr.Instance().Open<TopUI>("TopUI").SetSortingOrder(Consts.TopUIOrder);
            UIMgr.Instance().Open<PreviewUI>("PreviewUI", _helpNotify);
            //为每步流程生成随机的进度目标值
            var cur = 1f;
            var rest = 1f;
            for (int i = 0; i < capacity; i++)
            {
                loadSections[i] = (UnityEngine.Random.Range(cur, rest - 0.25f));
                cur = loadSections[i];
                rest -= 0.25f;
            }
            //从第0步流程开始
            TweenProgress(0, 5f);
        }
        /// <summary>
        /// Each step tweens the fill linearly from its current value over one second and chains the
        /// next step when it completes. After the fourth target, one more tween runs, and the
        /// screen closes itself when that finishes.
        /// </summary>
        private void TweenProgress(int index, float times)
        {
            //tween进度条
            Vector2 addPos = Vector2.zero;
            DOTween.To(value =>
            {
                _progress.fillAmount = value;
                addPos.x = (1 - value) * 750;
                _nodeEff.anchoredPosition = pos + addPos;
            }, _progress.fillAmount, index == capacity ? 0 : loadSections[index], 1).SetEase(Ease.Linear)
                .onComplete += () =>
                {
                    if (index == capacity)
                    {
                        CloseSelf<LoadUI>();
                    }
                    else
                        TweenProgress(index + 1, times - 1);
                };
        }
        public override void OnClose()
        {
            base.OnClose();
            // Loads the banner ad once loading ends.
            SDKMgr.Instance().LoadExpressBannerAd();
        }
        public override void OnDispose()
        {
            base.OnDispose();
        }
    }
}
