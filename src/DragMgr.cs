/*
 * Keeps a single pooled "DragPic" image as the drag preview, reached through Instance(). The
 * constructor takes it from ObjPool, parents it under MapNode.instance.DragNode and hides it, so
 * both must be ready before the first Instance() call. UpdateImage and Get show the preview, and
 * Recycle moves it back under the drag node at zero position and hides it.
 */
using UnityEngine;

namespace TaltaNex {

    public class DragMgr  {

        static DragMgr _instance;
        GameObject _dragPic;
        Transform _dragTrans;
        RectTransform _dragRecTrans;
        UnityEngine.UI.Image _img;
        public DragMgr()
        {
            _dragPic = ObjPool.Instance().PopItem("DragPic");
            _dragTrans = _dragPic.transform;
            _dragRecTrans = _dragTrans.GetComponent<RectTransform>();
            SetParent(MapNode.instance.DragNode);
            _dragPic.SetActive(false);
            _img = _dragPic.GetComponent<UnityEngine.UI.Image>();
            // Raycasts are turned off so the preview under the pointer does not block UI events
            // meant for what lies beneath it.
            _img.raycastTarget = false;
        }
        public static DragMgr Instance()
        {
            if (_instance == null)
            {
                _instance = new DragMgr();
            }
            return _instance;
        }

        public void UpdateImage(UnityEngine.UI.Image img)
        {
            _dragPic.SetActive(true);
            _img.sprite = img.sprite;
        }

        public void Recycle()
        {
            SetParent(MapNode.instance.DragNode);
            SetPos(Vector2.zero);
            _dragPic.SetActive(false);
        }

        public Transform Get()
        {
            _dragPic.SetActive(true);
            return _dragTrans;
        }
        public void SetPos(Vector2 pos)
        {
            // Sets the world-space position, not anchoredPosition.
            _dragRecTrans.position = pos;
        }

        public void SetParent(Transform parent)
        {
            _dragTrans.SetParent(parent);
        }
    }
}
