/*
 * Pops up a reward card that closes when its background is clicked. Open parameters are positional
 * (sprite name, count, title, description), and each is applied only when present.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TaltaNex
{
    public class Rewards : BaseUI
    {
        public Text title;
        public Button bg;
        public Image img;
        public Text num;
        public Text desc;

        public Rewards() : base(EnumsUI.Rewards)
        {
        }

        protected override void OnInit()
        {
            InitEvent();
        }

        void InitEvent()
        {
            bg.onClick.AddListener(() => { CloseSelf<Rewards>(); });
        }

        public override void OnOpen(params object[] param)
        {
            //图片地址 txt
            if (param.Length != 0)
            {
                img.sprite = ResMgr.Instance().GetImgLoadRes(param[0].ToString());
            }

            if (param.Length > 1)
            {
                // The null-conditional keeps a null count from throwing, leaving just "x".
                num.text = "x" + param[1]?.ToString();
            }

            if (param.Length > 2)
            {
                title.text = param[2].ToString();
            }
            
            // Only the description is cleared when missing; image, count and title keep whatever
            // an earlier open set.
            if (param.Length > 3)
            {
                desc.text = param[3].ToString();
            }
            else
            {
                desc.text = "";
            }
        }

        public override void OnClose()
        {
            base.OnClose();
        }

        public override void OnDispose()
        {
            base.OnDispose();
        }
    }
}
