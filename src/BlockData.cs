/*
 * Grid cell record holding a {row, col} position, a block type and a flag marker. Reset returns
 * the object to the DataMgr pool under the EnumData.Block key.
 */
using UnityEngine;

namespace TaltaNex
{
    public class BlockData:BaseData
    {
        public int[] pos { get; set; }
        public EnumBlockType type { get; set; }
        public bool isFlag { get; set; }

        public BlockData()
        {
            name = EnumData.Block;
        }
        public override void Reset()
        {
            DataMgr<BlockData>.Instance().PushData(EnumData.Block,this);
        }

        public void Init(int level, int row, int col)
        {
            pos = new int[]{row,col};

            // Reads the type from the level's points grid, so LevelConfig must already be loaded.
            type=LevelConfig.GetBlockType(level, row, col);
            isFlag = false;
        }

        /// <summary>
        /// Used instead of Init when there is no level grid; the raw cell value is passed in.
        /// </summary>
        public void InitInfinite(int row, int col,int _type)
        {
            pos = new int[]{row,col};
            // A bomb cell (BlockType.bomb, 1) gives bomb; any other value gives High.
            type = _type==(int)BlockType.bomb?EnumBlockType.bomb:EnumBlockType.High;
            isFlag = false;
        }
    }

}
