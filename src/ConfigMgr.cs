/*
 * Loads the six configuration tables from the Json/ resource path; the static jsonPath initializer
 * runs before InitConfigs even though it is declared after it.
 */
using UnityEngine;


namespace TaltaNex
{
    // 此类用来读取配置文件，如果配置表改动，这边要做对应修改
    public static class ConfigMgr
    {
        public static void InitConfigs()
        {
            MissionConfig.updateConfig(jsonPath);
            LevelConfig.updateConfig(jsonPath);
            BlockNameConfig.updateConfig(jsonPath);
            AccessoryConfig.updateConfig(jsonPath);
            SkinConfig.updateConfig(jsonPath);
            LuckConfig.updateConfig(jsonPath);
        }
        static string jsonPath = "Json/";
    }
}
