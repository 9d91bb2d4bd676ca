/*
 * Collects diagnostics from this PC. Each command in CommandList.ArrayComdPC is run through a
 * shell, echoed to the display and appended to the device model's local log. {GATEWAY} and
 * {DNSSERVER} are filled from an earlier ipconfig/all. When ipconfig/all yields a gateway, a
 * background thread pings it while the remaining commands run. Once the list is done and the ping
 * thread has ended, a tracert to the same gateway runs and both results are copied into the
 * device's ping-and-tracert log. PCCollect is the entry point.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using DevComponents.DotNetBar.Controls;
using DeviceCommon.Tools;
using dotNetBar;
using dotNetBar.FormDesign;
using log4net;
namespace DeviceCommon.Collect
{
    /// <summary>
    /// 故障在本机时采集本机信息：CommandList.ArrayComdPC 在命令行（cmd.exe，或 App.config 中 CmdShell 指定的程序）
    /// 中执行，按“\\主机名>命令”加输出记入本机采集日志（{GATEWAY}、{DNSSERVER} 取自 ipconfig/all）；
    /// 采集网络设备期间持续 ping 网关，之后 tracert 网关，记入 PING 和 TRACERT 日志
    /// </summary>
    public class LocalCommand
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(LocalCommand));
        /// <summary>
        /// Model whose logModel.localLog receives every command and its output, and whose progress
        /// is advanced once per command.
        /// </summary>
        private DeviceModel dm;

        public LocalCommand(DeviceModel dm)
        {
            this.dm = dm;
        }

        /// <summary>
        /// 结束时总是置 CommonData.LOCAL_OVER（collectFinish 在等待）
        /// </summary>
        public void PCCollect(RadioButton isPc, RichTextBoxEx display)
        {
            try
            {
                // When the PC option isn't checked nothing is collected, but LOCAL_OVER is still
                // set below.
                if (isPc.Checked)
                {
                    collect(display);
                }
            }
            catch (Exception ex)
            {
                logger.Error("本机信息采集出错：", ex);
            }
            CommonData.LOCAL_OVER = true;
        }

        private void collect(RichTextBoxEx display)
        {
            // Machine name written as a UNC-style prompt: machine PC01 gives \\PC01> in front of
            // each logged command.
            string head = "\\\\" + Environment.MachineName + ">";
            string gateway = "", dnsServer = "";
            // ping 的结果先记在单独的模型里：停止采集后 GetPing 可能还在运行
            DeviceModel pingLog = new DeviceModel();
            Thread ping = null;
            foreach (string item in CommandList.ArrayComdPC)
            {
                if (CommonData.STOP_UNEXPECTED)
                {
                    return;
                }
                // Until ipconfig/all has run, both values are empty, so a command listed before it
                // has its placeholders removed rather than filled.
                string cmd = item.Replace("{GATEWAY}", gateway).Replace("{DNSSERVER}", dnsServer);
                show(display, "本机执行：" + cmd);
                // exitdevice is not executed here; it is still logged, with an empty output.
                string output = cmd == "exitdevice" ? "" : run(cmd);
                dm.logModel.localLog.Append(head + cmd + "\r\n" + output + "\r\n");
                if (cmd == "ipconfig/all")
                {
                    // Takes the first IPv4 address after the label; [\s\S]*? lets the match cross
                    // lines, so an IPv6 gateway listed first is passed over for the IPv4 one below
                    // it. The labels are the Chinese ipconfig ones; if they don't appear, gateway
                    // stays empty and no ping or tracert runs.
                    gateway = Regex.Match(output, @"默认网关[^:]*:[\s\S]*?(\d+\.\d+\.\d+\.\d+)").Groups[1].Value;
                    dnsServer = Regex.Match(output, @"DNS 服务器[^:]*:[\s\S]*?(\d+\.\d+\.\d+\.\d+)").Groups[1].Value;
                    if (gateway != "")
                    {
                        ping = new Thread(() => pingClass(gateway, true, pingLog));
                        // A background thread, so it doesn't keep the process alive on exit.
                        ping.IsBackground = true;
                        ping.Start();
                    }
                }
                FormDelegateSetting.refreshProgress(dm, dm.incraseStep);
            }
            // Polls every 300 ms until the ping finishes; a stop request ends the wait and skips
            // both the tracert and the copy of the ping results.
            while (ping != null && ping.IsAlive && !CommonData.STOP_UNEXPECTED)
            {
                Thread.Sleep(300);
            }
            if (ping == null || CommonData.STOP_UNEXPECTED)
            {
                return;
            }
            show(display, "本机执行：tracert " + gateway);
            // Runs synchronously on this thread and appends to the same pingLog, after the ping
            // output.
            pingClass(gateway, false, pingLog);
            dm.logModel.pingAndTracertLog.Append(pingLog.logModel.pingAndTracertLog);
        }

        private void pingClass(string host, bool ping, DeviceModel log)
        {
            // Errors from either call are only logged, so the collection goes on without ping or
            // tracert output.
            try
            {
                if (ping)
                {
                    new PingClass(host).GetPing(log);
                }
                else
                {
                    new PingClass(host).GetTraceRoute(log);
                }
            }
            catch (Exception ex)
            {
                logger.Error("ping/tracert " + host + " 出错：", ex);
            }
        }

        private void show(RichTextBoxEx display, string text)
        {
            logger.Info(text);
            // Invoke runs the append on the control's UI thread and blocks until it is done, so
            // this can be called from the collecting thread.
            display.Invoke(new MethodInvoker(() => display.AppendText(text + "\r\n")));
        }

        /// <summary>
        /// 在命令行中执行一条命令，返回其输出（换行统一为 \r\n）
        /// </summary>
        private string run(string cmd)
        {
            // CmdShell may name a file in the program folder, which is used if it exists;
            // otherwise the name is left for Process.Start to resolve. cmd.exe is the default when
            // the setting is absent.
            string shell = ConfigurationManager.AppSettings["CmdShell"] ?? "cmd.exe";
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, shell);
            ProcessStartInfo info = new ProcessStartInfo(File.Exists(path) ? path : shell, "/c " + cmd);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            info.CreateNoWindow = true;
            using (Process process = Process.Start(info))
            {
                // All output is read before waiting for exit, so a command that fills the pipe
                // can't stall. Only standard output is captured; error output is not in the
                // result.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                // For example, "a\r\r\nb\n" becomes "a\r\nb" after normalising and trimming.
                return Regex.Replace(output, "\r*\n", "\r\n").TrimEnd();
            }
        }
    }
}
