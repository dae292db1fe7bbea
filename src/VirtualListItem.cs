/*
 * Represents one cell of a virtual list. Init caches the cell's size, SetIndex records its row and
 * column and places it, and AddPos and SubPos shift it by whole rows. BindData attaches a
 * VirtualListItemData holding the content and its index. Init and the position members rely on
 * curRectTransform, which Awake sets from this object.
 */
using UnityEngine;

namespace TaltaNex {

    public class VirtualListItem : MonoBehaviour {
        [HideInInspector]
        public float SizeY { get; private set; }
        [HideInInspector]
        public float SizeX { get; private set; }
        [HideInInspector]
        public int RowIndex { get; private set; }//虚拟列表里的索引 从0开始
        [HideInInspector]
        public int ColIndex { get; private set; }//虚拟列表里的索引 从0开始
        public Vector2 pos {
            get { return curRectTransform.anchoredPosition; }
            set { curRectTransform.anchoredPosition = value; }
        }

        private VirtualList _curList;
        [SerializeField]
        private RectTransform curRectTransform;
        public VirtualListItemData Data;

        private void Awake() {
            curRectTransform = GetComponent<RectTransform>();
        }

        public void Init(VirtualList list) {
            _curList = list;
            // Sizes are cached only here, while GetHeight reads the live rect, so the two can
            // differ if the item is resized later.
            SizeY = curRectTransform.rect.height;
            SizeX = curRectTransform.rect.width;
        }

        public void SetIndex(int rowIndex, int colIndex, float contentSizeY, int virtualRow) {
            RowIndex = rowIndex;
            ColIndex = colIndex;
            // Y drops by SizeY for each row, so row 1 sits one item height below row 0.
            curRectTransform.anchoredPosition = new Vector2(0, (float)(contentSizeY * (1 / virtualRow + 0.5) - SizeY * (rowIndex + 0.5)));
        }

        public void BindData(VirtualListItemData data) {
            Data = data;
        }

        public float GetHeight() {
            return curRectTransform.rect.height;
        }

        /// <summary>
        /// Shifts by whole item heights.
        /// </summary>
        public void AddPos(int rows) {
            pos = new Vector2(pos.x, pos.y + SizeY * rows);
        }

        /// <summary>
        /// Moves down by rows × SizeY, e.g. SizeY 100 and rows 2 lowers y by 200.
        /// </summary>
        public void SubPos(int rows) {
            pos = new Vector2(pos.x, pos.y - SizeY * rows);
        }
    }

    public class VirtualListItemData {
        public object content { get; set; }
        public int index { get; set; }

        public VirtualListItemData(object content, int index) {
            this.content = content;
            this.index = index;
        }
    }
}
