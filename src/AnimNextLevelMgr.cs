/*
 * Plays the level-change transition: the fog object is shown, the camera tweens up to the
 * next-level height and angle, and once it arrives the board and the role are rebuilt out of view.
 * One second later the camera tweens back to follow the role and the fog is hidden again. The fog
 * is instantiated only on first use and reused afterwards.
 */
using UnityEngine;
using DG.Tweening;

namespace TaltaNex
{
    public class AnimNextLevelMgr
    {
        private GameObject _cloud;
        static AnimNextLevelMgr _instance;
        public static AnimNextLevelMgr Instance()
        {
            if (_instance == null)
            {
                _instance = new AnimNextLevelMgr();
            }
            return _instance;
        }

        public void PlayAnim()
        {
            GenCloud();
            CameraMgr.Instance.TweenUp(() =>
            {
                BlockMgr.Instance().Restart();
                RoleMgr.Instance().Restart(true);
                Scheduler.Instance.ScheduleOnce(() =>
                {
                    CameraMgr.Instance.TweenFollowRole(() =>
                    {
                        RecycleCloud();
                    });
                }, 1);
            });
        }

        private void GenCloud()
        {
            if (_cloud == null)
            {
                _cloud = GameObject.Instantiate(ResMgr.Instance().GetPrefabLoadRes("Fog"));
                _cloud.transform.SetParent(MapNode.instance.BlocksNode);
                _cloud.transform.localEulerAngles = Vector3.up * 180;
            }
            _cloud.SetActive(true);
        }

        void RecycleCloud()
        {
            _cloud.SetActive(false);
        }
    }

}
