/*
 * Wraps an NGUI UIInput. Initial finds the component, empties any leftover text and registers
 * OnSubmit as its message listener, which forwards each submission through SendMessage with this
 * widget as the payload. The other methods read or write the value, default text, input type or
 * label, and all of them except SetTextByKeyWord do nothing when the component is missing.
 */
using UnityEngine;
using Cymevel.Mercenary2.UI.Utils;

namespace Cymevel.Mercenary2.UI.Show.Widget
{
    public class LJUIInput : LJUIEventWidget
    {
        // 输入类型,接收NGUI的 标准、自动纠正和密码类型的输入
        public enum InputType{
            /// <summary>
            /// Members are cast by numeric value to UIInput.InputType, so this order must match
            /// NGUI's Standard, AutoCorrect, Password order.
            /// </summary>
            Standard,
            AutoCorrect,
            Password
        }

        private UIInput nguiInput;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="name">按钮对象名称</param>
        /// <param name="tran">按钮transform</param>
        public LJUIInput(string name, Transform tran)
            : base(name, tran)
        {
        }

        ///初始化UI
        protected override bool Initial()
        {
            if (base.Initial())
            {
                // Initial fails if the node has no UIInput, which leaves nguiInput null.
                nguiInput = cachedTransform.GetComponent<UIInput>();
                if (nguiInput == null)
                {
                    return false;
                }
                //取消前 string 的缓存 , received delegate fail
                nguiInput.value = string.Empty;
                // Submissions reach OnSubmit only through this registration, so it must follow a
                // successful lookup.
                nguiInput.AddMessageListener(this,OnSubmit);

                return true;
            }
            return false;
        }
        /// <summary>
        /// 设置输入类型
        /// </summary>
        /// <param name="type">类型，通过enum来判断,标准、自动纠正和密码</param>
        public void SetInputType(InputType type)
        {
            if (nguiInput != null)
            {
                nguiInput.inputType = (UIInput.InputType)type;
            }
        }

        /// <summary>
        /// 得到文本输入框中的内容
        /// </summary>
        /// <returns>控件中文本输入框提交的内容</returns>
        public string GetText()
        {
            if (nguiInput != null)
            {
                return nguiInput.value;
            }
            // Returns an empty string rather than null when there is no component.
            return string.Empty;
        }
        /// <summary>
        /// 内容提交时的delegate
        /// </summary>
        private void OnSubmit(object obj)
        {
            // Sends this widget itself rather than obj, so receivers read the text through
            // GetText.
            SendMessage(this);
        }
        /// <summary>
        /// 追加文本内容(当前不做处理)
        /// </summary>
        public void AppendText(string text)
        {
        }
        /// <summary>
        /// 清空文本输入框的内容
        /// </summary>
        public void ClearText()
        {
            if (nguiInput != null)
            {
                nguiInput.value = string.Empty;
            }
        }
        /// <summary>
        /// 设置文本输入框的文本内容
        /// </summary>
        /// <param name="text">需要添加的文本内容</param>
        public void SetText(string text)
        {
            if (nguiInput != null)
            {
                nguiInput.value = text;
            }
        }
        /// <summary>
        /// 设置文本输入框中的文本内容
        /// </summary>
        /// <param name="keyWord">内容字典关键字</param>
        /// <param name="appendStr">如果dictionary中查不到这样的关键字,则直接将keyWord输出到label中.appendStr做追加字符处理</param>
        /// <param name="rgbStr">颜色16位代码</param>
        public void SetTextByKeyWord(string keyWord, string appendStr = "", string rgbStr = "")
        {
            // Writes straight into the input's label without checking nguiInput, so Initial must
            // have succeeded first.
            LJUIUtils.Instance.FillLabelStyle(nguiInput.label, keyWord, appendStr, rgbStr);
        }
        /// <summary>
        /// 设置文本输入框的默认文本内容
        /// </summary>
        /// <param name="text">输入框中显示的文本内容</param>
        public void SetDefaultText(string text)
        {
            if (nguiInput != null)
            {
                nguiInput.defaultText = text;
            }
        }
    }
}
