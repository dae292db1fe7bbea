/*
 * Boot component. Awake starts the Pangle ad SDK, creates the role, robot and mission tables, and
 * refreshes robot data from the player's info. It then loads configs, runs daily mission setup and
 * loads the StrUtils word list. Finally it initializes Addressables, and the Map prefab is
 * instantiated only once that completes.
 */
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using ByteDance.Union;

namespace TaltaNex
{
    public class GameStart : MonoBehaviour {

        void Awake()
        {
            // SDK initialization reports back through PangleSDKCallBack, not at this point in
            // Awake.
            Pangle.InitializeSDK(PangleSDKCallBack);
            DbMgr.Instance().CreateRoleTable();            
            DbMgr.Instance().CreateRobotTable();
            DbMgr.Instance().CreateMissionTable();
            // Runs after the robot table is created above, since it updates that table.
            DbMgr.Instance().UpdateMyInfoIntoRobot();//刷新机器人的状态
            ConfigMgr.InitConfigs();
            MissionMgr.Instance().Init();//每日登录：累计天数、抽奖次数、当天任务
            StrUtils.LoadSentiWords();

            Initialize();
        }

        void Initialize()
        {
            var op = Addressables.InitializeAsync();
            // The Map prefab is instantiated only after Addressables initialization has completed.
            op.Completed += handle =>
            {
                Addressables.InstantiateAsync(EnumsPrefab.Map);
            };
        }
        
        private void PangleSDKCallBack(bool success, string message)
        {
            // The ad component is set up whether success is true or false; the result is only
            // logged.
            SDKMgr.Instance().InitAdnative();
            Debug.Log("`````````````````初始化``````"+success + "-----" + message);
        }
    }
}
