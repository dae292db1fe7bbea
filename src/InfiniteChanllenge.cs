/*
 * Builds and tears down the endless-mode grid of width × height blocks. For each row, GenBlockMap
 * picks grass columns that continue a path from the previous row and wander left or right, then
 * adds bomb columns. Each cell is filled with either a Block found in the "Infinite" prefab at
 * node/row{r}/col{c} or a pooled "Cube". _blockMap holds row → column → Block and is what
 * GetBlock, ClearNumbers and ClearBlockMap walk. GenBlockMap adds keys with Add, so it must follow
 * ClearBlockMap, which is the order Restart uses.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

namespace TaltaNex
{

    public class InfiniteChanllenge
    {
        [HideInInspector]
        public int width = 20;
        [HideInInspector]
        public int height = 30;
        [HideInInspector]
        public bool isInInfinite;
        /// <summary>
        /// Integer division spreads these across rows, so 90 / 30 gives 3 bombs per row.
        /// </summary>
        private int bombs = 90;

        private GameObject curMap;
        Dictionary<int, Dictionary<int, Block>> _blockMap = new Dictionary<int, Dictionary<int, Block>>();
        static InfiniteChanllenge _instance;
        public static InfiniteChanllenge Instance()
        {
            if (_instance == null)
                _instance = new InfiniteChanllenge();
            return _instance;
        }

        /// <summary>
        /// 生成方块地图
        /// </summary>
        public void GenBlockMap()
        {
            isInInfinite = true;
            var sb = new StringBuilder();
            // Index 0 holds a row counter, and index 1 holds the column where the path ended. The
            // value -1, -1 means no row has been generated yet.
            var lastnum = new int[] { -1, -1 };
            curMap = ObjPool.Instance().PopItem("Infinite");
            curMap.transform.SetParent(MapNode.instance.BlocksNode);

            System.Random rand = new System.Random();
            for (int row = 0; row < height; row++)
            {
                if (!_blockMap.ContainsKey(row))
                {
                    _blockMap.Add(row, new Dictionary<int, Block>());
                }
                // Maps column to BlockType as an int for this row only. Columns left out get type
                // 0.
                var numChosen = new Dictionary<int, int>();
                InitLastNum(lastnum, numChosen, rand, row);
                GenRowPath(numChosen, lastnum, rand);
                GenBomb(numChosen, rand);
                for (int col = 0; col < width; col++)
                {
                    sb.Append("node/row");
                    sb.Append(row);
                    sb.Append("/col");
                    sb.Append(col);
                    Transform childTs = curMap.transform.Find(sb.ToString());

                    // The builder is reused for every cell, so it is cleared right after each
                    // lookup.
                    sb.Clear();
                   
                    // Cells that exist in the prefab are flagged so that ClearBlockMap sinks them
                    // instead of returning them to the pool.
                    bool inlevel = childTs != null;
                    Block b = inlevel ? childTs.GetComponent<Block>(): ObjPool.Instance().PopItem<Block>("Cube");

                    b.isInLevelMap = inlevel;

                    BlockData data = DataMgr<BlockData>.Instance().PopData("BlockData");
                    int type = 0;
                    if (numChosen.ContainsKey(col))
                    {
                        type = numChosen[col];
                    }
                    data.InitInfinite(row, col, type);
                    b.UpdateData(data);
                    _blockMap[row].Add(col, b);
                }
            }
        }

        /// <summary>
        /// 清空方块地图
        /// </summary>
        public void ClearBlockMap()
        {
            isInInfinite = false;
            // The loops index from 0 to Count - 1, which relies on rows and columns being
            // contiguous from 0, as GenBlockMap builds them.
            for (int i = 0; i < _blockMap.Count; i++)
            {
                if (_blockMap.ContainsKey(i))
                {
                    for (int j = 0; j < _blockMap[i].Count; j++)
                    {
                        if (_blockMap[i][j]!=null)
                        {
                            if (!_blockMap[i][j].isInLevelMap)
                            {
                                ObjPool.Instance().PushItem<Block>(_blockMap[i][j]);
                            }
                            else
                            {
                                _blockMap[i][j].Sink(false);
                            }
                            _blockMap[i][j].Reset();   
                        }
                    }
                }
            }
            _blockMap.Clear();
            // The prefab goes back to the pool only after all its blocks have been handled.
            ObjPool.Instance().PushItem("Infinite", curMap);
        }

        public Block GetBlock(int row, int col)
        {
            Dictionary<int, Dictionary<int, Block>> dic = GetBlockMap();
            if (!dic.ContainsKey(row))
            {
                return null;
            }
            // Only the row is checked, so col must be within 0 to width - 1.
            return dic[row][col];
        }

        public void ClearNumbers(bool keepPassed = false)
        {
            for (int i = 0; i < _blockMap.Count; i++)
            {
                if (_blockMap.ContainsKey(i))
                {
                    for (int j = 0; j < _blockMap[i].Count; j++)
                    {
                        if (_blockMap[i][j]!=null)
                        {
                            // When keepPassed is true, the sunk (walked) blocks keep their numbers.
                            if (!keepPassed || !_blockMap[i][j].IsSink())
                            {
                                _blockMap[i][j].ClearNumber();   
                            }
                        }
                    }
                }
            }
        }

        public void Restart()
        {
            ClearBlockMap();
            GenBlockMap();
        }

        /// <summary>
        /// Draws random columns until it finds one not yet chosen in this row, marks it with type
        /// and returns it. The loop only ends while at least one column is still free.
        /// </summary>
        private int GetRandomNum(Dictionary<int, int> numChosen,System.Random random,int type)
        {
            var num = random.Next(width);

            while (numChosen.ContainsKey(num))
            {
                num = random.Next(width);
            }

            numChosen[num] = type;

            return num;
        }

        /// <summary>
        /// For the first row, a random start column becomes grass. For each later row, the previous
        /// row's final path column becomes grass again, so the path stays connected vertically.
        /// </summary>
        private void InitLastNum(int[] lastNum,Dictionary<int, int> numChosen, System.Random random, int row)
        {
            if (lastNum[0] == -1 && lastNum[1] == -1)
            {
                lastNum[1] = GetRandomNum(numChosen, random, (int)BlockType.grass);
            }
            else
            {
                numChosen[lastNum[1]] = (int)BlockType.grass;
            }
            lastNum[0] = row;
        }

        private void GenBomb(Dictionary<int, int> numChosen, System.Random random)
        {
            for (var j = 0; j < bombs / height; j++)
            {
                GetRandomNum(numChosen, random, (int)BlockType.bomb);
            }
        }

        /// <summary>
        /// Draws 0 to step left, 1 to stop, or 2 to step right, and repeats until it stops or hits
        /// an edge. For example, starting at column 5 with draws 2, 2, 1 marks columns 6 and 7 as
        /// grass and leaves the path end at 7.
        /// </summary>
        private void GenRowPath(Dictionary<int, int> numChosen, int[] lastnum, System.Random random)
        {
            int num = random.Next(3);

            bool _break = DealNum(numChosen,lastnum,num);

            while (num!=1 && !_break)
            {
                num = random.Next(3);
                _break = DealNum(numChosen, lastnum, num);
            }
        }

        private bool DealNum(Dictionary<int, int> numChosen, int[] lastnum, int num)
        {
            switch (num)
            {
                case 0:
                    // At column 0 a left step is impossible, so the row's path ends there.
                    if (lastnum[1] <= 0)
                    {
                        lastnum[0] += 1;
                        return true;
                    }
                    numChosen[lastnum[1] - 1] = (int)BlockType.grass;
                    lastnum[1] -= 1;
                    break;
                case 1:
                    lastnum[0] += 1;
                    return true;
                case 2:
                    // At the last column a right step is impossible, so the row's path ends there.
                    if (lastnum[1] >= width - 1)
                    {
                        lastnum[0] += 1;
                        return true;
                    }
                    numChosen[lastnum[1] + 1] = (int)BlockType.grass;
                    lastnum[1] += 1;
                    break;
            }
            return false;
        }

        public Dictionary<int, Dictionary<int, Block>> GetBlockMap()
        {
            return _blockMap;
        }
    }
}
