/*
 * Drives a telnet session that is already at the device's "name#" prompt. Each list entry is
 * filled with placeholder values and classified. It is then either sent and read back up to the
 * next prompt, or handled locally. write encodes in the system ANSI code page with CRLF;
 * readToPrompt strips telnet negotiation bytes and decodes until the prompt appears. Results go
 * into dm.logModel under a lock on it, and progress advances once per entry. The stream is taken
 * from the TcpClient inside ExcuteCommandList, so write and readToPrompt must run after it has
 * been set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using DeviceCommon.Tools;
using dotNetBar;
using dotNetBar.FormDesign;
using log4net;
namespace DeviceCommon
{
    /// <summary>
    /// 在已登录到“设备名#”提示符的 telnet 会话上执行命令列表；每条命令的回显按
    /// “命令\r\n输出\r\n设备名#”记入 dm.logModel 的网络日志（getAllLog 在前面补上第一个提示符）
    /// </summary>
    public class DeviceCommand
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(DeviceCommand));
        private TcpClient client;
        private NetworkStream stream;

        public DeviceCommand(TcpClient client)
        {
            this.client = client;
        }

        /// <summary>
        /// 非设备命令："first cmd" 只同步到提示符；"DeviceDriveId:..;"、"TemplateCode:..;" 不发送；
        /// "PCIP {PCIP}" 记入数据信息；"命令,次数,间隔秒"（如 "show interface,3,2"）重复执行；"exitdevice" 退出会话。
        /// 出错或停止采集时结束，不抛出异常（netCollect 在等待本线程）
        /// </summary>
        public void ExcuteCommandList(DeviceModel dm, List<string> commands)
        {
            // The text the reader waits for; device R1 gives R1#.
            string prompt = dm.Name + "#";
            try
            {
                stream = client.GetStream();
                // A read that gets no data for 60 s throws, which ends the list through the catch
                // below.
                client.ReceiveTimeout = 60000;
                foreach (string item in commands)
                {
                    if (CommonData.STOP_UNEXPECTED)
                    {
                        return;
                    }
                    // (.+) is greedy, so only the last two comma fields are the count and the
                    // interval: "a,b,3,2" runs "a,b" three times.
                    Match repeat = Regex.Match(item, @"^(.+),(\d+),(\d+)$");
                    // Placeholders are filled and whitespace trimmed before any check below, so
                    // exitdevice and first cmd are matched after expansion.
                    string cmd = fillVariable((repeat.Success ? repeat.Groups[1].Value : item).Trim());
                    if (cmd == "exitdevice")
                    {
                        write("exit");
                        return;
                    }
                    if (cmd == "first cmd")
                    {
                        // Sends an empty line and discards everything up to the next prompt,
                        // clearing any pending banner or output.
                        write("");
                        readToPrompt(prompt);
                    }
                    else if (cmd.StartsWith("PCIP "))
                    {
                        lock (dm.logModel)
                        {
                            dm.logModel.variableLog.Append(cmd + "\r\n");
                        }
                    }
                    else if (!Regex.IsMatch(cmd, @"^\w+:.*;$"))
                    {
                        // A count of 0 sends nothing, yet still logs an empty entry.
                        int times = repeat.Success ? int.Parse(repeat.Groups[2].Value) : 1;
                        StringBuilder output = new StringBuilder();
                        for (int i = 0; i < times && !CommonData.STOP_UNEXPECTED; i++)
                        {
                            if (i > 0)
                            {
                                // The interval applies only between runs: "show interface,3,2"
                                // runs three times with two 2 s pauses.
                                Thread.Sleep(int.Parse(repeat.Groups[3].Value) * 1000);
                            }
                            write(cmd);
                            string text = readToPrompt(prompt);
                            // Each run is recorded as the command, followed by the reply with its
                            // echo removed. The reply ends with the prompt, so repeated runs read
                            // like a transcript, "cmd\r\n...\r\nR1#cmd\r\n...". A device that
                            // doesn't echo has its reply appended whole.
                            output.Append(cmd).Append(text.StartsWith(cmd) ? text.Substring(cmd.Length) : text);
                        }
                        lock (dm.logModel)
                        {
                            dm.logModel.addNetLog(cmd, output.ToString());
                        }
                    }
                    FormDelegateSetting.refreshProgress(dm, dm.incraseStep);
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as a disconnect, a timeout or int.Parse on a too-large count,
                // ends the rest of the list; nothing is rethrown.
                logger.Error("设备[" + dm.IP + "]命令执行出错：", ex);
            }
        }

        /// <summary>
        /// {PCIP}：故障终端IP，故障在本机时为本机IP；{DEFAULT_IP}/{OPPOSITE_IP}/{TROUBLE_IP} 取自 CommonData
        /// </summary>
        private string fillVariable(string cmd)
        {
            if (cmd.Contains("{PCIP}"))
            {
                // The PC address is looked up only when the placeholder is present; with no
                // trouble IP set, Util.findPCIP supplies it.
                cmd = cmd.Replace("{PCIP}", string.IsNullOrEmpty(CommonData.TROUBLE_IP) ? Util.findPCIP() : CommonData.TROUBLE_IP);
            }
            return cmd.Replace("{DEFAULT_IP}", CommonData.DEFAULT_IP).Replace("{OPPOSITE_IP}", CommonData.OPPOSITE_IP)
                .Replace("{TROUBLE_IP}", CommonData.TROUBLE_IP);
        }

        private void write(string cmd)
        {
            // Encoding.Default is the system ANSI code page; readToPrompt decodes replies with the
            // same encoding.
            byte[] data = Encoding.Default.GetBytes(cmd + "\r\n");
            stream.Write(data, 0, data.Length);
        }

        /// <summary>
        /// 读到提示符为止，去掉 telnet 的 IAC 协商，换行统一为 \r\n
        /// </summary>
        private string readToPrompt(string prompt)
        {
            StringBuilder text = new StringBuilder();
            Decoder decoder = Encoding.Default.GetDecoder();
            byte[] buffer = new byte[4096];
            // The reply is complete once the text ends with the prompt; TrimEnd lets trailing
            // spaces or line breaks after the prompt still count.
            while (!text.ToString().TrimEnd().EndsWith(prompt))
            {
                int n = stream.Read(buffer, 0, buffer.Length);
                if (n == 0)
                {
                    throw new IOException("设备已断开会话");
                }
                List<byte> data = new List<byte>();
                for (int i = 0; i < n; i++)
                {
                    // IAC followed by a non-IAC byte starts a command. If that byte is WILL or
                    // above, three bytes (IAC, verb, option) are dropped; otherwise two are.
                    if (buffer[i] == (byte)Verbs.IAC && i + 1 < n && buffer[i + 1] != (byte)Verbs.IAC)
                    {
                        i += buffer[i + 1] >= (byte)Verbs.WILL ? 2 : 1;
                        continue;
                    }
                    // IAC IAC is an escaped data byte; one copy is kept.
                    if (buffer[i] == (byte)Verbs.IAC)
                    {
                        i++;
                    }
                    data.Add(buffer[i]);
                }
                // The decoder is kept for the whole reply, so a double-byte character split across
                // two reads is joined. The spare slots hold characters completed from bytes held
                // back from the previous read.
                char[] chars = new char[data.Count + 4];
                text.Append(chars, 0, decoder.GetChars(data.ToArray(), 0, data.Count, chars, 0));
            }
            // NUL characters are removed, and breaks such as "\r\r\n" become "\r\n".
            return Regex.Replace(text.ToString().Replace("\0", ""), "\r*\n", "\r\n").TrimEnd();
        }
    }
}
