/*
 * Holds MainForm's shared logger and the nested types it uses: the history combo-box window, the
 * structure for the native GetComboBoxInfo call, and the page-stage and validation enums.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using log4net;

namespace dotNetBar
{
    public partial class MainForm
    {
        public static readonly ILog logger = LogManager.GetLogger(typeof(MainForm));

        /// <summary>
        /// 历史设备下拉列表的窗口
        /// </summary>
        private class NativeCombo : NativeWindow
        {
        }

        /// <summary>
        /// user32 GetComboBoxInfo 填写的结构
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct COMBOBOXINFO
        {
            /// <summary>
            /// Win32 requires cbSize to be set to the structure's size before the call; the
            /// Sequential layout keeps the fields in native order.
            /// </summary>
            public int cbSize;
            public Rectangle rcItem;
            public Rectangle rcButton;
            public int stateButton;
            public IntPtr hwndCombo;
            public IntPtr hwndItem;
            public IntPtr hwndList;
        }

        /// <summary>
        /// 采集页面的阶段：填写信息、采集中、诊断查看
        /// </summary>
        public enum EXPANDED_STATE
        {
            FILL_DATA,
            COLLECT_INFO,
            DIAGNOSE_CHECK
        }

        /// <summary>
        /// 故障终端地址的验证方式
        /// </summary>
        public enum VALIDATOR_TYPE
        {
            IP,
            MAC,
            IP_AND_MAC,
            NO_VALIDATOR
        }
    }
}
