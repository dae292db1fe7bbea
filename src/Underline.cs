/*
 * Underlines a Text by adding a stretched child copy of it that is filled with underscores as wide
 * as the original text. CreateLink clears enableGen before cloning, so the copy carries the flag
 * as false and its own Awake skips making another underline.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TaltaNex {
    public class Underline : MonoBehaviour {
        [HideInInspector]
        public bool enableGen = true;
        private Text linkText = null;

        private void Awake() {
            if (!enableGen) {
                return;
            }

            linkText = transform.GetComponent<Text>();
            CreateLink(linkText);
        }

        public void CreateLink(Text text) {
            if (text == null) {
                return;
            }

            enableGen = false;

            Text line = Instantiate(text);
            line.name = "Underline";
            line.transform.SetParent(text.transform);

            RectTransform lineTrans = line.rectTransform;
            lineTrans.anchoredPosition3D = Vector3.zero;
            lineTrans.offsetMax = Vector2.zero;
            lineTrans.offsetMin = Vector2.zero;
            lineTrans.anchorMax = Vector2.one;
            lineTrans.anchorMin = Vector2.zero;

            line.text = "_";
            float linePreferWidth = line.preferredWidth;
            // The underscore count is the text width divided by one underscore's width, rounded.
            // For example, 200 divided by 10 gives 20, and the loop then adds 19 underscores to
            // the first.
            int count = (int)Mathf.Round(text.preferredWidth / linePreferWidth);
            for (int i = 1; i < count; ++i) {
                line.text += "_";
            }
        }
    }
}
