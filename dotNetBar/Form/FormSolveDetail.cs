/*
 * Shows the given suggestion text in a borderless rich text box that fills the window; the
 * constructor fills the box and displays the window itself, so callers only construct it.
 */
using System;
using System.Windows.Forms;
using DevComponents.DotNetBar.Metro;

namespace dotNetBar.Form
{
    /// <summary>
    /// 解决详情，放在编辑器内部，不方便自定义悬浮窗口
    /// </summary>
    public partial class FormSolveDetail : MetroForm
    {
        public FormSolveDetail(string text)
        {
            InitializeComponent();
            detailRTF.Text = text;
            this.Show();
        }

        private void FormSolveDetail_MouseLeave(object sender, EventArgs e)
        {
            this.Close();
        }

        private void FormSolveDetail_Load(object sender, EventArgs e)
        {

        }
    }
}
