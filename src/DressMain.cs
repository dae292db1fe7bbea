/*
 * Runs the dress-up screen. On open it hides the PreviewUI passed in, keeps a pooled hidden copy
 * of the player's role in _lastRole as the last confirmed dress, moves the camera, and shows a
 * large rotatable preview role (_myRole) beside a scroll list. Each list item wears one option of
 * the chosen tab. Tapping an item applies that option to the preview and to the live role;
 * _lastRole changes only through the wear button. CheckRefreshList restores the live role from
 * _lastRole before it rebuilds the list, and closing restores it again. The wear button's action
 * is rebuilt for each selection from the item's unlock type and the "dressState" flag in
 * SimpleStorage.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TaltaNex
{
    //装扮界面
    public class DressMain : BaseUI
    {
        /// <summary>
        /// Preview role shown in the right panel. It is popped from the UI pool in ShowMyself,
        /// turned by dragging, and replaced by ChangeUIRole when a character is picked.
        /// </summary>
        private Role _myRole;//除主角，其他角色刷新 右侧roleFile
        /// <summary>
        /// Camera height used while this screen is open; _cameraDegree keeps its default 0 for the
        /// same tween.
        /// </summary>
        private int _cameraHeight = 15;//摄像机高度
        private int _cameraDegree;
        /// <summary>
        /// Camera height and degree from OnOpen's parameters, restored by the camera tween in
        /// OnClose.
        /// </summary>
        private int _preCameraHeight;
        private int _preCameraDegree;
        /// <summary>
        /// Far-off position used to park roles out of view.
        /// </summary>
        private Vector3 _hidePos = Vector3.one * 6000;
        /// <summary>
        /// Hidden pooled role holding the last confirmed dress; UpdateWearingBtn compares the live
        /// role's ids against it.
        /// </summary>
        private Role _lastRole;
        //ui
        public Text numGold;//金币数量
        public Button btnDress;//装扮按钮-顶部，标题
        public Button btnRole;//角色按钮-顶部，标题
        public Button btnClose;//关闭按钮
        //right
        public Button btnHead;
        public Button btnFace;
        public Button btnNeck;
        public Button btnSkin;
        public Button btnWeapon;
        public Button btnWear;
        public Button btnWearing;
        public Image desc;
        public GameObject btnDresses;
        /// <summary>
        /// Item panels are parented under the first child of this scroll view's viewport.
        /// </summary>
        public ScrollRect list;//滑动区域
        //event
        private BtnExt _btnRoleExt;
        private BtnExt _btnDressExt;
        /// <summary>
        /// Action run by btnWear, reassigned by UpdateWear and the unlock methods each time
        /// UpdateWearingBtn runs.
        /// </summary>
        private Action btnWearFunc;
        //drop
        private EnumDressPart _mainType; //主分类 装扮或角色
        private EnumDressPart _subType; //次类别
        /// <summary>
        /// Tab last refreshed; CheckRefreshList skips a press of the same tab. It is reset to skin
        /// on close and dispose, so the dress tab press in the next OnOpen is not skipped.
        /// </summary>
        private EnumDressPart _lastTypeName; //上次类别
        private Text _btnDesc;
        private Text _btnText;
        private Image _btnImg;
        private Transform _vedio;
        /// <summary>
        /// Pooled list items, returned to the pool by RecycleList.
        /// </summary>
        private List<Role> _list;//左侧滑动列表对象roleFile 
        private PreviewUI ui;
        /// <summary>
        /// Mouse x at the moment the preview was pressed.
        /// </summary>
        private float _startX; //每次点击事件的坐标
        /// <summary>
        /// Rest rotation of every role; a drag adds half the pixel distance as yaw, e.g. dragging
        /// 100 px left gives -180 + 50 = -130.
        /// </summary>
        private Vector3 _startAngle = new Vector3(0, -180, 0);
        /// <summary>
        /// Only element 1 is read here, as the pool key for _lastRole.
        /// </summary>
        private string[] materialPath = new string[] { "Face", "Dog", "Frog", "Monkey" };
        /// <summary>
        /// True between pointer down and pointer up on the preview; Update rotates only while it is
        /// set.
        /// </summary>
        private bool _enableRotate;
        /// <summary>
        /// Holds the old preview while ChangeUIRole swaps it, so it can be returned to the pool
        /// afterwards.
        /// </summary>
        private Role _tempRole;
        /// <summary>
        /// Item last highlighted; its panel shrinks back to 0.8 when another item is selected.
        /// </summary>
        private Role _lastClickRole;
        /// <summary>
        /// The one highlight effect, created on first use and moved between item panels.
        /// </summary>
        private Transform _curSelected;
        /// <summary>
        /// Set false at the end of the first CheckRefreshList.
        /// </summary>
        private bool _firstRefresh = true;
        public DressMain() : base("DressMain")
        {
            _list = new List<Role>();
        }
        /// <summary>
        /// The overlay canvas is set before the data and events are initialised; the role camera is
        /// initialised last.
        /// </summary>
        protected override void OnInit()
        {
            _canvas.renderMode = RenderMode.ScreenSpaceOverlay;

            InitData();
            InitEvent();

            CameraMgr.Instance.InitRoleCamera();
        }

        /// <summary>
        /// Rotates the preview to follow the mouse's horizontal distance from the press point.
        /// </summary>
        void Update()
        {
            if (!_enableRotate)
            {
                return;
            }
            var movePos = _startX - Input.mousePosition.x;
            _myRole.SetRotation(_startAngle + new Vector3(0, movePos / 2, 0));
        }
        /// <summary>
        /// Starts on the dress tab with head selected and caches the wear button's child text,
        /// image and video marker, found by name.
        /// </summary>
        void InitData()
        {
            _mainType = EnumDressPart.dress;
            _subType = EnumDressPart.head;
            _btnDesc = btnWear.transform.Find("desc").GetComponent<Text>();
            _btnText = _btnDesc.transform.Find("btnDesc").GetComponent<Text>();
            _vedio = btnWear.transform.Find("vedio");
            _btnImg = _btnDesc.GetComponentInChildren<Image>();
        }
        /// <summary>
        /// param[0] must be the PreviewUI and param[1] and param[2] boxed ints; unboxing any other
        /// type throws.
        /// </summary>
        public override void OnOpen(params object[] param)
        {
            // Pooled only once and kept across opens.
            if (!_lastRole)
                _lastRole = ObjPool.Instance().PopItem<Role>(materialPath[1]);
            Role curRole = RoleMgr.Instance().GetMyRole();

            // Passes the live role and _lastRole to RoleMgr.ChangeRole, then parks _lastRole out
            // of sight.
            RoleMgr.Instance().ChangeRole(curRole, ref _lastRole, false);
            _lastRole.SetPos(_hidePos);
            Vector3 pos = curRole.GetTransform().position;
            // Camera moves to 12 units past the role on z; OnClose moves it back to 6.
            CameraMgr.Instance.TweenCameraPos(new Vector3(pos.x, pos.y, pos.z + 12), _cameraHeight, _cameraDegree, Consts.cameraMoveTime);
            _preCameraHeight = (int)param[1];
            _preCameraDegree = (int)param[2];
            ui = (PreviewUI)param[0];
            ui.gameObject.SetActive(false);

            // Selects the dress tab button before the list is built.
            btnDress.Select();
            // Must run before the simulated tab press, because CheckRefreshList updates _myRole's
            // dress on its first run.
            ShowMyself();
            // Simulates pressing the dress tab so the list builds on open; while _firstRefresh is
            // set, CheckRefreshList skips restoring and rebuilding the role.
            _btnDressExt.pointerDown();
            RefreshGold();
            // The banner ad is removed while this screen is open and loaded again in OnClose.
            SDKMgr.Instance().DestroyBannerAd();
        }
        /// <summary>
        /// Drops any tried-on items by restoring the live role from _lastRole, then returns the
        /// camera and shows the PreviewUI again.
        /// </summary>
        public override void OnClose()
        {
            base.OnClose();
            RoleMgr.Instance().ChangeRole(_lastRole, true);
            Vector3 pos = RoleMgr.Instance().GetMyRole().GetTransform().position;
            CameraMgr.Instance.TweenCameraPos(new Vector3(pos.x, pos.y, pos.z + 6), _preCameraHeight, _preCameraDegree, Consts.cameraMoveTime);
            ui.gameObject.SetActive(true);
            ui = null;
            _lastTypeName = EnumDressPart.skin;
            RecycleMySelf();
            SDKMgr.Instance().LoadExpressBannerAd();
        }
        public override void OnDispose()
        {
            base.OnDispose();
            _lastTypeName = EnumDressPart.skin;
            RecycleList();
            RecycleMySelf();
        }
        //金币总量
        public void RefreshGold()
        {
            // Shows the stored gold total as plain text, with no scrolling animation.
            numGold.text = DbMgr.Instance().ReadMyRoleData(EnumRoleData.GOLD).ToString();
        }
        /// <summary>
        /// Builds the preview as a UI copy of the live role's model, wearing all its dress ids.
        /// </summary>
        private void ShowMyself()
        {
            var role = RoleMgr.Instance().GetMyRole();
            _myRole = UIMgr.Instance().PopUIObj<Role>(role.GetPath());
            _myRole.UpdateAllDress(role.GetDressIds(), false);
            InitMyselfParams();

        }
        /// <summary>
        /// Returns the preview to the UI pool; _myRole stays null until ShowMyself or a character
        /// pick sets it again.
        /// </summary>
        private void RecycleMySelf()
        {
            UIMgr.Instance().PushUIObj(_myRole);
            _myRole = null;
        }
        /// <summary>
        /// Sets up drag rotation and layout for the current preview. Press kills running tweens so
        /// the return tween cannot fight the drag. Release tweens back to the rest angle over 0.5
        /// s.
        /// </summary>
        private void InitMyselfParams()
        {
            var roleFile = _myRole.GetPannelCls();
            _myRole.SetPointerDown(() =>
            {
                _myRole.GetTransform().DOKill();
                _startX = Input.mousePosition.x;
                _enableRotate = true;
            });
            _myRole.SetPointerUp(() =>
            {
                _myRole.GetTransform().DORotate(_startAngle, 0.5f);
                _enableRotate = false;
            });
            var trans = roleFile.GetTrans();
            trans.SetParent(transform.GetChild(0));
            _myRole.SetPos(_hidePos);
            // The preview panel is 400 x 400 and the model is scaled 800, against 450 for list
            // items.
            trans.GetComponent<RectTransform>().sizeDelta = new Vector2(400, 400);
            InitRoleUIObj(_myRole);
            _myRole.SetScale(new Vector3(800, 800, 800));
        }
        private void OnRefreshList()
        {
            // Only the dress and Charac main types build a list; any other value leaves the list
            // unchanged.
            if (_mainType == EnumDressPart.dress)
                OnRefreshDressList();
            else if (_mainType == EnumDressPart.Charac)
                OnRefreshRoleList();
        }
        private void OnRefreshDressList()
        {
            btnDresses.SetActive(true);
            RecycleList();
            // Skin and face are material swaps; head, neck and weapon are prefabs.
            if (_subType == EnumDressPart.skin || _subType == EnumDressPart.face)
                OnRefreshMaterial();
            else //其他都做预制体处理
                OnRefreshPrefab();
            UpdateDesc();
        }
        /// <summary>
        /// Builds three items from the "role0" to "role2" values, with dress buttons and the
        /// description hidden. The item matching _lastRole's Charac id gets the highlight.
        /// </summary>
        private void OnRefreshRoleList()
        {
            btnDresses.SetActive(false);
            RecycleList();
            int selectedId = _lastRole.GetDressId(_mainType);
            for (int i = 0; i < 3; i++)
            {
                var role = UIMgr.Instance().PopUIObj<Role>(Enums.Instance().GetValue("role" + i));//角色目前是3个
                role.SetDressId(EnumDressPart.Charac, i);
                InitListUIObj(role);
                if (selectedId == i)
                    GenSelectedEffect(role);
            }
            desc.gameObject.SetActive(false);
        }
        //材质处理
        private void OnRefreshMaterial()
        {
            var skinCfgSub = SkinConfig.GetItems(_subType);
            var name = _lastRole.GetName();
            if (skinCfgSub == null)
            {
                skinCfgSub = SkinConfig.GetItems(name);
            }
            // With no config the list stays empty.
            if (skinCfgSub == null) return;
            int selectedId = _lastRole.GetDressId(_subType);
            for (int i = 0; i < skinCfgSub.Count; i++)
            {
                var role = UIMgr.Instance().PopUIObj<Role>(_lastRole.GetPath());
                if (_subType == EnumDressPart.face)
                    role.UpdateFace(i, false);
                else
                    role.UpdateSkin(i, false);
                InitListUIObj(role);
                if (selectedId == i)
                    GenSelectedEffect(role);
            }
        }
        //预制体处理
        private void OnRefreshPrefab()
        {
            // The weapon tab uses weaponR; configs are stored under weapon, while dress ids are
            // still read with weaponR.
            var sub = _subType == EnumDressPart.weaponR ? EnumDressPart.weapon : _subType;
            var accessoryCfgSub = AccessoryConfig.GetItems(sub);
            if (accessoryCfgSub == null) return;
            int selectedId = _lastRole.GetDressId(_subType);
            for (int i = 0; i < accessoryCfgSub.Count; i++)
            {
                var role = UIMgr.Instance().PopUIObj<Role>(_lastRole.GetPath());
                // Only head, neck and weaponR are applied to items; other categories keep their
                // pooled look.
                if (_subType == EnumDressPart.head)
                    role.UpdateHead(i, false);
                else if (_subType == EnumDressPart.neck)
                    role.UpdateNeck(i, false);
                else if (_subType == EnumDressPart.weaponR)
                    role.UpdateWeaponR(i, false);
                InitListUIObj(role);
                if (selectedId == i)
                    GenSelectedEffect(role);
            }
        }
        //注：左侧滑动列表会加载role，role又会加载panel，panel是列表item背景板
        private void InitListUIObj(Role roleCls)
        {
            roleCls.GetPannel().SetParent(list.viewport.transform.GetChild(0));
            InitRoleUIObj(roleCls);
            float posScale = 450;
            roleCls.SetPos(new Vector3(0, 0, 0));
            roleCls.SetScale(new Vector3(posScale, posScale, posScale));
            roleCls.SetPannelScale(Vector3.one * 0.8f);
            roleCls.SetPointerDown(() =>
            {
            });
            roleCls.SetPointerUp(() =>
            {
                roleCls.SetPannelScale(Vector3.one);
                if (_mainType == EnumDressPart.dress)
                {
                    // Applies the id to the preview and the live role but not to _lastRole, so the
                    // wear button can still tell tried from worn.
                    _myRole.ExcuteDressFunc(_subType, roleCls.GetDressId(_subType), false);
                    RoleMgr.Instance().GetMyRole().ExcuteDressFunc(_subType, roleCls.GetDressId(_subType), false);
                }
                else
                {
                    // Character pick: swaps the preview to the picked model, copies its Charac id,
                    // re-hooks dragging and pools the old preview. It then changes the live role
                    // to match.
                    _tempRole = _myRole;
                    _myRole = RoleMgr.Instance().ChangeUIRole(_myRole, roleCls.GetPath());
                    _myRole.SetDressId(EnumDressPart.Charac, roleCls.GetDressId(EnumDressPart.Charac));
                    InitMyselfParams();
                    UIMgr.Instance().PushUIObj(_tempRole);
                    _tempRole = null;
                    RoleMgr.Instance().ChangeRole(roleCls, false);
                }
                GenSelectedEffect(roleCls);
                UpdateWearingBtn();
            });
            _list.Add(roleCls);
        }
        /// <summary>
        /// Lazily pops the effect and uses the popped object's parent as its root. Each call moves
        /// it onto the given panel and resets its scale and position, shrinks the previous pick to
        /// 0.8 and enlarges this one.
        /// </summary>
        private void GenSelectedEffect(Role roleCls)
        {
            if (_curSelected == null)
            {
                _curSelected = UIMgr.Instance().PopUIObj("DressSelected").transform.parent;
                _curSelected.name = "effect";
            }
            _curSelected.gameObject.SetActive(true);
            _curSelected.SetParent(roleCls.GetPannel());
            var trans = _curSelected.GetComponent<RectTransform>();
            trans.localScale = Vector3.one;
            trans.anchoredPosition = Vector2.zero;
            if (_lastClickRole != null)
                _lastClickRole.SetPannelScale(Vector3.one * 0.8f);
            roleCls.SetPannelScale(Vector3.one);
            _lastClickRole = roleCls;
        }
        /// <summary>
        /// Tab and category presses both come here. For example, going from the dress tab to head,
        /// typeName head differs from _lastTypeName dress: the live role is restored from
        /// _lastRole, the list is rebuilt, and the preview copies the live dress. isForce rebuilds
        /// even when the type is unchanged.
        /// </summary>
        private void CheckRefreshList(EnumDressPart typeName, bool isForce = false)
        {
            if (typeName == _lastTypeName && !isForce)
            {
                return;
            }
            if (!_firstRefresh)
            {
                // Undoes items tried on in the previous tab; skipped on the first run, where
                // OnOpen has just set the role.
                RoleMgr.Instance().ChangeRole(_lastRole, true);
            }           
            OnRefreshList();
            UpdateWearingBtn();
            // Returning to the dress tab rebuilds the preview from the live role's path, which a
            // character pick may have changed.
            if (typeName == EnumDressPart.dress && !_firstRefresh)
            {
                RecycleMySelf();
                ShowMyself();
            }
            else
            {
                _myRole.UpdateAllDress(RoleMgr.Instance().GetMyRole().GetDressIds(), false);
            }
            _firstRefresh = false;
            _lastTypeName = typeName;
        }
        /// <summary>
        /// Pools items in reverse order and hides the effect, which is parented under one of their
        /// panels.
        /// </summary>
        private void RecycleList()
        {
            for (int i = _list.Count - 1; i >= 0; i--)
                UIMgr.Instance().PushUIObj(_list[i]);
            if (_curSelected != null)
                _curSelected.gameObject.SetActive(false);
            _list.Clear();
        }
        /// <summary>
        /// Resets a role to the rest angle and its panel to unit scale.
        /// </summary>
        private void InitRoleUIObj(Role roleCls)
        {
            roleCls.SetRotation(_startAngle);
            roleCls.GetPannelCls().GetTrans().localScale = Vector3.one;
        }
        private void UpdateDesc()
        {
            // The description image key comes from the category name through Enums.
            desc.sprite = ResMgr.Instance().GetImgLoadRes(Enums.Instance().GetValue(_subType.ToString()));
            desc.gameObject.SetActive(true);
        }
        //更新装扮按钮状态
        private void UpdateWearingBtn()
        {
            EnumDressPart subType = _subType;
            if (_mainType == EnumDressPart.Charac)
                subType = EnumDressPart.Charac;

            int myId = RoleMgr.Instance().GetMyRole().GetDressId(subType);//当前正在使用的服装ID
            int lastId = _lastRole.GetDressId(subType);//当前选择的服装ID

            //是否正在使用  是则显示正在使用，否则显示穿戴
            bool isWearing = (lastId == myId && lastId != -1);
            btnWear.gameObject.SetActive(!isWearing);
            btnWearing.gameObject.SetActive(isWearing);
            UpdateBtnFuncAndImg(subType, myId);
        }
        //令穿戴按钮功能和图片更新正确
        private void UpdateBtnFuncAndImg(EnumDressPart subType, int id)
        {
            // A flag of 1 means unlocked; the unlock actions below write it. The button's marker,
            // texts and text position are reset each call, since a previous item may have changed
            // them.
            int state = SimpleStorage.Instance().GetInt("dressState" + subType.ToString() + id);
            _vedio.gameObject.SetActive(false);
            _btnDesc.enabled = true;
            _btnImg.enabled = false;
            _btnText.rectTransform.anchoredPosition = new Vector2(0, 170);
            // Characters and unlocked items skip the unlock step; each unlocked non-character item
            // shown adds 1 to mission3 progress.
            if (state == 1 || subType == EnumDressPart.Charac)
            {
                if (subType != EnumDressPart.Charac)
                {
                    MissionMgr.Instance().PushMissionProgress(missionIndex.mission3, 1);
                }
                UpdateWear(subType, id);
                return;
            }
            // Sprite for items still locked; UpdateWear sets its own sprite for Default.
            btnWear.image.sprite = ResMgr.Instance().GetImgLoadRes("dil_kspdann");
            EnumUnlockType type = GetItemType(subType, id, out int cost);
            switch (type)
            {
                case EnumUnlockType.Default:
                    UpdateWear(subType, id);
                    break;
                case EnumUnlockType.Vedio:
                    UpdateVedio(subType, id, cost);
                    break;
                case EnumUnlockType.Login:
                    UpdateLogin(subType, id, cost);
                    break;
                case EnumUnlockType.Level:
                    UpdateLevel(subType, id, cost);
                    break;
                case EnumUnlockType.Gold:
                    UpdateGold(subType, id, cost);
                    break;
                case EnumUnlockType.Fragment:
                    UpdateFragment(subType, id, cost);
                    break;
            }
        }
        //返回物品的解锁类型 及花费
        private EnumUnlockType GetItemType(EnumDressPart subType, int id, out int cost)
        {
            // Skin is looked up by the preview's name and the other categories by category. When
            // that returns null, the accessory config is used, with weaponR mapped to weapon. id
            // indexes the list directly, so it must be in range.
            EnumUnlockType targetType;
            IList<SkinSub> skinCfgSub;
            if (subType == EnumDressPart.skin)
            {
                skinCfgSub = SkinConfig.GetItems(_myRole.GetName());
            }
            else
            {
                skinCfgSub = SkinConfig.GetItems(subType);
            }
            if (skinCfgSub != null)
            {
                targetType = (EnumUnlockType)skinCfgSub[id].type;
                cost = skinCfgSub[id].cost;
            }
            else
            {
                subType = subType == EnumDressPart.weaponR ? EnumDressPart.weapon : subType;
                var accessoryCfgSub = AccessoryConfig.GetItems(subType);
                targetType = (EnumUnlockType)accessoryCfgSub[id].type;
                cost = accessoryCfgSub[id].cost;
            }
            return targetType;
        }
        //更新视频解锁状态
        private void UpdateVedio(EnumDressPart subType, int id, int cost)
        {
            _vedio.gameObject.SetActive(true);
            int vedioTimes = SimpleStorage.Instance().GetInt("vedioState" + subType.ToString() + id);
            _btnText.text = "观看视频";
            _btnDesc.text = "观看视频" + (cost - vedioTimes) + "次后解锁皮肤";
            btnWearFunc = () =>
            {
                SDKMgr.Instance().LoadRewardAd(()=> 
                {
                    int newVedioTimes = vedioTimes + 1;
                    if (newVedioTimes >= cost)//解锁
                        SimpleStorage.Instance().SetInt("dressState" + subType.ToString() + id, 1);
                    SimpleStorage.Instance().SetInt("vedioState" + subType.ToString() + id, newVedioTimes);
                    UpdateWearingBtn();
                });              
            };
        }
        //更新每日登陆解锁状态
        private void UpdateLogin(EnumDressPart subType, int id, int cost)
        {
            // The day count is read when the button is built, not when it is pressed.
            var _accumulateDay = SimpleStorage.Instance().GetInt(prefName.accumulateDay.ToString());
            _btnDesc.text = "累计登录" + cost + "天后解锁";
            _btnText.text = _accumulateDay + "/" + cost;
            btnWearFunc = () =>
            {
                if (_accumulateDay < cost)
                {
                    UIMgr.Instance().Open<Notify>("Notify", "登录天数不足");
                    return;
                }
                SimpleStorage.Instance().SetInt("dressState" + subType.ToString() + id, 1);
                UpdateWearingBtn();
            };
        }
        //更新通过关卡解锁状态
        private void UpdateLevel(EnumDressPart subType, int id, int cost)
        {
            // The current level is parsed from a string; a non-numeric value makes int.Parse
            // throw.
            int curLv = int.Parse(DbMgr.Instance().GetCurLv());
            _btnDesc.text = "通过关卡" + cost + "后解锁";
            _btnText.text = curLv + "/" + cost;
            btnWearFunc = () =>
            {
                if (curLv < cost)
                {
                    UIMgr.Instance().Open<Notify>("Notify", "未通过关卡");
                    return;
                }
                SimpleStorage.Instance().SetInt("dressState" + subType.ToString() + id, 1);
                UpdateWearingBtn();
            };
        }
        //更新金币解锁状态
        private void UpdateGold(EnumDressPart subType, int id, int cost)
        {
            // Gold is read when the button is built. The coin image replaces the description, and
            // the text shifts 50 right to make room. Example: cost 500 with 800 gold stores 300
            // and broadcasts 800.
            int curGold = DbMgr.Instance().ReadMyRoleData(EnumRoleData.GOLD);
            _btnDesc.text = "需要金币" + cost;
            _btnDesc.enabled = false;
            _btnImg.enabled = true;
            _btnImg.sprite = ResMgr.Instance().GetImgLoadRes("dil_jb 1");
            _btnText.text = cost + "";
            _btnText.rectTransform.anchoredPosition = new Vector2(50, 170);
            btnWearFunc = () =>
            {
                if (curGold < cost)
                {
                    UIMgr.Instance().Open<Notify>("Notify", "金币不足");
                    return;
                }
                // Deducts gold, tells listeners the old total so the counter scrolls from it, then
                // marks the item unlocked.
                DbMgr.Instance().SetMyRoleData(EnumRoleData.GOLD, curGold - cost);
                EventMgr.Instance().Broadcast("UpdateGold", curGold);
                SimpleStorage.Instance().SetInt("dressState" + subType.ToString() + id, 1);
                UpdateWearingBtn();
            };
        }
        //更新碎片解锁状态
        private void UpdateFragment(EnumDressPart subType, int id, int cost)
        {
            // Progress counts against the fragment1 counter in SimpleStorage.
            _btnDesc.text = "累计碎片" + cost + "后解锁";
            _btnDesc.enabled = false;
            int curFragment = SimpleStorage.Instance().GetInt(prefName.fragment1.ToString());
            _btnImg.enabled = true;
            _btnImg.sprite = ResMgr.Instance().GetImgLoadRes("dl_sp");
            _btnText.text = curFragment + "/" + cost;
            _btnText.rectTransform.anchoredPosition = new Vector2(50, 170);
            btnWearFunc = () =>
            {
                if (curFragment < cost)
                {
                    UIMgr.Instance().Open<Notify>("Notify", "碎片不足");
                    return;
                }
                SimpleStorage.Instance().SetInt("dressState" + subType.ToString() + id, 1);
                UpdateWearingBtn();
            };
        }
        //更新穿戴状态 使用
        private void UpdateWear(EnumDressPart subType, int id)
        {
            //设置穿戴时的按钮响应方法
            btnWearFunc = () =>
            {
                // Confirms the dress by passing the preview and _lastRole to ChangeRole, parks
                // _lastRole again, and forces a refresh so the button switches to in-use even when
                // the tab is unchanged.
                RoleMgr.Instance().ChangeRole(_myRole, ref _lastRole,false);
                _lastRole.SetPos(_hidePos);
                CheckRefreshList(subType, true); //更新按钮状态 防止按钮状态不是穿着状态
            };
            btnWear.image.sprite = ResMgr.Instance().GetImgLoadRes("dil_zbanls");
            _btnDesc.enabled = false;
            _btnText.text = "";
        }
        #region 初始化事件
        /// <summary>
        /// The two tab buttons share one bool array and use indices 0 and 1; they act on pointer
        /// down instead of onClick. The gold listener scrolls the counter from the broadcast value.
        /// </summary>
        void InitEvent()
        {
            btnWearing.onClick.AddListener(() =>
            {
                UIMgr.Instance().Open<Notify>("Notify", "使用中");
            });
            EventMgr.Instance().AddListener("UpdateGold", _uiname,
                (object[] param) =>
                {
                    Utils.ScrollNum(numGold, (int)param[0]);
                });
            btnClose.onClick.AddListener(() =>
            {
                CloseSelf<DressMain>();
            });
            bool[] btnSelected = new bool[2];

            //装扮按钮
            _btnDressExt = btnDress.GetComponent<BtnExt>();
            _btnDressExt.SetBtnSelected(btnSelected);
            _btnDressExt.SetIndex(0);
            _btnDressExt.pointerDown = () =>
            {
                _mainType = EnumDressPart.dress;
                CheckRefreshList(_mainType);
            };
            //角色按钮
            _btnRoleExt = btnRole.GetComponent<BtnExt>();
            _btnRoleExt.SetBtnSelected(btnSelected);
            _btnRoleExt.SetIndex(1);
            _btnRoleExt.pointerDown = () =>
            {
                _mainType = EnumDressPart.Charac;
                CheckRefreshList(_mainType);
            };
            btnHead.onClick.AddListener(() =>
            {
                _subType = EnumDressPart.head;
                CheckRefreshList(_subType);
            });
            btnFace.onClick.AddListener(() =>
            {
                _subType = EnumDressPart.face;
                CheckRefreshList(_subType);
            });
            btnNeck.onClick.AddListener(() =>
            {
                _subType = EnumDressPart.neck;
                CheckRefreshList(_subType);
            });
            btnSkin.onClick.AddListener(() =>
            {
                _subType = EnumDressPart.skin;
                CheckRefreshList(_subType);
            });
            btnWeapon.onClick.AddListener(() =>
            {
                _subType = EnumDressPart.weaponR;
                CheckRefreshList(_subType);
            });
            // Runs whatever action the last UpdateWearingBtn set up.
            btnWear.onClick.AddListener(() =>
            {
                btnWearFunc();
            });
        }
        #endregion
    }
}
