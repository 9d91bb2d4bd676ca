/*
 * A small topmost dialog with a message, an OK button and a Cancel button that some entry points
 * hide. The parameterless constructor only builds the layout. The other members fill in the text
 * and show the form, either modal or not.
 */
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;

namespace dotNetBar.FormDesign
{
    /// <summary>
    /// 提示框：一段提示文字和确认（可带取消）按钮
    /// </summary>
    public class Hint : Office2007Form
    {
        private Label lblMessage = new Label();
        private ButtonX btnOK = new ButtonX();
        private ButtonX btnCancel = new ButtonX();

        public Hint()
        {
            Text = "提示";
            StartPosition = FormStartPosition.CenterScreen;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            TopMost = true;
            ClientSize = new Size(380, 170);
            Font = new Font("Microsoft YaHei", 9F);
            lblMessage.SetBounds(20, 15, 340, 100);
            btnOK.SetBounds(170, 125, 90, 30);
            btnCancel.SetBounds(270, 125, 90, 30);
            btnOK.DialogResult = DialogResult.OK;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnOK.Text = "确认";
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            Controls.Add(lblMessage);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
        }

        /// <summary>
        /// 显示提示；modeless 为 false 时等待用户确认后才返回
        /// </summary>
        public Hint(string message, bool modeless) : this()
        {
            lblMessage.Text = message;
            // Cancel is hidden here, so the user can only confirm or close the window.
            btnCancel.Visible = false;
            if (modeless)
            {
                // Show returns at once and leaves the hint open beside the caller's work;
                // ShowDialog blocks until the user closes it.
                Show();
            }
            else
            {
                ShowDialog();
            }
        }

        /// <summary>
        /// 确认/取消提示，返回是否确认
        /// </summary>
        public bool customHint(string message, string okText, string cancelText)
        {
            lblMessage.Text = message;
            btnOK.Text = okText;
            btnCancel.Text = cancelText;
            // Only the OK button counts as confirming; Cancel, Esc or closing the window all give
            // false.
            return ShowDialog() == DialogResult.OK;
        }

        /// <summary>
        /// 只有确认按钮的提示
        /// </summary>
        public void hintByOK(string message, string okText)
        {
            lblMessage.Text = message;
            btnOK.Text = okText;
            btnCancel.Visible = false;
            // The dialog result is discarded, so closing the window counts the same as clicking
            // OK.
            ShowDialog();
        }
    }
}
