/*
 * Fills one leaderboard row from the RankInfo that DbMgr returns for a zero-based rank, and gives
 * the local player's own row a different background.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TaltaNex {
    public class ItemRank : MonoBehaviour {
        public Text rank = null;
        public Text ID = null;
        public Text itemName = null;
        public Text levels = null;
        public Image country = null;
        public Image rankImg = null;
        public Image bg = null;
        private RankInfo _rankInfo;

        public void Init(int _rank) {
            DbMgr.Instance().GetInfoByRank(_rank, out _rankInfo);
            // Only ranks 0 to 2 get a medal image, loaded as rank1 to rank3, and the shown number
            // is always rank + 1.
            rankImg.gameObject.SetActive(_rank < 3);
            if (_rank < 3)
                rankImg.sprite = ResMgr.Instance().GetImgLoadRes("rank" + (_rank + 1));
            country.sprite = ResMgr.Instance().GetImgLoadRes(_rankInfo.COUNTRY);
            rank.text = (_rank + 1).ToString();
            ID.text = _rankInfo.ID;
            itemName.text = _rankInfo.NAME;
            levels.text = _rankInfo.LEVELS.ToString();
            // Picks the other background sprite when the row's ID equals the local role ID.
            string imgName = (_rankInfo.ID == DbMgr.Instance().GetMyRoleID() ? "sl_hdk2" : "sl_hdk1");
            bg.sprite = ResMgr.Instance().GetImgLoadRes(imgName);
        }
    }
}
