/*
 * Recycles numbered game objects. NumMgr keeps a list of idle Number wrappers for each id. Pop
 * either reuses one of them or wraps a new object fetched from ObjPool, and Push deactivates a
 * wrapper and files it back under its id. Each new Number tints its own material by id when it is
 * built.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace TaltaNex {
    public class Number
    {
        public GameObject obj;
        public Transform trans;
        private Material material;
        public int id;
        /// <summary>
        /// The colour bands by id: anything below 3, including negatives, is blue; 3 to 5 is
        /// orange; 6 and above is red. For example, 4 is orange and 9 is red.
        /// </summary>
        public Number(GameObject obj ,int id)
        {
            this.obj = obj;
            this.trans = obj.transform;
            // Renderer.material hands back this renderer's own material instance, so the tint
            // changes only this object.
            MeshRenderer meshRenderer = trans.GetComponentInChildren<MeshRenderer>();
            if (meshRenderer != null)
            {
                material = meshRenderer.material;
            }
            this.id = id;
            if (id < 3)
            {
                material.color = Consts.numBlue;
                return;
            }
            if (id < 6)
            {
                material.color = Consts.numOrange;
                return;
            }
            material.color =Consts.numRed;
        }
    }
    public class NumMgr
    {
        private Dictionary<int, List<Number>> _numbers =new Dictionary<int, List<Number>>();
        private static NumMgr _instance;

        public static NumMgr Instance()
        {
            if (_instance == null)
            {
                _instance = new NumMgr();
            }
            return _instance;
        }

        public Number Pop(int num)
        {
            if (!_numbers.ContainsKey(num)) _numbers[num] = new List<Number>();
            // An empty list means nothing is idle for this id, so a fresh object comes from
            // ObjPool keyed by the id as text; for example, 7 becomes "7".
            if (_numbers[num].Count <= 0) return new Number(ObjPool.Instance().PopItem(num.ToString()), num);
            
            var number = _numbers[num][0];
            _numbers[num].Remove(number);
            // Push switched the object off, so it is reactivated before reuse.
            number.obj.SetActive(true);
            return number;
        }
        public void Push(Number number)
        {
            if(!_numbers.ContainsKey(number.id)) _numbers[number.id] = new List<Number>();
            _numbers[number.id].Add(number);
            number.obj.SetActive(false);
        }
    }
}
