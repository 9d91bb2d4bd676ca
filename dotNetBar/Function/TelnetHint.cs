/*
 * A modal error box for a failed device login. The title names the stage that failed, chosen from
 * the ConnectTest code, and below it come the reason and, if given, advice. The constructor ends
 * in ShowDialog, so it returns only after the user closes the box.
 */
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;

namespace dotNetBar.Function
{
    /// <summary>
    /// 设备登录失败的提示框：失败类别（标题）、原因和处理建议，创建即模态显示
    /// </summary>
    public class TelnetHint : Office2007Form
    {
        public TelnetHint(ConnectTest.ConnectReturnEnum code, string text, string detail)
        {
            switch (code)
            {
                // The three connection-level codes share one title; every code not listed here
                // falls to the login title.
                case ConnectTest.ConnectReturnEnum.NoReturnValue:
                case ConnectTest.ConnectReturnEnum.NoOpenHost:
                case ConnectTest.ConnectReturnEnum.ConnectFailure:
                    Text = "设备连接失败";
                    break;
                case ConnectTest.ConnectReturnEnum.GetVersionFailure:
                    Text = "设备信息获取失败";
                    break;
                default:
                    Text = "设备登录失败";
                    break;
            }
            StartPosition = FormStartPosition.CenterScreen;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            TopMost = true;
            Font = new Font("Microsoft YaHei", 9F);

            LabelX reason = new LabelX();
            reason.Font = new Font(Font, FontStyle.Bold);
            reason.ForeColor = Color.Firebrick;
            reason.Text = "原因：" + text;
            reason.SetBounds(20, 15, 480, 40);
            Controls.Add(reason);

            detail = detail.Trim();
            // The window is 250 px tall with advice and 110 px without; a detail made only of
            // spaces counts as none.
            ClientSize = new Size(520, detail.Length > 0 ? 250 : 110);
            if (detail.Length > 0)
            {
                LabelX advice = new LabelX();
                advice.Text = "建议：\r\n" + detail;
                advice.SetBounds(20, 55, 480, 140);
                Controls.Add(advice);
            }

            ButtonX ok = new ButtonX();
            ok.Text = "确定";
            ok.DialogResult = DialogResult.OK;
            // The button follows the chosen height and sits 45 px above the bottom, at y 205 or
            // 65.
            ok.SetBounds(410, ClientSize.Height - 45, 90, 30);
            Controls.Add(ok);
            AcceptButton = ok;
            ShowDialog();
        }
    }
}
