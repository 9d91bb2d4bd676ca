/*
 * Dialog that lets the user pick a fault scenario for a log. Confirming writes the choice into
 * CommonData's global scenario fields. Closing the dialog any other way leaves those fields
 * untouched and returns Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DeviceCommon.Tools;

namespace dotNetBar.Form
{
    /// <summary>
    /// 日志的故障场景无法识别时，由用户选择按哪个场景诊断
    /// </summary>
    public class DiagnosticsChooseForm : Office2007Form
    {
        /// <summary>
        /// senceNames, senceTypes and ipsecTypes are parallel arrays indexed by the combo
        /// selection, so they must keep the same length and order; index 4, for example, gives
        /// IPSEC with IPSEC_BRANCH.
        /// </summary>
        private static readonly string[] senceNames = { "上不了网", "PSTN-EVDO拨号异常", "端口映射失败", "IPSEC隧道异常（总部）", "IPSEC隧道异常（分支）" };
        private static readonly CommonData.CollectFunctionType[] senceTypes = { CommonData.CollectFunctionType.NOT_NET, CommonData.CollectFunctionType.EVDO,
            CommonData.CollectFunctionType.PORT_MAP, CommonData.CollectFunctionType.IPSEC, CommonData.CollectFunctionType.IPSEC };
        private static readonly CommonData.IPSEC_TYPE[] ipsecTypes = { CommonData.IPSEC_TYPE.NO_CHOOSE, CommonData.IPSEC_TYPE.NO_CHOOSE,
            CommonData.IPSEC_TYPE.NO_CHOOSE, CommonData.IPSEC_TYPE.IPSEC_HQ, CommonData.IPSEC_TYPE.IPSEC_BRANCH };
        private ComboBox senceBox = new ComboBox();

        public DiagnosticsChooseForm()
        {
            this.Text = "请选择故障场景";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ClientSize = new Size(320, 110);
            Label lbe = new Label();
            lbe.Text = "故障场景：";
            lbe.Location = new Point(15, 22);
            lbe.AutoSize = true;
            // DropDownList forbids typing and index 0 is preselected, so SelectedIndex is always a
            // valid array index when OK is clicked.
            senceBox.DropDownStyle = ComboBoxStyle.DropDownList;
            senceBox.Items.AddRange(senceNames);
            senceBox.SelectedIndex = 0;
            senceBox.Location = new Point(90, 18);
            senceBox.Width = 210;
            ButtonX okBtn = new ButtonX();
            okBtn.Text = "确定";
            okBtn.Location = new Point(120, 65);
            okBtn.Size = new Size(80, 28);
            okBtn.Click += new EventHandler(okBtn_Click);
            this.Controls.Add(lbe);
            this.Controls.Add(senceBox);
            this.Controls.Add(okBtn);
            // Pressing Enter triggers the OK button.
            this.AcceptButton = okBtn;
        }

        private void okBtn_Click(object sender, EventArgs e)
        {
            int index = senceBox.SelectedIndex;
            CommonData.ButtonFunctionType = senceTypes[index];
            // The IPSEC flag is only written for the two IPSEC entries; other choices leave its
            // earlier value in place.
            if (senceTypes[index] == CommonData.CollectFunctionType.IPSEC)
            {
                CommonData.IPSEC_TYPE_FLAG = ipsecTypes[index];
            }
            // Setting DialogResult before Close returns OK to the caller.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
