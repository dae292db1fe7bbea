/*
 * Shows the ranking list and the player's own entry. The list holds 100 placeholder rankData rows,
 * and only each row's index reaches ItemRank; the player's rank, id, name, level count and country
 * come from DbMgr's rank data and the stored country.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TaltaNex
{
    /// <summary>
    /// Pairs a list position with a display name for one ranking row; RankUI sets the name to
    /// "rank:" plus the index.
    /// </summary>
    public class rankData
    {
        public int index;
        public string name;

        public rankData(int index, string name)
        {
            this.index = index;
            this.name = name;
        }
    }

    public class RankUI : BaseUI
    {
        public VirtualList list;
        public Text rank;
        public Image rankImg;
        public Text id;
        public Text myName;
        public Image country;
        public Text levels;
        public Button bgClick;
        private RankInfo _rankInfo;

        public RankUI() : base(EnumsUI.RankUI)
        {
        }

        protected override void OnInit()
        {
            InitEvent();
        }

        void InitEvent()
        {
            bgClick.onClick.AddListener(() => { CloseSelf<RankUI>(); });
            // Only the row index is passed on; the rankData content is not read here.
            list.itemRenderer = (index, item) => { item.GetComponent<ItemRank>().Init(index); };
        }

        public override void OnOpen(params object[] param)
        {
            DbMgr.Instance().ReadMyRankData(out _rankInfo);

            List<rankData> lst = new List<rankData>();
            for (int i = 0; i < 100; i++)
            {
                lst.Add(new rankData(i, "rank:" + i.ToString()));
            }

            list.GenList(lst);

            UpdateMyInfo();
        }

        void UpdateMyInfo()
        {
            // RANK is zero-based: 0 to 2 show the sprites "rank1" to "rank3", and the text adds
            // one, e.g. RANK 0 shows 1.
            rankImg.gameObject.SetActive(_rankInfo.RANK < 3);
            if (_rankInfo.RANK < 3)
            {
                rankImg.sprite = ResMgr.Instance().GetImgLoadRes("rank" + (_rankInfo.RANK + 1).ToString());
            }

            rank.text = (_rankInfo.RANK + 1).ToString();
            id.text = _rankInfo.ID;
            myName.text = _rankInfo.NAME;
            levels.text = _rankInfo.LEVELS.ToString();
            string country_name = SimpleStorage.Instance().GetString(prefName.country.ToString());
            // The stored country is wrapped in single quotes; dropping the first and last
            // character gives the flag sprite name.
            country_name = country_name.Substring(1, country_name.Length - 1);
            country_name = country_name.Remove(country_name.Length - 1, 1);
            country.sprite = ResMgr.Instance().GetImgLoadRes(country_name);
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
