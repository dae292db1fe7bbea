/*
 * Map root that publishes itself through the static instance in Awake and, in Start, opens the
 * loading UI at its sorting order.
 */
using UnityEngine;

namespace TaltaNex
{
    /// <summary>
    /// 地图根节点，挂在Map预制体上；游戏从这里打开加载界面。
    /// </summary>
    public class MapNode : MonoBehaviour
    {
        public static MapNode instance;
        public Transform PlayersNode;//角色
        public Transform BlocksNode;//方块地图
        public Transform DragNode;//拖拽图标

        void Awake()
        {
            instance = this;
        }

        void Start()
        {
            UIMgr.Instance().Open<LoadUI>(EnumsUI.LoadUI).SetSortingOrder(Consts.LoadUIOrder);
        }
    }
}
