using UnityEngine;
using DG.Tweening;

namespace TaltaNex
{
    /// <summary>
    /// One tile of the board: the pooled "Cube" or a tile authored in a level or the Infinite
    /// prefab. The marks flag, canFlag, select and death are child objects switched on and off.
    /// </summary>
    public class Block : MonoBehaviour
    {
        public GameObject flag;
        public GameObject canFlag;
        public GameObject select;
        public GameObject death;
        /// <summary>
        /// True for a tile of the level prefab, false for a pooled Cube.
        /// </summary>
        [HideInInspector]
        public bool isInLevelMap;

        /// <summary>
        /// Height above the tile's centre at which the number and the bomb stand.
        /// </summary>
        private const float topY = 0.5f;
        private BlockData _data;
        private Number _number;
        private GameObject _bomb;
        private GameObject _look;
        private string _lookKey;
        private bool _canFlag;
        private bool _isSink;
        private float _upY;

        /// <summary>
        /// In a level the tile also takes the look the level config gives its cell.
        /// </summary>
        public void UpdateData(BlockData data)
        {
            _data = data;
            flag.SetActive(data.isFlag);
            if (InfiniteChanllenge.Instance().isInInfinite) return;
            int id = LevelConfig.GetBlockDress(int.Parse(BlockMgr.Instance().curLv), data.pos[0], data.pos[1]);
            BlockNameSub item = BlockNameConfig.GetItems(id);
            string key = item == null ? null : EnumsPrefab.CubeEditor + item.name;
            if (key == _lookKey) return;
            if (_look != null) Destroy(_look);
            _look = null;
            _lookKey = key;
            if (key == null) return;
            _look = Instantiate(ResMgr.Instance().GetPrefabLoadRes(key));
            _look.name = "look";
            _look.transform.SetParent(transform, false);
        }

        public BlockData GetData()
        {
            return _data;
        }

        /// <summary>
        /// Shows how many bombs lie around the cell; 0 shows nothing.
        /// </summary>
        public void UpdateOutlook(int row, int col, int count)
        {
            if (_number != null && _number.id == count) return;
            ClearNumber();
            if (count <= 0) return;
            _number = NumMgr.Instance().Pop(count);
            _number.trans.SetParent(transform, false);
            _number.trans.localPosition = new Vector3(0, topY, 0);
        }

        public void ClearNumber()
        {
            if (_number == null) return;
            NumMgr.Instance().Push(_number);
            _number = null;
        }

        /// <summary>
        /// Lowers a stepped-on tile by Consts.blockSink, once.
        /// </summary>
        public void Sink(bool tween = true)
        {
            if (_isSink) return;
            _isSink = true;
            Vector3 p = transform.localPosition;
            _upY = p.y;
            if (tween)
            {
                transform.DOMove(transform.position + new Vector3(0, Consts.blockSink, 0), Consts.moveTime);
                return;
            }
            transform.localPosition = new Vector3(p.x, _upY + Consts.blockSink, p.z);
        }

        public bool IsSink()
        {
            return _isSink;
        }

        public bool IsFlag()
        {
            return _data != null && _data.isFlag;
        }

        public void PutFlag()
        {
            _data.isFlag = true;
            flag.SetActive(true);
        }

        public void ShowCanFlag()
        {
            _canFlag = true;
            canFlag.SetActive(!IsFlag());
        }

        public void CancelCanFlag()
        {
            _canFlag = false;
            canFlag.SetActive(false);
        }

        /// <summary>
        /// Only a tile marked by ShowCanFlag and not flagged yet takes a flag.
        /// </summary>
        public bool CanFlag()
        {
            return _canFlag && !IsFlag();
        }

        public void ShowSelectEffect()
        {
            select.SetActive(true);
        }

        public void DeselectEffect()
        {
            select.SetActive(false);
        }

        public void ClearSelectEff()
        {
            select.SetActive(false);
        }

        /// <summary>
        /// Puts the bomb model on the tile, only when it holds a bomb.
        /// </summary>
        public void ShowBomb()
        {
            if (_bomb != null || _data == null || _data.type != EnumBlockType.bomb) return;
            _bomb = ObjPool.Instance().PopItem(EnumsPrefab.Bomb);
            _bomb.transform.SetParent(transform, false);
            _bomb.transform.localPosition = new Vector3(0, topY, 0);
        }

        public void ClearBombShow()
        {
            if (_bomb == null) return;
            ObjPool.Instance().PushItem(EnumsPrefab.Bomb, _bomb);
            _bomb = null;
        }

        public bool IsBombShow()
        {
            return _bomb != null;
        }

        public void MarkDeath()
        {
            death.SetActive(true);
        }

        /// <summary>
        /// Gives the data back to its pool and brings the tile back up, bare.
        /// </summary>
        public void Reset()
        {
            if (_data != null) _data.Reset();
            _data = null;
            ClearNumber();
            ClearBombShow();
            _canFlag = false;
            flag.SetActive(false);
            canFlag.SetActive(false);
            select.SetActive(false);
            death.SetActive(false);
            if (!_isSink) return;
            transform.DOKill();
            Vector3 p = transform.localPosition;
            transform.localPosition = new Vector3(p.x, _upY, p.z);
            _isSink = false;
        }

        public GameObject GetObject()
        {
            return gameObject;
        }

        public Transform GetTransform()
        {
            return transform;
        }
    }
}
