/*
 * Shared enums and constants for the game: dress parts, role table columns, stored preference
 * keys, mission slots, tile kinds, facing directions, audio modes, unlock methods and ID check
 * results. It also holds the RankInfo row and the empty IData marker interface.
 */
namespace TaltaNex
{
    //装扮部位，配置按ToString()取
    public enum EnumDressPart
    {
        /// <summary>
        /// No values are given explicitly, so they count from 0 in order: Charac is 0 and weaponR
        /// is 8.
        /// </summary>
        Charac,
        dress,
        skin,
        face,
        head,
        neck,
        weapon,
        weaponL,
        weaponR
    }

    //Role表的列名
    public enum EnumRoleData
    {
        GOLD,
        CHARAC,
        SKIN,
        FACE,
        WEAPONL,
        WEAPONR,
        NECK,
        HEAD,
        NAME
    }

    //PlayerPrefs的key，按ToString()取
    public enum prefName
    {
        country,
        curLevel,
        vibrate,
        bgmVolume,
        verifyID,
        accumulateDay,//累计登录天数
        drawTimes,//抽奖次数
        fragment1,
        lastLoginDay//上次登录的日期 yyyyMMdd
    }

    //任务序号，等于MissionSub.index
    public enum missionIndex
    {
        /// <summary>
        /// As ints these run from mission0 at 0 to mission11 at 11. MissionMgr.GetMission casts one
        /// to int and compares it with Mission.index.
        /// </summary>
        mission0,
        mission1,
        mission2,
        mission3,
        mission4,
        mission5,
        mission6,
        mission7,
        mission8,
        mission9,
        mission10,
        mission11
    }

    //关卡方块类型，points里的int
    public enum EnumBlockType
    {
        /// <summary>
        /// Cast to int these are Flat 0, High 1, bomb 2 and obstacle 3.
        /// </summary>
        Flat,
        High,
        bomb,
        obstacle
    }

    //无限模式生成时的格子类型
    public enum BlockType
    {
        grass,
        bomb
    }

    public enum roleDir
    {
        up,
        down,
        left,
        right
    }

    public enum AudioMode
    {
        now,
        loop
    }

    //部位说明的图片名
    public enum EnumPartDesc
    {
        dil_pf,
        dil_bq,
        dil_sc,
        dil_jb,
        dil_tb
    }

    //皮肤和配饰的解锁方式
    public enum EnumUnlockType
    {
        Default,
        Vedio,
        Login,
        Level,
        Gold,
        Fragment
    }

    //实名验证结果，IDMgr.CheckValid的返回值
    public class EnumVerifyID
    {
        /// <summary>
        /// These are plain int constants rather than an enum, so results compare directly with
        /// ints.
        /// </summary>
        public const int Verify = 0;
        public const int IllegalID = 1;
        public const int NameError = 2;
        public const int AgeLow = 3;
    }

    public interface IData
    {
    }

    //排行榜的一行，DbMgr用out赋值
    public struct RankInfo
    {
        public string ID;
        public string NAME;
        public string COUNTRY;
        public int LEVELS;
        public int RANK;
    }
}
