/*
 * Shared tuning values: object size and sink offset, animation durations, sprite sorting orders,
 * reward amounts, number colours, reference screen size and level-transition settings.
 */
using UnityEngine;

namespace TaltaNex
{
    public static class Consts
    {
        // 所有物体统一的scale和size值
        public const float blockScale = 1f;
        public const float blockSize = 1f;
        public const float blockSink = -0.1f;

        // 移动时长
        public const float moveTime = 0.3f;

        // 人物死亡动画时长
        public const float deadTime = 1.5f;

        // 爆炸证明时间
        public const int showBombTime = 10;

        // 镜头移动动画时长
        public const float cameraMoveTime = 0.6f;

        // 镜头无限模式的移动速度
        public const float cameraInfinitMoveTime = 1.2f;

        // 通关动画时长
        public const float winTime = 1f;

        // 障碍物的排放优先级
        public const int RoleOrder = 2100;

        /// <summary>
        /// Sorting orders rise from Block (2000) to FlagArea (2040) to Text (2050) to Role (2100).
        /// Higher orders draw on top, so roles cover text and text covers blocks.
        /// </summary>
        public const int FlagAreaOrder = 2040;

        public const int TextOrder = 2050;

        public const int BlockOrder = 2000;

        public const int uiBtnShowTime = 1;

        // 渲染顺序
        public const int VerifyOrder = 9999; //验证放在最上层
        public const int TopUIOrder = 9998; //top放在验证的下层
        public const int LoadUIOrder = 9997;
        
        public const int GoldGain = 50;//每次广告获得的金币数

        public const float GoldIncreTime = 1.5f;//金币飞行的动画时长
        
        public const int GoldCollectTime = 1;//金币飞行的动画时长
        
        /// <summary>
        /// These are static fields rather than const because Color is a struct and cannot be a C#
        /// constant. Channels run from 0 to 1.
        /// </summary>
        public static Color numBlue = new Color(0f,0.3804f,1f);
        public static Color numOrange = new Color(1f,0.3059f,0f);
        public static Color numRed = new Color(1f,0.0431f,0f);
        
        /// <summary>
        /// Portrait reference size of 1080 wide by 1920 high.
        /// </summary>
        public const int ScreenHeight = 1920;
        public const int ScreenWidth = 1080;

        public const float LuckyDrawTime = 5f;//抽奖的等待时长

        public const int fixedMission = 6;//固定任务的index

        public const string dressState = "dressState";//试装的状态
        public const string vedioState = "vedioState";//问号拿宝物设置到连续正确后的部分状态

        public const int heightNextLv = 12;//下一关高度增加1.2
        public const int degreeNextLv = 45;//下一关旋转45度
        public const float timeNextLv = 1f;//下一关动画时间
        
        public const int drawTimes = 3;//拼图次数
    }
}
