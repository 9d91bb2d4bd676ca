/*
 * Builds one progress row per device and stores the row's progress bar and percentage label on the
 * device model, so progress updates can reach them.
 */
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
namespace dotNetBar
{
    public partial class CommonUI
    {
        /// <summary>
        /// 采集面板中每台设备一行：设备地址、进度条（dm.progress）、百分比（dm.progressValue）
        /// </summary>
        public void createProgressPanel(DeviceModel dm, PanelEx container)
        {
            Panel row = new Panel();
            // Rows stack by count: with two rows already in the container, the third goes at y =
            // 60. This works only while the container holds nothing but these rows.
            row.SetBounds(0, container.Controls.Count * 30, 900, 30);
            Label device = new Label();
            device.AutoSize = true;
            device.Location = new Point(10, 8);
            device.Text = "设备[" + dm.IP + "]";
            dm.progress = new ProgressBarX();
            dm.progress.SetBounds(160, 5, 400, 20);
            dm.progressValue = new Label();
            dm.progressValue.AutoSize = true;
            dm.progressValue.Location = new Point(570, 8);
            dm.progressValue.Text = "0%";
            row.Controls.Add(device);
            row.Controls.Add(dm.progress);
            row.Controls.Add(dm.progressValue);
            container.Controls.Add(row);
        }
    }
}
