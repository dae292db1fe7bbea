using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace TaltaNex
{
    /// <summary>
    /// The character on the role prefabs (Dog, Frog, Monkey). In a level it sits under RoleMgr's
    /// wrapper node, which the step tweens move; in UI lists it sits under its own Panel.
    /// Rotation y: 0 faces up the board (+z), 90 right (+x), 180 down, 270 left.
    /// </summary>
    public class Role : MonoBehaviour
    {
        public MeshRenderer model;
        public MeshRenderer face;
        public Transform head;
        public Transform neck;
        public Transform weaponR;
        [HideInInspector]
        public bool isLive;
        [HideInInspector]
        public bool isAnim;
        /// <summary>
        /// {col, row}. Null until the role is placed on the board.
        /// </summary>
        public int[] pos { get; set; }

        private int _tools;
        private string _path;
        private Animator _animator;
        private PanelExt _panel;
        private Dictionary<EnumDressPart, int> _dressIds;
        private Dictionary<EnumDressPart, GameObject> _worn = new Dictionary<EnumDressPart, GameObject>();
        private static readonly Dictionary<EnumDressPart, EnumRoleData> _dbCols = new Dictionary<EnumDressPart, EnumRoleData>
        {
            {EnumDressPart.Charac, EnumRoleData.CHARAC}, {EnumDressPart.skin, EnumRoleData.SKIN},
            {EnumDressPart.face, EnumRoleData.FACE}, {EnumDressPart.head, EnumRoleData.HEAD},
            {EnumDressPart.neck, EnumRoleData.NECK}, {EnumDressPart.weaponR, EnumRoleData.WEAPONR},
            {EnumDressPart.weaponL, EnumRoleData.WEAPONL},
        };

        public void SetTools(int num) { _tools = num; }
        public int GetTools() { return _tools; }
        public void MinusTools() { _tools--; }

        public void InitPos(int[] newPos)
        {
            pos = new int[] {newPos[0], newPos[1]};
            isLive = true;
            isAnim = false;
        }

        /// <summary>
        /// The wrapper carries the position, so the model itself rests at its local origin.
        /// </summary>
        public void AfterWrapNode()
        {
            transform.localPosition = Vector3.zero;
            transform.localScale = Vector3.one;
        }

        public void PlayWalk(roleDir dir)
        {
            float y = dir == roleDir.up ? 0 : dir == roleDir.right ? 90 : dir == roleDir.down ? 180 : 270;
            SetRotation(new Vector3(0, y, 0));
            Play("walk");
        }
        public void PlayIdle() { Play("idle"); }
        public void PlayWin() { Play("win"); }
        public void PlayDead()
        {
            isLive = false;
            Play("dead");
        }
        void Play(string state)
        {
            if (_animator == null) _animator = GetComponentInChildren<Animator>();
            _animator.Play(state);
        }

        public void SetRotation(Vector3 euler) { transform.localEulerAngles = euler; }
        public void TweenRotation(Vector3 euler, float time)
        {
            transform.DOKill();
            transform.DORotate(euler, time);
        }
        public void SetPos(Vector3 p) { transform.localPosition = p; }
        public void SetScale(Vector3 s) { transform.localScale = s; }

        /// <summary>
        /// The prefab key this role was made from, e.g. "Dog" for "Dog(Clone)".
        /// </summary>
        public string GetPath()
        {
            if (_path == null) _path = gameObject.name.Replace("(Clone)", "").Trim();
            return _path;
        }
        /// <summary>
        /// The role's key in the Skin config.
        /// </summary>
        public string GetName() { return GetPath(); }
        public GameObject GetObject() { return gameObject; }
        public Transform GetTransform() { return transform; }

        #region 装扮
        /// <summary>
        /// The live table of worn ids; Charac starts as the prefab's index among Enums role0..2.
        /// </summary>
        public Dictionary<EnumDressPart, int> GetDressIds()
        {
            if (_dressIds == null)
            {
                _dressIds = new Dictionary<EnumDressPart, int>();
                for (int i = 0; i < 3; i++)
                    if (Enums.Instance().GetValue("role" + i) == GetPath()) _dressIds[EnumDressPart.Charac] = i;
            }
            return _dressIds;
        }
        /// <summary>
        /// -1 when the part was never set.
        /// </summary>
        public int GetDressId(EnumDressPart part)
        {
            int id;
            return GetDressIds().TryGetValue(part, out id) ? id : -1;
        }
        public void SetDressId(EnumDressPart part, int id) { GetDressIds()[part] = id; }

        public void UpdateAllDress(Dictionary<EnumDressPart, int> ids, bool insertDB)
        {
            // A copy, since ids may be this role's own table, which the updates write to.
            foreach (var kv in new List<KeyValuePair<EnumDressPart, int>>(ids))
                ExcuteDressFunc(kv.Key, kv.Value, insertDB);
        }

        public void ExcuteDressFunc(EnumDressPart part, int id, bool insertDB)
        {
            switch (part)
            {
                case EnumDressPart.skin: UpdateSkin(id, insertDB); break;
                case EnumDressPart.face: UpdateFace(id, insertDB); break;
                case EnumDressPart.head: UpdateHead(id, insertDB); break;
                case EnumDressPart.neck: UpdateNeck(id, insertDB); break;
                case EnumDressPart.weaponR: UpdateWeaponR(id, insertDB); break;
                default: Keep(part, id, insertDB); break;
            }
        }

        public void UpdateSkin(int id, bool insertDB)
        {
            var item = Item(SkinConfig.GetItems(GetName()), id);
            if (item != null) model.material = ResMgr.Instance().GetMatLoadRes(item.name);
            Keep(EnumDressPart.skin, id, insertDB);
        }
        public void UpdateFace(int id, bool insertDB)
        {
            var item = Item(SkinConfig.GetItems(EnumDressPart.face), id);
            if (item != null) face.material = ResMgr.Instance().GetMatLoadRes(item.name);
            Keep(EnumDressPart.face, id, insertDB);
        }
        public void UpdateHead(int id, bool insertDB) { Wear(EnumDressPart.head, EnumDressPart.head, head, id, insertDB); }
        public void UpdateNeck(int id, bool insertDB) { Wear(EnumDressPart.neck, EnumDressPart.neck, neck, id, insertDB); }
        /// <summary>
        /// The right hand takes its items from the weapon list.
        /// </summary>
        public void UpdateWeaponR(int id, bool insertDB) { Wear(EnumDressPart.weaponR, EnumDressPart.weapon, weaponR, id, insertDB); }

        /// <summary>
        /// Swaps the accessory on a mount for the config item's prefab; an empty or "none" name
        /// leaves the mount bare.
        /// </summary>
        void Wear(EnumDressPart part, EnumDressPart cfgPart, Transform mount, int id, bool insertDB)
        {
            GameObject old;
            if (_worn.TryGetValue(part, out old) && old != null) Destroy(old);
            _worn.Remove(part);
            var item = Item(AccessoryConfig.GetItems(cfgPart), id);
            if (item != null && !string.IsNullOrEmpty(item.name) && item.name != "none")
            {
                GameObject go = Instantiate(ResMgr.Instance().GetPrefabLoadRes(item.name));
                go.transform.SetParent(mount, false);
                _worn[part] = go;
            }
            Keep(part, id, insertDB);
        }

        void Keep(EnumDressPart part, int id, bool insertDB)
        {
            SetDressId(part, id);
            EnumRoleData col;
            if (insertDB && _dbCols.TryGetValue(part, out col)) DbMgr.Instance().SetMyRoleData(col, id);
        }

        static T Item<T>(IList<T> list, int id) where T : class
        {
            return list != null && id >= 0 && id < list.Count ? list[id] : null;
        }
        #endregion

        #region UI
        /// <summary>
        /// The list panel showing this role: made on first use where the role stood, and the role
        /// is put inside it.
        /// </summary>
        public Transform GetPannel() { return GetPannelCls().GetTrans(); }

        public PanelExt GetPannelCls()
        {
            if (_panel == null)
                _panel = Instantiate(ResMgr.Instance().GetUILoadRes(EnumsUI.Panel)).GetComponent<PanelExt>();
            // Back from the pool, the panel comes out to where the role stands, so a list that
            // takes it puts it last, in the order its items are made.
            if (transform.parent != _panel.transform) _panel.transform.SetParent(transform.parent, false);
            _panel.gameObject.SetActive(true);
            if (transform.parent != _panel.transform) transform.SetParent(_panel.transform, false);
            return _panel;
        }

        /// <summary>
        /// Also called on the last clicked item after the list went back to the pool: that panel
        /// stays where it is.
        /// </summary>
        public void SetPannelScale(Vector3 scale) { (_panel != null ? _panel : GetPannelCls()).SetScale(scale); }
        public void SetPointerDown(Action func) { GetPannelCls().pointerDown = e => func(); }
        public void SetPointerUp(Action func) { GetPannelCls().pointerUp = e => func(); }

        /// <summary>
        /// A role put back in its pool (switched off, or taken out of its panel) takes its panel
        /// off the screen with it, and takes off what it wore: a list item dresses only its part.
        /// </summary>
        void OnDisable()
        {
            if (_panel != null && (!gameObject.activeSelf || transform.parent != _panel.transform))
            {
                _panel.gameObject.SetActive(false);
                foreach (var go in _worn.Values) if (go != null) Destroy(go);
                _worn.Clear();
                _dressIds = null;
            }
        }
        #endregion
    }
}
