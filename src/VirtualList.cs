/*
 * Shows a long list in a ScrollRect with a few reusable item views. GenList sets the content
 * height to list.Count * itemHeight, makes up to _virtualRow clones of the template, binds rows 0
 * to _count - 1 and then runs OnScroll. OnScroll runs on every scroll change: it moves each view
 * whose row has left the viewport by _count rows and rebinds it through Render, which also calls
 * itemRenderer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TaltaNex
{
    /// <summary>
    /// 虚拟列表，挂在ScrollRect上。content下名为"item"的子物体是隐藏的模板；
    /// 只生成填满viewport的item数(ceil(viewport/itemHeight)+1)，滚动时移出视口的item挪到另一端重新绑定渲染。
    /// 显示第k行的item名为"item{k}"。
    /// </summary>
    public class VirtualList : MonoBehaviour
    {
        public Action<int, VirtualListItem> itemRenderer;

        private ScrollRect _scroll;
        private VirtualListItem _template;
        private List<VirtualListItem> _items = new List<VirtualListItem>();
        private IList _list;
        private int _virtualRow;//填满viewport的item数
        private int _count;//当前用到的item数
        private float _itemHeight;

        public void GenList(IList list)
        {
            // Setup runs only on the first call, so later GenList calls rebind without adding
            // another scroll listener.
            if (_scroll == null)
            {
                _scroll = GetComponent<ScrollRect>();
                _template = _scroll.content.Find("item").GetComponent<VirtualListItem>();
                _scroll.onValueChanged.AddListener(OnScroll);
            }
            _list = list;
            RectTransform content = _scroll.content;
            float viewHeight = _scroll.viewport.rect.height;
            _itemHeight = _template.GetComponent<RectTransform>().rect.height;
            content.sizeDelta = new Vector2(content.sizeDelta.x, list.Count * _itemHeight);
            // Example: a viewport of 450 and items 100 high give ceil(4.5) + 1 = 6 views.
            _virtualRow = (int)Math.Ceiling(viewHeight / _itemHeight) + 1;
            _count = Math.Min(list.Count, _virtualRow);
            while (_items.Count < _count)
            {
                GameObject obj = Instantiate(_template.gameObject, content);
                obj.SetActive(true);
                VirtualListItem newItem = obj.GetComponent<VirtualListItem>();
                newItem.Init(this);
                _items.Add(newItem);
            }
            for (int i = 0; i < _items.Count; i++)
            {
                // Views left over from a longer list are hidden, not destroyed, and come back on a
                // later GenList.
                _items[i].gameObject.SetActive(i < _count);
                if (i < _count)
                {
                    _items[i].SetIndex(i, 0, list.Count * _itemHeight, _virtualRow);
                    Render(_items[i], i);
                }
            }
            OnScroll(Vector2.zero);
        }

        //移出视口的item挪到另一端（挪过去仍在视口外就不挪），当前行号在Data.index
        void OnScroll(Vector2 value)
        {
            float top = _scroll.content.anchoredPosition.y;
            float bottom = top + _scroll.viewport.rect.height;
            for (int i = 0; i < _count; i++)
            {
                VirtualListItem item = _items[i];
                int row = item.Data.index;
                // Example: with 6 views 100 high, top 250 and bottom 750, row 1 ends at 200, above
                // the top, and row 7 starts at 700, inside the view, so that view becomes row 7.
                // The loops allow a jump of several screens in one event.
                while ((row + 1) * _itemHeight <= top && (row + _count) * _itemHeight < bottom && row + _count < _list.Count)
                {
                    item.SubPos(_count);
                    row += _count;
                }
                while (row * _itemHeight >= bottom && (row - _count + 1) * _itemHeight > top && row - _count >= 0)
                {
                    item.AddPos(_count);
                    row -= _count;
                }
                // Only views that changed rows are rebound.
                if (row != item.Data.index)
                {
                    Render(item, row);
                }
            }
        }

        void Render(VirtualListItem item, int row)
        {
            item.name = "item" + row;
            item.BindData(new VirtualListItemData(_list[row], row));
            if (itemRenderer != null)
            {
                itemRenderer(row, item);
            }
        }
    }
}
