/*
 * Configures log4net from the application config, then creates the main window, stores it in
 * mainForm for other threads and runs the message loop on it.
 */
using System;
using System.Windows.Forms;

namespace dotNetBar
{
    static class Program
    {
        /// <summary>
        /// 主窗口，供后台线程（如登录提示）通过 Invoke 回到界面线程
        /// </summary>
        public static MainForm mainForm;

        [STAThread]
        static void Main()
        {
            log4net.Config.XmlConfigurator.Configure();
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            mainForm = new MainForm();
            Application.Run(mainForm);
        }
    }
}
