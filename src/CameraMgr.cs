/*
 * Drives the scene camera and reads player input. The first touch is routed through a handler
 * table keyed by phase. A touch that begins while no UI is open turns its start-to-end screen
 * offset into a role move, and the one-shot callbacks in touchBeginFunc and afterTouchFunc run at
 * touch start and end. Camera placement puts the camera at a given height and pitch behind a
 * target point, either at once or as linear DOTween moves. Instance is assigned in Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace TaltaNex
{
    public class CameraMgr : MonoBehaviour
    {
        Camera _camera;
        public Camera roleCamera;
        public Light sceneLight;

        [HideInInspector]
        public bool canMove = false;
        Vector3 _initPos;
        Vector3 _lastPos;
        private int _mousePhase = 0;
        public Camera uiCamera;
        Dictionary<int, System.Action<Vector3>> touchFunc = new Dictionary<int, System.Action<Vector3>>();
        private int _cameraHeight = 5;
        private int _cameraDegree = 45;
        public Dictionary<string, System.Action> touchBeginFunc = new Dictionary<string, System.Action>();
        public Dictionary<string, System.Action> afterTouchFunc = new Dictionary<string, System.Action>();
        public static CameraMgr Instance;
        void Awake()
        {
            Instance = this;
            touchFunc.Add((int)TouchPhase.Began, (pos) =>
            {
                OnTouchBegin(pos);
            });
            touchFunc.Add((int)TouchPhase.Moved, (pos) =>
            {
                OnTouchMove(pos);
            });
            touchFunc.Add((int)TouchPhase.Ended, (pos) =>
            {
                OnTouchEnd(pos);
            });
            _camera = gameObject.GetComponent<Camera>();
            // With height 5 and 45 degrees this gives about (0, 3.54, -3.54), placing the camera
            // up and behind the origin along the view angle.
            _initPos = new Vector3(0, _cameraHeight * Mathf.Sin(Mathf.Deg2Rad * _cameraDegree), -_cameraHeight * Mathf.Cos(Mathf.Deg2Rad * _cameraDegree));
            _camera.transform.position = _initPos;
        }

        void Update()
        {
            if (Input.touchCount > 0)
            {
                // Only the first touch is read; phases with no handler, such as Stationary and
                // Canceled, are ignored, and handlers get Input.mousePosition rather than the
                // touch's own position.
                int phase = (int)Input.GetTouch(0).phase;
                if (!touchFunc.ContainsKey(phase))
                {
                    return;
                }
                touchFunc[phase](Input.mousePosition);
            } 
        }

        public void OnTouchBegin(Vector3 pos)
        {
            _lastPos = pos;
            // Whether the swipe may move the role is decided once, at touch start, from the number
            // of open UIs, and kept until the touch ends.
            canMove = UIMgr.Instance().GetUICounts() <= 0 ;
            TouchBegin();
        }

        public void OnTouchMove(Vector3 pos)
        {
        }

        public void OnTouchEnd(Vector3 pos)
        {
            // The move is the total screen offset from touch start to end; OnTouchMove does
            // nothing, so intermediate positions are not used.
            var diffX = pos.x - _lastPos.x;
            var diffY = pos.y - _lastPos.y;
            if (canMove)
            {
                OperateInGame(diffX, diffY);
            }
            AfterTouch();
        }

        void AfterTouch()
        {
            foreach (var v in afterTouchFunc)
            {
                // Each callback runs once and the dictionary is then emptied, so a callback must
                // be registered again for every touch; adding to the same dictionary from inside a
                // callback would break the enumeration.
                afterTouchFunc[v.Key]();
            }
            afterTouchFunc.Clear();
        }

        void TouchBegin()
        {
            foreach (var v in touchBeginFunc)
            {
                touchBeginFunc[v.Key]();
            }
            touchBeginFunc.Clear();
        }

        void OperateInGame(float diffX, float diffY)
        {
            RoleMgr.Instance().RoleMove(diffX, diffY, RoleMgr.Instance().GetMyRole());
        }

        public void SimulateTouch(Vector3 pos)
        {
            // GetButtonDown and GetButtonUp are true only in the frame of the press or release, so
            // this must run in those frames to see them; _mousePhase remembers that the button is
            // held in between.
            if (Input.GetButtonDown("Mouse0"))
            {
                _mousePhase = 1;
                touchFunc[(int)TouchPhase.Began](pos);
            }
            else if (Input.GetButtonUp("Mouse0"))
            {
                _mousePhase = -1;
                touchFunc[(int)TouchPhase.Ended](pos);
            }
            if (_mousePhase == 1)
            {
                // _lastPos is set only at touch start, so Moved fires on every call once the
                // pointer has left the start point.
                var delta = _lastPos - pos;
                if (delta.magnitude > 0)
                {
                    touchFunc[(int)TouchPhase.Moved](pos);
                }
            }
        }

        public void MoveZ()
        {
            MoveZ(true);
        }

        public void MoveZ(bool isUp)
        {
            _camera.transform.DOKill(true);
            var pos = _camera.transform.localPosition;
            // An earlier camera tween is completed first, so the move steps one unit from where
            // that tween ends.
            _camera.transform.DOLocalMoveZ(pos.z + (isUp ? 1 : -1), Consts.cameraMoveTime).SetEase(Ease.Linear);
        }
        public void MoveX(bool isLeft)
        {
            _camera.transform.DOKill(true);
            var pos = _camera.transform.localPosition;
            // As in MoveZ, any running camera tween is completed first; isLeft steps one unit
            // toward negative x.
            _camera.transform.DOLocalMoveX(pos.x + (isLeft ? -1 : 1), Consts.cameraMoveTime).SetEase(Ease.Linear);
        }
        public void SetPos(Vector3 pos, int cameraHeight, int cameraDegree)
        {
            SetRotation(new Vector3(cameraDegree, 0, 0));
            // The offset lies on a circle of radius cameraHeight at the pitch angle, so the camera
            // looks down at pos from that angle; height 10 and 30 degrees give (0, 5, -8.66).
            Vector3 cameraPos = new Vector3(0, cameraHeight * Mathf.Sin(Mathf.Deg2Rad * cameraDegree), -cameraHeight * Mathf.Cos(Mathf.Deg2Rad * cameraDegree));
            _camera.transform.localPosition = pos + cameraPos;
        }

        public void TweenCameraPos(Vector3 pos, int cameraHeight, int cameraDegree, float time = Consts.cameraMoveTime, System.Action callback = null)
        {
            _camera.transform.DOKill(true);
            _camera.transform.DORotate(new Vector3(cameraDegree, 0, 0), time).SetEase(Ease.Linear);
            Vector3 cameraPos = new Vector3(0, cameraHeight * Mathf.Sin(Mathf.Deg2Rad * cameraDegree), -cameraHeight * Mathf.Cos(Mathf.Deg2Rad * cameraDegree));
            // The callback is attached only to the move tween; rotation and move share the same
            // duration and linear ease, so they finish together.
            _camera.transform.DOMove(pos + cameraPos, time).SetEase(Ease.Linear).onComplete = () =>
            {
                if (callback != null)
                {
                    callback();
                }
            };
        }

        public void FollowRole()
        {
            var pos = RoleMgr.Instance().GetMyRole().GetTransform().position;
            SetPos(pos, _cameraHeight, _cameraDegree);
        }
        public void FollowRole(int height, int degree)
        {
            var pos = RoleMgr.Instance().GetMyRole().GetTransform().position;
            SetPos(pos, height, degree);
        }

        public void SetRotation(Vector3 rotation)
        {
            _camera.transform.localEulerAngles = rotation;
        }
        public void TweenFollowRole(System.Action callback = null)
        {
            var pos = RoleMgr.Instance().GetMyRole().GetTransform().position;
            TweenCameraPos(pos, _cameraHeight, _cameraDegree,Consts.cameraMoveTime, callback);
        }
        public void TweenFollowRole(float time,System.Action callback=null)
        {
            var pos = RoleMgr.Instance().GetMyRole().GetTransform().position;
            TweenCameraPos(pos, _cameraHeight, _cameraDegree,time,callback);
        }
        public void TweenFollowRole(int height, int degree, System.Action callback = null)
        {
            var pos = RoleMgr.Instance().GetMyRole().GetTransform().position;
            TweenCameraPos(pos, height , degree, Consts.cameraMoveTime, callback);
        }

        public void TweenUp(System.Action callback)
        {
            var pos = RoleMgr.Instance().GetMyRole().GetTransform().position;
            // Uses the next-level height, pitch and duration constants; AnimNextLevelMgr rebuilds
            // the board from this callback.
            TweenCameraPos(pos, Consts.heightNextLv, Consts.degreeNextLv, Consts.timeNextLv, () =>
            {
                if (callback != null)
                {
                    callback();
                }
            });
        }

        /// <summary>
        /// 这个方法目前主要用来方便判断是否在点击UI，如果移动棋子时移动速度快于UI点击时长，会有问题
        /// </summary>
        /// <returns></returns>
        public bool IsButtonDown()
        {
            // Reads touch 0, so at least one touch must be active when this is called.
            TouchPhase phase = Input.GetTouch(0).phase;
            return phase != TouchPhase.Ended && phase != TouchPhase.Canceled;
        }

        public void InitRoleCamera()
        {
            // The role camera renders into the render texture registered under the name 3dui
            // instead of to the screen.
            roleCamera.targetTexture = AddrMgr.Instance.GetRenderTexture("3dui");
        }

        public void SetLightStr(float strength)
        {
            sceneLight.shadowStrength = strength;
        }
    }
}
