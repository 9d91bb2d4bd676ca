/*
 * Advances a device's progress bar from any thread by marshalling the update onto the bar's UI
 * thread.
 */
using System;
using System.Windows.Forms;
namespace dotNetBar.FormDesign
{
    public class FormDelegateSetting
    {
        /// <summary>
        /// 设备进度条前进 step（-1 表示采集完成，直接到 100%），可在采集线程中调用
        /// </summary>
        public static void refreshProgress(DeviceModel dm, int step)
        {
            if (dm.progress == null)
            {
                return;
            }
            dm.progress.Invoke(new MethodInvoker(() =>
            {
                dm.progress.Value = step == -1 ? dm.progress.Maximum : Math.Min(dm.progress.Value + step, dm.progress.Maximum);
                // The long cast keeps Value * 100 from overflowing; for example, Value 30 of
                // Maximum 120 shows 25%.
                dm.progressValue.Text = (long)dm.progress.Value * 100 / dm.progress.Maximum + "%";
            }));
        }
    }
}
