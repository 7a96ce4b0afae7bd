using UnityEngine;
using Cymevel.Mercenary2.UI.Utils;

namespace Cymevel.Mercenary2.UI.Show.Widget
{
    /// <summary>
    /// 标签控件
    /// </summary>
    public class LJUILabel : LJUIWidget
    {
        protected UILabel nguiLabel;


        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="name">标签名称</param>
        /// <param name="tran">标签transform</param>
        public LJUILabel(string name, Transform tran)
            : base(name, tran)
        {
        }

        ///初始化UI
        protected override bool Initial()
        {
            if (base.Initial())
            {
                // A null cachedTransform still counts as success, leaving nguiLabel null.
                if (cachedTransform != null)
                {
                    nguiLabel = cachedTransform.GetComponent<UILabel>();
                    if (nguiLabel == null)
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 设置文本显示
        /// </summary>
        /// <param name="text">需在控件中显示的文字</param>
        /// <param name="maxHeight">最大高度</param>
        public void SetText(string text, int maxHeight=0)
        {
            if (nguiLabel != null)
            {
                nguiLabel.text = text;
            }

            // Once the text is set, a label taller than maxHeight is switched to ClampContent and
            // cut to that height; 0 means no limit. A missing nguiLabel is skipped here as well.
            if (maxHeight != 0 && nguiLabel != null && nguiLabel.height > maxHeight)
            {
                nguiLabel.overflowMethod = UILabel.Overflow.ClampContent;
                nguiLabel.height = maxHeight;
            }
        }

        /// <summary>
        /// 根据关键字填充文本内容到控件中
        /// </summary>
        /// <param name="keyWord">文本字典的关键字</param>
        /// <param name="appendStr">追加字符</param>
        /// <param name="rgbStr">涂色字符</param>
        public void SetTextByKeyWord(string keyWord,string appendStr="", string rgbStr="")
        {
            LJUIUtils.Instance.FillLabelStyle(nguiLabel, keyWord, appendStr, rgbStr);
        }

        /// <summary>
        /// 设置控件颜色
        /// </summary>
        /// <param name="col">颜色</param>
        public void SetColor(Color col)
        {
            if (nguiLabel != null)
            {
                nguiLabel.color = col;
            }
        }

        /// <summary>
        /// 设置控件影藏显示
        /// </summary>
        /// <param name="isVisible">true: 显示，false: 影藏</param>
        public void SetVisible(bool isVisible)
        {
            if (nguiLabel != null)
            {
                //设置对象显示
                NGUITools.SetActive(cachedTransform.gameObject, isVisible);
            }
        }
        /// <summary>
        /// 设置文本框的对齐方式
        /// </summary>
        /// <param name="alignment">文本框的左中右</param>
        public void SetAlignment(NGUIText.Alignment alignment)
        {
            // Skips a missing nguiLabel and only assigns when the alignment changes.
            if (nguiLabel != null && alignment != nguiLabel.alignment)
            {
                nguiLabel.alignment = alignment;
            }
        }

        /// <summary>
        /// 设置字典关键字
        /// </summary>
        /// <param name="strDicKey">字典关键字</param>
        public void SetDicKey(string strDicKey)
        {
            if (nguiLabel != null)
            {
                nguiLabel.DicKey = strDicKey;
            }
        }

        /// <summary>
        /// 得到控件的尺寸信息
        /// </summary>
        /// <returns>控件宽高尺寸</returns>
        public Vector2 GetSize()
        {
            if (nguiLabel != null)
            {
                return new Vector2(nguiLabel.width, nguiLabel.height);
            }

            return Vector2.zero;
        }
    }
}
