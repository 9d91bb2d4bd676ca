/*
 * Shows a modal dialog that takes a work number, a user name and an optional keyword, then uploads
 * each given log file through LogDeal.UploadLog with those three values. The constructor builds
 * the controls and ends in ShowDialog, so creating the form blocks the caller until the dialog
 * closes. The click handler checks the inputs, uploads the files one by one on the UI thread and
 * shows the last reply in lblResult, which at first lists the file names.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using DeviceCommon;
using DeviceCommon.Tools;

namespace dotNetBar.Form
{
    /// <summary>
    /// 日志上传：把本次采集的日志（默认 CommonData.LOG_NAME，IPSEC 联合采集为总部、分支两份）连同工号、
    /// 用户名、关键字上传到日志服务器，工程师按这三项查询。创建即以对话框显示，关闭后返回。
    /// </summary>
    public class UpLoadFile : Office2007Form
    {
        private TextBoxX txtWorkNo = new TextBoxX();
        private TextBoxX txtUserID = new TextBoxX();
        private TextBoxX txtKeyword = new TextBoxX();
        private LabelX lblResult = new LabelX();
        private ButtonX btnUpload = new ButtonX();
        /// <summary>
        /// Files to upload, in order. It is never empty, because a call without arguments falls
        /// back to the single CommonData.LOG_NAME.
        /// </summary>
        private string[] logs;

        public UpLoadFile(params string[] logs)
        {
            this.logs = logs.Length > 0 ? logs : new string[] { CommonData.LOG_NAME };
            Text = "日志上传";
            StartPosition = FormStartPosition.CenterScreen;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(400, 230);
            Font = new Font("Microsoft YaHei", 9F);
            string[] names = { "工号：", "用户名：", "关键字：" };
            TextBoxX[] boxes = { txtWorkNo, txtUserID, txtKeyword };
            for (int i = 0; i < boxes.Length; i++)
            {
                LabelX label = new LabelX();
                label.Text = names[i];
                // Rows sit 35 px apart, so the label and box tops are at 20, 55 and 90.
                label.SetBounds(20, 20 + i * 35, 70, 25);
                boxes[i].SetBounds(95, 20 + i * 35, 280, 25);
                Controls.Add(label);
                Controls.Add(boxes[i]);
            }
            lblResult.SetBounds(20, 125, 360, 50);
            lblResult.Text = "日志：" + string.Join("、", this.logs);
            btnUpload.Text = "上传";
            btnUpload.SetBounds(185, 185, 90, 30);
            btnUpload.Click += new EventHandler(btnUpload_Click);
            ButtonX btnClose = new ButtonX();
            btnClose.Text = "关闭";
            btnClose.SetBounds(285, 185, 90, 30);
            btnClose.DialogResult = DialogResult.Cancel;
            CancelButton = btnClose;
            Controls.Add(lblResult);
            Controls.Add(btnUpload);
            Controls.Add(btnClose);
            ShowDialog();
        }

        private void btnUpload_Click(object sender, EventArgs e)
        {
            // Only the first entry is checked; an empty name there means nothing has been
            // collected yet.
            if (string.IsNullOrEmpty(logs[0]))
            {
                lblResult.Text = "没有可上传的日志，请先采集日志";
            }
            else if (string.IsNullOrEmpty(txtWorkNo.Text.Trim()) || string.IsNullOrEmpty(txtUserID.Text.Trim()))
            {
                lblResult.Text = "工号、用户名不能为空";
            }
            else
            {
                lblResult.Text = "正在上传……";
                // Repaints at once so the waiting text shows before the synchronous uploads below
                // hold the UI thread.
                lblResult.Refresh();
                DownloadModel result = null;
                foreach (string log in logs)
                {
                    result = LogDeal.UploadLog(txtWorkNo.Text.Trim(), txtUserID.Text.Trim(), txtKeyword.Text.Trim(), log);
                    // Stops at the first nonzero ReturnValue. With two logs, a failed first upload
                    // skips the second, and the first upload's message is the one shown.
                    if (result.ReturnValue != 0) break;
                }
                lblResult.Text = result.Message;
                // Success (ReturnValue 0) disables the button so the same logs are not sent again;
                // a failure leaves it enabled for a retry.
                btnUpload.Enabled = result.ReturnValue != 0;
            }
        }
    }
}
