/*
 * Wraps the text of a history combo-box item and an optional image, which is null when none is
 * given; ToString supplies the text the combo box displays.
 */
using System.Drawing;

namespace dotNetBar
{
    /// <summary>
    /// 历史设备下拉框的一项：显示文字和（可选的）删除图标
    /// </summary>
    public class comboItem
    {
        private string text;

        public comboItem(string text) : this(text, null) { }

        public comboItem(string text, Image img)
        {
            this.text = text;
            Img = img;
        }

        public Image Img { get; private set; }

        public override string ToString()
        {
            return text;
        }
    }
}
