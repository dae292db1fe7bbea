/*
 * Lets the player drag a flag icon from the UI onto 3D blocks. Begin drag freezes camera movement,
 * lights up the flaggable blocks and attaches the shared drag image. Each drag step moves that
 * image and raycasts from the mouse to highlight the block under it. End drag clears every
 * highlight, places a flag on a valid block under the pointer, spends one tool and broadcasts the
 * change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
namespace TaltaNex
{
    public class DragExt : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public Image _image;
        private RaycastHit hit;
        /// <summary>
        /// Holds the block currently highlighted under the pointer; it is cleared before each add,
        /// so it holds at most one entry.
        /// </summary>
        List<Block> list;
        /// <summary>
        /// Every block highlighted during this drag, without duplicates, so end drag can clear all
        /// their effects.
        /// </summary>
        List<Block> listEff;
        void Awake()
        {
            list = new List<Block>();
            listEff = new List<Block>();
        }
        public void OnDrag(PointerEventData eventData)
        {
            DragMgr.Instance().SetPos(eventData.position);
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
            {
                Block block = hit.transform.GetComponent<Block>();
                if (block == null) return;
                if (block.GetData() == null) return;
                // Hovering the same block keeps its highlight and skips the work below.
                if (list.Contains(block)) return;
                foreach (Block item in list)
                {
                    item.DeselectEffect();
                }
                list.Clear();
                // The previous highlight is already gone, so moving onto a block that cannot take
                // a flag leaves nothing highlighted.
                if (!block.CanFlag())
                {
                    return;
                }
                block.ShowSelectEffect();
                list.Add(block);
                if (!listEff.Contains(block))
                {
                    listEff.Add(block);
                }
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            CameraMgr.Instance.canMove = false;
            if (RoleMgr.Instance().GetMyRole().GetTools() <= 0)
            {
                Debug.Log("Tool not enough");
                return;
            }
            BlockMgr.Instance().ShowCanFlag();
            DragMgr.Instance().SetParent(transform);
            DragMgr.Instance().SetPos(eventData.position);
            DragMgr.Instance().UpdateImage(_image);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            DragMgr.Instance().Recycle();

            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            foreach (Block item in listEff)
            {
                item.ClearSelectEff();
            }

            //清空
            listEff.Clear();
            list.Clear();

            // Each failed check below still undoes the flaggable highlights from begin drag, as
            // does the final line after a successful placement.
            if (Physics.Raycast(ray, out hit))
            {
                Block block = hit.transform.GetComponent<Block>();
                if (block == null)
                {
                    BlockMgr.Instance().CancelCanFlag();
                    return;
                }
                BlockData data = block.GetData();
                if (data == null)
                {
                    BlockMgr.Instance().CancelCanFlag();
                    return;
                }
                if (!block.CanFlag())
                {
                    BlockMgr.Instance().CancelCanFlag();
                    return;
                }
                data.isFlag = true;
                block.PutFlag();
                RoleMgr.Instance().GetMyRole().MinusTools();
                EventMgr.Instance().Broadcast("UpdateTool");
            }
            BlockMgr.Instance().CancelCanFlag();
        }
    }
}
