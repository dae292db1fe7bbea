/*
 * Lazily created singleton that owns the player's role on the block grid. It spawns the role from
 * the object pool, wraps it in one movement node, moves it cell by cell, and resolves the landed
 * cell. RoleMove sends swipe deltas to RoleMoveX or RoleMoveY, which check bounds and obstacles,
 * commit the new grid position at once, and start a 0.75 s linear tween of the wrapper. When the
 * tween completes, AfterMove either checks for arrival at the goal row or checks for a bomb and
 * refreshes nearby blocks. Both outcomes open SummaryUI after a delay. The role's isAnim flag
 * blocks new moves until the running tween finishes.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace TaltaNex
{
    public class RoleMgr
    {
        /// <summary>
        /// Filled on first use by InitDefaultDressId, with all seven dress parts mapped to 0.
        /// </summary>
        private Dictionary<EnumDressPart, int> _defaultDressId;
        /// <summary>
        /// Seconds each one-cell walk tween takes; used on both axes.
        /// </summary>
        private const float stepDur = 0.75f;
        private const int step = 1;
        private int[] myInitPos;
        private Role _myRoleCls;
        /// <summary>
        /// The one wrapper transform that the tweens move. It is created only once in WrapNode and
        /// reused when the role object is swapped, so the role itself is never tweened directly.
        /// </summary>
        private Transform _myRoleNode;
        private static RoleMgr _instance;

        public static RoleMgr Instance()
        {
            if (null == _instance)
            {
                _instance = new RoleMgr();
            }
            return _instance;
        }

        public Role GetMyRole()
        {
            return _myRoleCls;
        }

        /// <summary>
        /// Returns the role's live array, not a copy. Moves replace pos with a new array rather
        /// than writing into it.
        /// </summary>
        public int[] GetMyRolePos()
        {
            return _myRoleCls.pos;
        }

        public void SetMyRole(Role role)
        {
            _myRoleCls = role;
        }

        /// <summary>
        /// Pops a role from the pool by prefab path and parents it under the wrapper. It is placed
        /// at the middle column, in row -1, one row before grid row 0. For example, a grid width of
        /// 9 gives column 9 / 2 = 4 by integer division.
        /// </summary>
        public void InitRoles(string path, bool restartNumTool = true)
        {
            _myRoleCls = ObjPool.Instance().PopItem<Role>(path);
            WrapNode(_myRoleCls.GetObject());
            int[] pos = new int[] {(int)BlockMgr.Instance().GetMatrixLen(true) / 2, -1};
            InitRoleParams(_myRoleCls, _myRoleNode, pos);
            if (restartNumTool)
            {
                // Infinite mode always gives 3 tools. Otherwise the count comes from the level
                // config for the stored current level, which is parsed with int.Parse, so a
                // non-numeric level string throws FormatException.
                int numTools = InfiniteChanllenge.Instance().isInInfinite ? 3 : LevelConfig.GetNumTools(int.Parse(DbMgr.Instance().GetCurLv()));
                _myRoleCls.SetTools(numTools);
                EventMgr.Instance().Broadcast("UpdateTool");
            }
        }

        public void InitMyRoleDress()
        {
        }

        /// <summary>
        /// The dress ids and path are deep-copied before the role goes back to the pool, so the
        /// values used for the new role don't depend on the pooled object. The new role starts at
        /// the start cell and gets the copied dress with false as the second argument, the same
        /// argument ChangeRole passes as insertDB. updateSurround controls whether the blocks
        /// around the start cell are refreshed.
        /// </summary>
        public void Restart(bool updateSurround = true, bool restartNumTool = true)
        {
            Dictionary<EnumDressPart, int> dressIds = (Dictionary<EnumDressPart, int>)Utils.DeepCopy(_myRoleCls.GetDressIds());
            string path = (string)Utils.DeepCopy(_myRoleCls.GetPath());
            ObjPool.Instance().PushItem(_myRoleCls);
            InitRoles(path, restartNumTool);
            _myRoleCls.UpdateAllDress(dressIds, false);
            int[] pos = GetMyRolePos();
            if (updateSurround)
                BlockMgr.Instance().UpdateSurroundBlocks(pos[1], pos[0]);
        }

        /// <summary>
        /// Sets the grid position on the role before AfterWrapNode, then moves the wrapper to the
        /// block's x and z at height 0.5.
        /// </summary>
        public void InitRoleParams(Role role, Transform tf, int[] pos)
        {
            role.InitPos(pos);
            role.AfterWrapNode();
            InitRolePos(tf, pos[0], pos[1]);
        }

        /// <summary>
        /// The larger axis must exceed 100 to count, and equal magnitudes do nothing. For example,
        /// (-150, 40) moves left, (60, 90) does nothing because 90 is not over 100, and a positive
        /// diffY moves up.
        /// </summary>
        public void RoleMove(float diffX, float diffY, Role role)
        {
            if (!role.isLive) return;
            float absX = Mathf.Abs(diffX);
            float absY = Mathf.Abs(diffY);
            float threshold = 100f;
            if (absX > absY && absX > threshold)
            {
                RoleMoveX(diffX < 0, role);
            }
            else if (absX < absY && absY > threshold)
            {
                RoleMoveY(diffY > 0, role);
            }
        }

        public void RoleMoveX(bool isLeft, Role role)
        {
            int newPosX = role.pos[0] + (isLeft ? -1 : 1);
            // Columns stay within 0 to width-1. CheckCanMove also refuses the move while a tween
            // is running or when the target cell is an obstacle.
            if (newPosX < 0 || newPosX >= BlockMgr.Instance().GetMatrixLen(true) || !CheckCanMove(newPosX, role.pos[1], role))
                return;
            role.isAnim = true;
            // The position is committed before the tween starts. BeforeMove's delayed sink and
            // AfterMove therefore both act on the destination cell.
            role.pos = new int[] {newPosX, role.pos[1]};
            role.PlayWalk(isLeft ? roleDir.left : roleDir.right);
            BeforeMove(role);
            // The camera is stepped in the same direction as the role, while the wrapper is
            // tweened.
            CameraMgr.Instance.MoveX(isLeft);
            Tweener tweener = _myRoleNode.DOLocalMoveX(BlockMgr.Instance().getBlockX(newPosX), stepDur);
            tweener.SetEase(Ease.Linear);
            tweener.onComplete = () =>
            {
                role.isAnim = false;
                role.PlayIdle();
                AfterMove(role);
            };
        }

        public void RoleMoveY(bool isUp, Role role)
        {
            int newPosY = role.pos[1] + (isUp ? 1 : -1);
            // Rows run from -1, the start row, up to the grid height itself. That extra row past
            // the last block row is the goal AfterMove looks for. For example, a height of 10
            // allows rows -1 through 10.
            if (newPosY < -1 || newPosY > BlockMgr.Instance().GetMatrixLen(false) || !CheckCanMove(role.pos[0], newPosY, role))
                return;
            role.isAnim = true;
            role.pos = new int[] {role.pos[0], newPosY};
            role.PlayWalk(isUp ? roleDir.up : roleDir.down);
            BeforeMove(role);
            CameraMgr.Instance.MoveZ(isUp);
            // Grid rows map to the local Z axis, while columns map to X in RoleMoveX.
            Tweener tweener = _myRoleNode.DOLocalMoveZ(BlockMgr.Instance().getBlockY(newPosY), stepDur);
            tweener.SetEase(Ease.Linear);
            tweener.onComplete = () =>
            {
                role.isAnim = false;
                role.PlayIdle();
                AfterMove(role);
            };
        }

        /// <summary>
        /// Runs when the step tween completes. A row at or past the grid height goes only to the
        /// arrival check and skips the bomb check and the block refresh. BlockMgr calls take row
        /// then column, the reverse of pos order.
        /// </summary>
        void AfterMove(Role role)
        {
            int newPosX = role.pos[0];
            int newPosY = role.pos[1];
            role.AfterWrapNode();
            if (newPosY >= BlockMgr.Instance().GetMatrixLen(false))
            {
                CheckArrive(role, newPosX, newPosY);
                return;
            }
            CheckRoleBombed(role, newPosX, newPosY);
            BlockMgr.Instance().UpdateSurroundBlocks(newPosY, newPosX);
        }

        void BeforeMove(Role role)
        {
            // Runs 0.3 s into the 0.75 s step. By then role.pos already holds the destination, so
            // the block there sinks and loses its number; a cell with no block is skipped.
            Scheduler.Instance.ScheduleOnce(
                () =>
                {
                    Block b = BlockMgr.Instance().GetBlock(role.pos[1], role.pos[0]);
                    if (b != null)
                    {
                        b.Sink();
                        b.ClearNumber();
                    }
                },
                .3f
                );
        }

        /// <summary>
        /// Builds a UI instance of the new role model wearing the current role's dress, with skin
        /// reset to 0 and Charac taken from the new model. The dictionary from GetDressIds is
        /// modified directly before being applied.
        /// </summary>
        public Role ChangeUIRole(Role roleCls, string newPath)
        {
            Role newRole = UIMgr.Instance().PopUIObj<Role>(newPath);
            Dictionary<EnumDressPart, int> dressIds = roleCls.GetDressIds();
            dressIds[EnumDressPart.skin] = 0;
            dressIds[EnumDressPart.Charac] = newRole.GetDressId(EnumDressPart.Charac);
            newRole.UpdateAllDress(dressIds, false);
            return newRole;
        }

        public void ChangeRole(Role targetRole, bool isInsertDB = true)
        {
            ChangeRole(targetRole, ref _myRoleCls, isInsertDB);
        }

        /// <summary>
        /// Keeps the current role's tool count and grid position, taking the target's position if
        /// the role has none yet. The pooled object is swapped only when the prefab paths differ,
        /// and the ref parameter lets the caller's variable point to the new object. The role is
        /// then turned to 180 degrees on Y, placed on the shared wrapper, and dressed with the
        /// target's ids, with insertDB passed on.
        /// </summary>
        public void ChangeRole(Role targetRole, ref Role role, bool insertDB = false)
        {
            int numTools = role.GetTools();
            int[] pos = role.pos;
            if (null == pos)
            {
                pos = new int[] {targetRole.pos[0], targetRole.pos[1]};
            }
            if (targetRole.GetPath() != role.GetPath())
            {
                ObjPool.Instance().PushItem(role);
                role = ObjPool.Instance().PopItem<Role>(targetRole.GetPath());
                WrapNode(role.GetObject());
            }
            role.pos = pos;
            role.SetTools(numTools);
            role.SetRotation(new Vector3(0f, 180f, 0f));
            InitRoleParams(role, _myRoleNode, pos);
            role.UpdateAllDress(targetRole.GetDressIds(), insertDB);
        }

        void CheckRoleBombed(Role role, int x, int y)
        {
            BlockData bd = BlockMgr.Instance().GetBlockData(y, x);
            // Cells without data and flagged cells never trigger a bomb, even when a bomb lies
            // under the flag.
            if (bd == null || bd.isFlag)
            {
                return;
            }
            if (bd.type == EnumBlockType.bomb)
            {
                AfterBombed(role, BlockMgr.Instance().GetBlock(y, x));
            }
        }

        /// <summary>
        /// Plays the explosion, switches the role to its dead animation and places a pooled Boom
        /// effect 1.55 above the block. After Consts.deadTime the effect goes back to the pool and
        /// SummaryUI opens with false and the role. The other scheduled delegate only returns the
        /// effect.
        /// </summary>
        void AfterBombed(Role role, Block block)
        {
            AudioMgr.Instance.Play("boom");
            role.PlayDead();
            CameraMgr.Instance.TweenFollowRole(3, 30, null);
            GameObject go = ObjPool.Instance().PopItem("Boom");
            Transform tf = go.transform;
            tf.SetParent(block.GetTransform());
            tf.localPosition = new Vector3(0, 1.55f, 0);
            Scheduler.Instance.ScheduleOnce(
                () =>
                {
                    ObjPool.Instance().PushItem("Boom", go);
                    UIMgr.Instance().Open<SummaryUI>("SummaryUI", new object[] {false, role});
                },
                Consts.deadTime,
                () =>
                {
                    ObjPool.Instance().PushItem("Boom", go);
                }
            );
            // Mission progress counts only in infinite mode and only when the block reports its
            // bomb as shown.
            if (block.IsBombShow() && InfiniteChanllenge.Instance().isInInfinite)
            {
                MissionMgr.Instance().PushMissionProgress(missionIndex.mission10);
            }
            // The phone vibrates unless the stored vibrate setting is exactly 1.
            if (SimpleStorage.Instance().GetFloat(prefName.vibrate.ToString()) != 1f)
            {
                Handheld.Vibrate();
            }
        }

        void CheckArrive(Role role, int x, int y)
        {
            // Only the exact goal row counts. RoleMoveY never allows a row past it, and AfterMove
            // sends only rows at or past the height here.
            if (y == BlockMgr.Instance().GetMatrixLen(false))
            {
                AfterArrive(role);
            }
        }

        /// <summary>
        /// A win opens SummaryUI with true after a fixed 1.6 s, while the bomb path waits
        /// Consts.deadTime.
        /// </summary>
        void AfterArrive(Role role)
        {
            CameraMgr.Instance.TweenFollowRole(3, 30, null);
            role.PlayWin();
            Scheduler.Instance.ScheduleOnce(
                () =>
                {
                    UIMgr.Instance().Open<SummaryUI>("SummaryUI", new object[] {true, role});
                },
                1.6f
            );
        }

        /// <summary>
        /// isAnim is the guard that stops overlapping moves. Cells without data count as free, and
        /// only the obstacle type blocks a move.
        /// </summary>
        bool CheckCanMove(int x, int y, Role role)
        {
            BlockData bd = BlockMgr.Instance().GetBlockData(y, x);
            bool isObstacle = bd != null && (bd.type == EnumBlockType.obstacle);
            return (!role.isAnim) && !isObstacle;
        }

        void InitRolePos(Transform tf, int x, int y)
        {
            Vector3 pos = BlockMgr.Instance().GetBlockPos(y, x);
            tf.localPosition = new Vector3(pos.x, .5f, pos.z);
        }

        /// <summary>
        /// The wrapper is built from the Node prefab only when none exists yet. It is then
        /// re-parented under the map's players node, the role object is placed inside it, and the
        /// wrapper is reset to the local origin until InitRoleParams moves it to a cell.
        /// </summary>
        void WrapNode(GameObject obj)
        {
            if (null == _myRoleNode)
            {
                _myRoleNode = GameObject.Instantiate<GameObject>(ResMgr.Instance().GetPrefabLoadRes("Node")).transform;
            }
            _myRoleNode.SetParent(MapNode.instance.PlayersNode);
            obj.transform.SetParent(_myRoleNode);
            _myRoleNode.localPosition = Vector3.zero;
        }

        /// <summary>
        /// Overwrites all seven dress parts in the caller's dictionary with the defaults, which are
        /// all 0.
        /// </summary>
        public void SetAsDefaultDressId(Dictionary<EnumDressPart, int> target)
        {
            InitDefaultDressId();
            target[EnumDressPart.Charac] = _defaultDressId[EnumDressPart.Charac];
            target[EnumDressPart.skin] = _defaultDressId[EnumDressPart.skin];
            target[EnumDressPart.face] = _defaultDressId[EnumDressPart.face];
            target[EnumDressPart.weaponL] = _defaultDressId[EnumDressPart.weaponL];
            target[EnumDressPart.weaponR] = _defaultDressId[EnumDressPart.weaponR];
            target[EnumDressPart.neck] = _defaultDressId[EnumDressPart.neck];
            target[EnumDressPart.head] = _defaultDressId[EnumDressPart.head];
        }

        public int GetDefaultDressId(EnumDressPart part)
        {
            InitDefaultDressId();
            return _defaultDressId[part];
        }

        private void InitDefaultDressId()
        {
            if(null == _defaultDressId)
            {
                _defaultDressId = new Dictionary<EnumDressPart, int>();
                _defaultDressId[EnumDressPart.Charac] = 0;
                _defaultDressId[EnumDressPart.skin] = 0;
                _defaultDressId[EnumDressPart.face] = 0;
                _defaultDressId[EnumDressPart.weaponL] = 0;
                _defaultDressId[EnumDressPart.weaponR] = 0;
                _defaultDressId[EnumDressPart.neck] = 0;
                _defaultDressId[EnumDressPart.head] = 0;
            }
        }

        /// <summary>
        /// Unscheduling first stops pending bomb or arrival callbacks from opening SummaryUI after
        /// leaving. Killing tweens on the wrapper stops AfterMove from firing. MainUI closes while
        /// the infinite flag is still set, so the challenge is not counted as level play time. The
        /// block map is rebuilt before the role restarts because InitRoles reads the grid width.
        /// </summary>
        public void ClickHome()
        {
            Scheduler.Instance.UnScheduleAll();
            RoleMgr.Instance().GetMyRole().transform.parent.DOKill();
            UIMgr.Instance().GetUI<MainUI>("MainUI").CloseSelf<MainUI>();
            InfiniteChanllenge infinite = InfiniteChanllenge.Instance();
            if (infinite.isInInfinite)
            {
                infinite.ClearBlockMap();
                BlockMgr.Instance().GenBlockMap();
            }
            else
            {
                BlockMgr.Instance().Restart();
            }
            // Passing false skips refreshing the blocks around the start cell; the tool count is
            // still reset because restartNumTool keeps its default.
            RoleMgr.Instance().Restart(false);
            UIMgr.Instance().Open<PreviewUI>("PreviewUI", false);
        }
    }
}
