/*
 * Builds and keeps the grid of blocks for the current level. GenBlockMap fills a row-to-column map
 * with blocks found in the level prefab or popped from the object pool, and ClearBlockMap returns
 * them, so Restart runs the two in that order. Grid size and lookups go through GetMatrixLen and
 * GetBlockMap, which switch to the infinite challenge's size and map when that mode is on.
 * Neighbour windows from GetSurroundIndex drive bomb counts, bomb markers and flag hints around a
 * cell or the player's role, and GetBlockPos turns indices into world positions.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security;
using System.Text;

namespace TaltaNex
{
    public  class BlockMgr
    {
        /// <summary>
        /// Spacing used by GetOffset: one step beyond the grid edge is blockSize times blockScale.
        /// </summary>
        private float size = Consts.blockSize;
        public string curLv { get; set; }
        private float scale = Consts.blockScale;
        /// <summary>
        /// Read when neighbours are refreshed: true shows bomb markers, and in infinite mode it
        /// also widens the refresh window by one cell on each side.
        /// </summary>
        [HideInInspector]
        public bool isShowBomb = false;
        private GameObject curMap;
        private float offsetX;
        private float offsetZ;
        private List<Block> beginBlocks = new List<Block>();
        private List<Block> endBlocks = new List<Block>();
        /// <summary>
        /// Keyed by row, then column; GetBlockMap returns this map only outside infinite mode.
        /// </summary>
        Dictionary<int, Dictionary<int, Block>> _blockMap = new Dictionary<int, Dictionary<int, Block>>();
        static BlockMgr _instance;
        string curLevelKey = prefName.curLevel.ToString();
        public static BlockMgr Instance()
        {
            if (_instance == null)
            {
                _instance = new BlockMgr();
            }
            return _instance;
        }
        public void GenBlockMap()
        {
            curLv = DbMgr.Instance().GetCurLv();
            // The level prefab comes from the pool under the key level plus the number, for
            // example level3, and ClearBlockMap pushes it back under the same key.
            curMap = ObjPool.Instance().PopItem("level" + curLv);
            curMap.transform.SetParent(MapNode.instance.BlocksNode);
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < GetMatrixLen(); i++)
            {
                if (!_blockMap.ContainsKey(i))
                {
                    _blockMap.Add(i, new Dictionary<int, Block>());
                }
                for (int j = 0; j < GetMatrixLen(true); j++)
                {
                    sb.Append("node/row");
                    sb.Append(i);
                    sb.Append("/col");
                    sb.Append(j);

                    // Cells authored in the prefab are found by path, for example node/row2/col3;
                    // the builder is cleared after each lookup so the next path starts empty.
                    Transform childTs = curMap.transform.Find(sb.ToString());
                    sb.Clear();
                    bool isInMap = childTs != null;
                    // Missing cells are filled with a pooled Cube, and isInLevelMap records which
                    // source was used so clearing and arranging treat the two kinds differently.
                    Block block = isInMap ? childTs.GetComponent<Block>() : ObjPool.Instance().PopItem<Block>("Cube");
                    block.isInLevelMap = isInMap;
                    // Data comes from the BlockData pool and is re-initialised with level, row and
                    // column, since pooled objects keep their old values.
                    BlockData data = DataMgr<BlockData>.Instance().PopData("BlockData");
                    data.Init(int.Parse(curLv), i, j);
                    block.UpdateData(data);

                    // Add throws if the column already exists, so the map must be emptied by
                    // ClearBlockMap before building again, which Restart does.
                    _blockMap[i].Add(j, block);
                }
            }
            ArrangeBlockMap();
        }

        public void ArrangeBlockMap()
        {
            curMap.transform.localPosition = Vector3.zero;
            for (int i = 0; i < GetMatrixLen(); i++)
            {
                for (int j = 0; j < GetMatrixLen(true); j++)
                {
                    // Only pooled cubes are placed here; blocks from the prefab keep the positions
                    // they were authored with.
                    if (!_blockMap[i][j].isInLevelMap)
                    {
                        // 这样算，把关卡的中线定在正中央
                        float posX = j - GetMatrixLen(true) / 2;
                        float posZ = i - GetMatrixLen() / 2;

                        // GetMatrixLen returns float, so the halving is not truncated: with 5
                        // columns, column 0 gets posX -2.5 and column 4 gets 1.5.
                        _blockMap[i][j].transform.localPosition = new Vector3(posX * scale, 0, posZ * scale);
                    }
                }
            }
        }
        public void ClearBlockMap()
        {
            for (int i = 0; i < _blockMap.Count; i++)
            {
                if (_blockMap.ContainsKey(i))
                {
                    for (int j = 0; j < _blockMap[i].Count; j++)
                    {
                        var b = _blockMap[i][j];
                        if (b == null)
                        {
                            continue;
                        }
                        // Pooled cubes go back to the pool, while prefab blocks stay with the
                        // level object and are sunk; both are then reset.
                        if (!b.isInLevelMap)
                        {
                            ObjPool.Instance().PushItem(b);
                        }
                        else
                        {
                            b.Sink();
                        }
                        b.Reset();
                    }
                }
            }
            _blockMap.Clear();
            // Pushed under the key of the level being cleared, since GenBlockMap reassigns curLv
            // only afterwards.
            ObjPool.Instance().PushItem("level" + curLv, curMap);
        }

        public void Next()
        {
            // Nothing happens once the stored level has reached the maximum from LevelConfig;
            // otherwise curLv plus one is stored before the animation starts, and its callback
            // rebuilds the board.
            if (int.Parse(SimpleStorage.Instance().GetString(curLevelKey)) >= LevelConfig.GetMaxLv())
            {
                return;
            }
            SimpleStorage.Instance().SetString(curLevelKey, (int.Parse(curLv) + 1).ToString());
            DbMgr.Instance().UpdateMyInfoIntoRobot();
            AnimNextLevelMgr.Instance().PlayAnim();
        }

        public void Restart()
        {
            ClearBlockMap();
            GenBlockMap();
        }

        List<int> GetSurroundIndex(int row, int col, bool extend = false)
        {
            List<int> index = new List<int>();
            // Widening is one cell and applies only when extend, infinite mode and bomb display
            // are all on.
            var i = extend && InfiniteChanllenge.Instance().isInInfinite && Instance().isShowBomb ? 1 : 0;
            // Returns begin row, begin column, end row and end column, ends exclusive, clamped to
            // the grid; for row 0, column 4 in a 5 by 5 grid that is [0, 3, 2, 5], a 2 by 2 window
            // in the corner.
            index.Add(Mathf.Max(row - 1 - i, 0));
            index.Add(Mathf.Max(col - 1 - i, 0));
            index.Add((int)Mathf.Min(row + 2 + i, GetMatrixLen()));
            index.Add((int)Mathf.Min(col + 2 + i, GetMatrixLen(true)));
            return index;
        }
        public void UpdateSurroundBlocks(int row, int col)
        {
            var numList = GetSurroundIndex(row, col, true);
            int beginRow = numList[0];
            int beginCol = numList[1];
            int endRow = numList[2];
            int endCol = numList[3];
            Dictionary<int, Dictionary<int, Block>> bm = GetBlockMap();
            // Scans rows 0 through endRow and every column, so cells outside the window, flagged
            // cells and the centre cell get their bomb display cleared; ContainsKey guards the row
            // equal to the grid height.
            for (int i = 0; i < endRow + 1; i++)
            {
                for (int j = 0; j < GetMatrixLen(true); j++)
                {
                    bool inReach = i >= beginRow && i < endRow && j >= beginCol && j < endCol;
                    if (bm.ContainsKey(i) && bm[i].ContainsKey(j))
                    {
                        if ((row == i && col == j) || (!inReach || bm[i][j].IsFlag()))
                        {
                            bm[i][j].ClearBombShow();
                            continue;
                        }
                        // Cells inside the window have their bomb count recomputed before the
                        // display is set.
                        updateCertainBlock(i, j);
                        if (isShowBomb)
                        {
                            bm[i][j].ShowBomb();
                        }
                        else
                        {
                            bm[i][j].ClearBombShow();
                        }
                    }
                }
            }
        }
        public void updateCertainBlock(int row, int col)
        {
            var numList = GetSurroundIndex(row, col);
            int beginRow = numList[0];
            int beginCol = numList[1];
            int endRow = numList[2];
            int endCol = numList[3];
            int count = 0;
            Dictionary<int, Dictionary<int, Block>> bm = GetBlockMap();
            // Counts bombs in the window around the cell, which includes the cell itself, so a
            // bomb cell counts itself.
            for (int i = beginRow; i < endRow; i++)
            {
                for (int j = beginCol; j < endCol; j++)
                {
                    if (bm[i][j].GetData().type == EnumBlockType.bomb)
                    {
                        count++;
                    }
                }
            }
            bm[row][col].UpdateOutlook(row, col, count);
        }

        /// <summary>
        /// 根据行与列获取BlockData对象
        /// </summary>
        /// <param name="row"></param>
        /// <param name="col"></param>
        /// <returns></returns>
        public BlockData GetBlockData(int row, int col)
        {
            var bm = GetBlockMap();
            // A missing row gives null, but the column is read with the dictionary indexer, so a
            // column absent from an existing row throws KeyNotFoundException.
            if (!bm.ContainsKey(row))
            {
                return null;
            }
            if (bm[row][col] == null)
            {
                return null;
            }
            return bm[row][col].GetData();
        }

        public Block GetBlock(int row,int col)
        {
            var bm = GetBlockMap();
            if (!bm.ContainsKey(row))
            {
                return null;
            }
            return bm[row][col];
        }

        public void UpdateBlock(int row, int col, BlockData data)
        {
            GetBlockMap()[row][col].UpdateData(data);
        }

        void GenBeginAndEndBlocks()
        {
            // For each index below the row count, pooled cubes are placed one step before the
            // first row and one step after the last row, using the index as the column.
            for (int i = 0; i < GetMatrixLen(); i++)
            {
                Block beginBlock = ObjPool.Instance().PopItem<Block>("Cube");
                beginBlock.GetObject().transform.localPosition = GetBlockPos(-1, i);
                beginBlocks.Add(beginBlock);

                Block endBlock = ObjPool.Instance().PopItem<Block>("Cube");
                endBlock.GetObject().transform.localPosition = GetBlockPos((int)GetMatrixLen(), i);
                endBlocks.Add(endBlock);
            }
        }

        public void ShowCanFlag()
        {
            SetCanFlag(true);
        }
        public void CancelCanFlag()
        {
            SetCanFlag(false);
        }
        void SetCanFlag(bool isShow)
        {
            // The role position gives the column at index 0 and the row at index 1.
            var my = RoleMgr.Instance().GetMyRolePos();
            List<int> ind = GetSurroundIndex(my[1], my[0]);
            Dictionary<int, Dictionary<int, Block>> bm = GetBlockMap();
            var beginRow = ind[0];
            var beginCol = ind[1];
            var endRow = ind[2];
            var endCol = ind[3];
            for (int m = beginRow; m < endRow; m++)
            {
                for (int n = beginCol; n < endCol; n++)
                {
                    if (isShow)
                    {
                        bm[m][n].ShowCanFlag();
                    }
                    else
                    {

                        bm[m][n].CancelCanFlag();
                    }
                }
            }
        }

        public Vector3 GetBlockPos(int row, int col)
        {
            // Indices are clamped to the grid, then GetOffset adds one block step for each side
            // that was out of range; row -1, column 2 gives the position of block [0][2] moved one
            // step toward negative z.
            return GetBlockMap()[GetNumInRange(row)][GetNumInRange(col, true)].transform.position + GetOffset(row, col);
        }

        public float getBlockX(int col)
        {
            // Reads x from a block in row 0, and getBlockY reads z from a block in column 0, so a
            // lone column or row index gives a world coordinate with the same out-of-range step.
            return GetBlockMap()[0][GetNumInRange(col, true)].transform.position.x + GetOffset(0, col).x;
        }
        public float getBlockY(int row)
        {
            return GetBlockMap()[GetNumInRange(row)][0].transform.position.z + GetOffset(row, 0).z;
        }

        public int GetNumInRange(int num, bool isCol = false)
        {
            // Clamps to 0 through length minus one; with 5 columns, 7 becomes 4 and -2 becomes 0.
            return (int)Mathf.Max(0, Mathf.Min(GetMatrixLen(isCol) - 1, num));
        }

        public bool IsNumInRange(int num,bool isCol = false)
        {
            return num >= 0 && num < GetMatrixLen(isCol);
        }

        public float GetMatrixLen(int lv,bool isCol = false)
        {
            return LevelConfig.GetMatrixLen(lv, isCol);
        }

        public float GetMatrixLen(bool isCol = false)
        {
            InfiniteChanllenge infinite = InfiniteChanllenge.Instance();
            if (infinite.isInInfinite)
            {
                // Infinite mode takes its size from the challenge: width for columns, height for
                // rows.
                return isCol ? infinite.width : infinite.height;
            }
            if (curLv == null || curLv.Length <= 0)
            {
                curLv = "1";
            }
            return GetMatrixLen(int.Parse(curLv), isCol);
        }

        public Vector3 GetOffset(int row, int col)
        {
            float s = size * scale;
            // Each axis is -s below 0, s at or beyond the length, and 0 inside; the offset fields
            // are overwritten on every call.
            offsetX = col < 0 ? -s : col >= GetMatrixLen(true) ? s : 0;
            offsetZ = row < 0 ? -s : row >= GetMatrixLen() ? s : 0;
            return new Vector3(offsetX, 0, offsetZ);
        }

        public void ShowBombs(bool isShow = true)
        {
            var my = RoleMgr.Instance().GetMyRolePos();
            int row = my[1];
            int col = my[0];
            List<int> ind = GetSurroundIndex(row, col);
            var beginRow = ind[0];
            var beginCol = ind[1];
            var endRow = ind[2];
            var endCol = ind[3];
            Dictionary<int, Dictionary<int, Block>> bm = GetBlockMap();
            // Same window logic as UpdateSurroundBlocks, but centred on the role and without
            // widening or recounting.
            for (int m = 0; m < endRow; m++)
            {
                for (int n = 0; n < GetMatrixLen(true); n++)
                {
                    bool isIn = m >= beginRow && m < endRow && n >= beginCol && n < endCol;
                    if ((row == m && col == n) || (!isIn || bm[m][n].IsFlag()))
                    {
                        bm[m][n].ClearBombShow();
                        continue;
                    }
                    if (isShow)
                    {
                        bm[m][n].ShowBomb();
                    }
                    else
                    {
                        bm[m][n].ClearBombShow();
                    }
                }
            }
        }

        Dictionary<int, Dictionary<int, Block>> GetBlockMap()
        {
            InfiniteChanllenge infinite = InfiniteChanllenge.Instance();
            if (!infinite.isInInfinite)
            {
                // All lookups go through here, so in infinite mode they read the challenge's map
                // instead of _blockMap.
                return _blockMap;
            }
            return infinite.GetBlockMap();
        }
    }
}
