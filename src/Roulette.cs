/*
 * Runs a ten-slot prize wheel: each draw picks a slot by weighted random from LuckConfig rates,
 * grants that slot's reward at once, decrements the stored draw count and spins the wheel to an
 * angle inside that slot's 36-degree range. Draw counts live in SimpleStorage under drawTimes, and
 * while the count is below Consts.drawTimes a rewarded ad must finish before drawing. _isRotating
 * blocks overlapping spins and is cleared when the tween completes or the screen closes.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace TaltaNex
{
    public class Roulette : BaseUI
    {
        public Button bg;
        public RectTransform pointer;
        public RectTransform plane;
        public Button btnStart;
        public Button btnStartGray;
        public GameObject imgAd;
        private bool _isRotating;
        /// <summary>
        /// Ten slots of 36 degrees cover the full circle.
        /// </summary>
        private const int perAngle = 36;

        private List<ItemRoulette> _itemRoulettes = new List<ItemRoulette>();
        private List<Action> _itemFunc = new List<Action>();

        // 转盘奖励率
        private float[] _rate = new float[10];

        /// <summary>
        /// Full turns added before the stop angle, giving at least -3600 degrees of spin.
        /// </summary>
        private int rotations = 10;

        public Roulette() : base(EnumsUI.Roulette)
        {
        }

        protected override void OnInit()
        {
            InitEvent();
            InitDrawRate();
            for (int i = 1; i < _rate.Length + 1; i++)
            {
                // Items are numbered from 1, so slot i in _rate maps to itemRoulette i+1.
                _itemRoulettes.Add(plane.Find("plane/itemRoulette" + i.ToString()).GetComponent<ItemRoulette>());
            }
        }

        void InitEvent()
        {
            btnStartGray.onClick.AddListener(() => { UIMgr.Instance().Open<Notify>(EnumsUI.Notify, "无转动次数"); });
            bg.onClick.AddListener(() => { CloseSelf<Roulette>(); });
            btnStart.onClick.AddListener(() =>
            {
                int times = SimpleStorage.Instance().GetInt(prefName.drawTimes.ToString());
                if (times <= 0)
                {
                    return;
                }

                // A count at or above Consts.drawTimes draws for free; any lower positive count
                // needs a rewarded ad first.
                if (times < Consts.drawTimes)
                {
                    //加载广告
                    SDKMgr.Instance().LoadRewardAd(() =>
                    {
                        Draw();
                    });
                    return;
                }

                Draw();
            });
        }

        public override void OnOpen(params object[] param)
        {
            int times = SimpleStorage.Instance().GetInt(prefName.drawTimes.ToString());
            btnStartGray.gameObject.SetActive(times <= 0);
            imgAd.SetActive(times > 0 && times < Consts.drawTimes);
            // Resetting to zero makes every spin start from the same reference angle.
            plane.eulerAngles = Vector3.zero;
            for (int i = 0; i < _rate.Length; i++)
            {
                _itemRoulettes[i].Init(i);
            }
        }

        void Draw()
        {
            if (_isRotating)
            {
                return;
            }

            btnStartGray.gameObject.SetActive(true);
            imgAd.SetActive(false);
            plane.DOKill(false);
            _isRotating = true;
            int index = GetRandomIndex();
            //必定转动整圈 + 停止位置
            float rotation = rotations * -360 + GetRandomRotation(index);
            // The reward and the new count are saved before the spin starts, so closing mid-spin
            // keeps both.
            _itemRoulettes[index].GetRewards();
            int curTimes = SimpleStorage.Instance().GetInt(prefName.drawTimes.ToString()) - 1;
            SimpleStorage.Instance().SetInt(prefName.drawTimes.ToString(), curTimes);

            // FastBeyond360 makes the tween turn through the full multi-turn angle rather than the
            // shortest path.
            plane.DORotate(new Vector3(0, 0, rotation), Consts.LuckyDrawTime, RotateMode.FastBeyond360).SetEase(Ease.OutCirc).onComplete = () =>
            {
                btnStartGray.gameObject.SetActive(curTimes <= 0);
                imgAd.SetActive(curTimes > 0 && curTimes < Consts.drawTimes);
                _isRotating = false;
                _itemRoulettes[index].PlayEffect();
            };
        }

        float GetRandomRotation(int index)
        {
            // Integer Random.Range excludes the max, so for index 2 the offset is 72 to 107 and
            // the result -54 to -89 degrees.
            return 18 - Random.Range(index * perAngle, (index + 1) * perAngle);
        }

        int GetRandomIndex()
        {
            // An integer from 1 to 100; the first slot whose running rate total exceeds it wins,
            // e.g. rates 10 and 20 map 1-9 to slot 0 and 10-29 to slot 1, and slot 0 is the
            // fallback when the value is not below the total.
            int random = Random.Range(1, 101);
            float rate = 0;
            for (int i = 0; i < _rate.Length; i++)
            {
                rate += _rate[i];
                if (random < rate)
                {
                    return i;
                }
            }

            return 0;
        }

        void InitDrawRate()
        {
            for (int i = 0; i < _rate.Length; i++)
            {
                _rate[i] = LuckConfig.GetItems(i).rate;
            }
        }

        public override void OnClose()
        {
            base.OnClose();
            // DOKill(false) stops the spin without completing it, so onComplete never runs and the
            // rotating flag is reset here instead.
            plane.DOKill(false);
            _isRotating = false;
        }

        public override void OnDispose()
        {
            base.OnDispose();
        }
    }
}
