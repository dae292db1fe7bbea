/*
 * Loads LevelInfo JSON into per-level data: two 2D grids (blocks and points) and a tool count.
 * Levels are one-based, so level n reads levels[n-1], and every getter requires updateConfig to
 * have run. GetBlockType casts a points cell to EnumBlockType, and GetBlockDress returns the
 * matching blocks cell.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace TaltaNex
{
    public class LevelMain
    {
        public List<LevelSub> levels;
    }

    public class LevelSub
    {
        public int [,] blocks;
        public int [,] points;
        public int tools;
    }

    public static class LevelConfig
    {
        private static LevelMain _levelConfig;
        
        public static EnumBlockType GetBlockType(int level, int row, int col)
        {
            return (EnumBlockType)_levelConfig.levels[level - 1].points[row, col];
        }
        
        public static int GetBlockDress(int level, int row, int col)
        {
            return _levelConfig.levels[level - 1].blocks[row, col];
        }

        /// <summary>
        /// GetLength(0) counts rows and GetLength(1) counts columns. For a 5×6 grid,
        /// GetMatrixLen(lv) is 5 and GetMatrixLen(lv, true) is 6, both returned as float.
        /// </summary>
        public static float GetMatrixLen(int level, bool isCol=false)
        {
            return _levelConfig.levels[level - 1].blocks.GetLength(isCol?1:0); 
        }
        
        //行数
        public static float GetMatrixLenCol(int level)
        {
            // Gives the same value as GetMatrixLen(level, true): dimension 1 of blocks.
            return _levelConfig.levels[level - 1].blocks.GetLength(1); 
        }

        public static int GetNumTools(int level)
        {
            return _levelConfig.levels[level - 1].tools;
        }

        public static void updateConfig(string jsonPath)
        {
            _levelConfig = JsonConvert.DeserializeObject<LevelMain>(Resources.Load<TextAsset>(jsonPath + "LevelInfo").text);
        }
        
        public static int GetMaxLv(){
            // The count equals the highest valid level number, because levels are one-based.
            return _levelConfig.levels.Count;
        }
    }
}
