/*
 * Holds shared helpers. One deep-copies an object through a binary serialization round trip.
 * Another tweens a Text from a start value up to the stored gold. A third repeatedly takes a
 * pooled UI object, moves it from a start point to a target on the TopUI canvas and returns it to
 * the pool.
 */
using DG.Tweening;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;

namespace TaltaNex {
	public static class Utils {

		/// <summary>
		/// 深拷贝
		/// </summary>
		/// <param name="src"></param>
		/// <returns></returns>
		public static object DeepCopy(object src) {
			// src must be serializable by BinaryFormatter, and the copy comes back typed as
			// object, so callers must cast it.
			MemoryStream stream = new MemoryStream();
			BinaryFormatter bf = new BinaryFormatter();
			bf.Serialize(stream, src);
			stream.Seek(0, SeekOrigin.Begin);
			object obj = bf.Deserialize(stream);
			stream.Close();
			return obj;
		}

		/// <summary>
		/// 产生Num滚动效果
		/// </summary>
		/// <param name="text"></param>
		/// <param name="startValue"></param>
		public static void ScrollNum(Text text , float startValue) {
			float nextGold = DbMgr.Instance().ReadMyRoleData(EnumRoleData.GOLD);
			DOTween.To(value => {
				text.text = ((int)value).ToString();
			} , startValue , nextGold , Consts.GoldIncreTime);
        }

		/// <summary>
		/// 产生收集道具效果
		/// </summary>
		/// <param name="startPos"></param>
		/// <param name="endPos"></param>
		/// <param name="ui"></param>
		public static void PlayCollectEff(Vector3 startPos , Vector3 endPos , string ui) {
			Scheduler.Instance.Schedule(() => {
                Transform objTrans = UIMgr.Instance().PopUIObj(ui).transform;
                objTrans.localScale = Vector3.one * 0.5f * Utils.GetScreenRate();
                RectTransform trans = objTrans.parent.GetComponent<RectTransform>();
                trans.SetParent(UIMgr.Instance().GetUI<TopUI>("TopUI").GetCanvas());
				trans.anchoredPosition = startPos;
				// The pooled object goes back through PushUIObj only after its move finishes.
				trans.DOMove(endPos, Consts.GoldCollectTime).onComplete = delegate () {
					UIMgr.Instance().PushUIObj(ui, objTrans.gameObject);
				};
			} , 0.214285716f , 7);
        }

		public static float GetScreenRate() {
			// Compares height/width to 1920/1080, so 1080x1920 gives 1 and 1080x2340 gives
			// 2340/1920 ≈ 1.22.
			return (1080f * Screen.height) / (1920f * Screen.width);
		}
	}
}
