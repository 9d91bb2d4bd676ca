/*
 * Implements a minimal telnet client over a TcpClient. The constructor starts a non-blocking
 * connect whose outcome appears in Connected, and a thread-pool wait closes the socket if the
 * connect takes longer than timeout seconds. Once connected, callers send lines with WriteLine and
 * call WaitFor to read up to a prompt. WaitFor pulls bytes through Read, which passes them to
 * ParseTelnet to answer option negotiation and decode the rest as text. Leftover bytes and text
 * carry over between calls in pending and received.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using log4net;

namespace dotNetBar.Function
{
    /// <summary>
    /// telnet客户端：异步建立连接，应答服务端的选项协商，按提示符读取设备输出。
    /// 不开后台读线程，登录后 tcpSocket 交给命令采集直接读写。
    /// </summary>
    public class TelnetConnection
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(TelnetConnection));
        private const string MORE = "--More--";

        /// <summary>
        /// 登录进行中（ConnectTest 登录开始置 true，结束置 false）
        /// </summary>
        public static bool loginStatu;

        /// <summary>
        /// Connect state: 0 pending, 1 connected, -1 failed. It leaves 0 only through
        /// CompareExchange, so whichever comes first, the connect callback or the timeout, decides
        /// the state.
        /// </summary>
        private int connected;
        private readonly int timeout;
        /// <summary>
        /// Bytes received but not yet parsed. A telnet command cut off at the end of a read waits
        /// here until the rest arrives, because ParseTelnet removes only the bytes it has fully
        /// handled.
        /// </summary>
        private readonly List<byte> pending = new List<byte>();
        private readonly StringBuilder received = new StringBuilder();
        /// <summary>
        /// One Decoder is kept across reads, so a multibyte character split between two packets
        /// still decodes correctly.
        /// </summary>
        private readonly Decoder decoder = Encoding.Default.GetDecoder();

        /// <summary>
        /// 开始连接；timeout 为连接和每次等待提示符的秒数
        /// </summary>
        public TelnetConnection(string ip, int port, int timeout)
        {
            this.timeout = timeout;
            tcpSocket = new TcpClient();
            try
            {
                IAsyncResult ar = tcpSocket.BeginConnect(ip, port, EndConnect, null);
                // Waits timeout * 1000 ms on the connect's handle (5 s becomes 5000 ms). If the
                // connect is still pending, the wait marks it failed before closing the socket, so
                // the callback's later CompareExchange cannot turn -1 into 1.
                ThreadPool.RegisterWaitForSingleObject(ar.AsyncWaitHandle, (state, timedOut) =>
                {
                    if (timedOut && Interlocked.CompareExchange(ref connected, -1, 0) == 0)
                    {
                        logger.Info(string.Format("连接[{0}:{1}]超时", ip, port));
                        tcpSocket.Close();
                    }
                }, null, timeout * 1000, true);
            }
            catch (Exception ex)
            {
                connected = -1;
                logger.Info(string.Format("连接[{0}:{1}]失败：{2}", ip, port, ex.Message));
            }
        }

        private void EndConnect(IAsyncResult ar)
        {
            try
            {
                tcpSocket.EndConnect(ar);
                // Only moves 0 to 1, so a connect that finishes after the timeout has set -1 stays
                // failed.
                Interlocked.CompareExchange(ref connected, 1, 0);
            }
            catch (Exception ex)
            {
                Interlocked.CompareExchange(ref connected, -1, 0);
                logger.Info("连接失败：" + ex.Message);
            }
        }

        /// <summary>
        /// 0 连接中，大于0 已连接，小于0 连接失败
        /// </summary>
        public int Connected
        {
            get { return Volatile.Read(ref connected); }
        }

        public TcpClient tcpSocket { get; private set; }

        public string DeviceName { get; set; }

        /// <summary>
        /// 读取设备输出，直到出现 expected（Key 为 1），或先出现 others 之一、连接断开、超时（Key 为 0）。
        /// Value 为到该处为止读到的文字。more 为 true 时用空格翻过设备的 --More-- 分页，并去掉分页标记。
        /// </summary>
        public KeyValuePair<int, string> WaitFor(string expected, string[] others, bool more)
        {
            // One deadline covers the whole call, so paging through --More-- screens does not
            // extend the timeout.
            DateTime end = DateTime.Now.AddSeconds(timeout);
            while (true)
            {
                string text = received.ToString();
                int at = text.IndexOf(expected, StringComparison.Ordinal);
                int key = at >= 0 ? 1 : 0;
                int length = at >= 0 ? at + expected.Length : -1;
                foreach (string other in others ?? new string[0])
                {
                    int o = text.IndexOf(other, StringComparison.Ordinal);
                    // The earliest match wins, and on a tie expected wins because the test is
                    // strictly less. For example, with the buffer "Password:#", expected "#" and
                    // other "Password:", the call returns key 0 and "Password:", and leaves "#"
                    // for the next call.
                    if (o >= 0 && (length < 0 || o < at))
                    {
                        at = o;
                        key = 0;
                        length = o + other.Length;
                    }
                }
                if (length >= 0)
                {
                    received.Remove(0, length);
                    return new KeyValuePair<int, string>(key, text.Substring(0, length));
                }
                int page = more ? text.LastIndexOf(MORE, StringComparison.Ordinal) : -1;
                // Pages only when the marker ends the buffer with nothing but whitespace after it.
                // It drops the marker and that tail, then sends a space to ask for the next page.
                if (page >= 0 && text.Substring(page + MORE.Length).Trim().Length == 0)
                {
                    received.Remove(page, text.Length - page);
                    Write(" ");
                }
                if (DateTime.Now > end || !Read(end))
                {
                    logger.Info(string.Format("等待[{0}]未果：{1}", expected, text));
                    // On timeout or disconnect, everything buffered is returned and discarded.
                    received.Clear();
                    return new KeyValuePair<int, string>(0, text);
                }
            }
        }

        /// <summary>
        /// 读一次设备输出（至多等到 end），处理其中的 telnet 命令；连接断开或出错返回 false
        /// </summary>
        private bool Read(DateTime end)
        {
            try
            {
                Socket socket = tcpSocket.Client;
                // Polls for at most 200 ms per pass so the deadline is rechecked often. The value
                // is multiplied by 1000 because Poll takes microseconds: 1.5 s left gives 200000.
                int wait = (int)Math.Max(0, Math.Min((end - DateTime.Now).TotalMilliseconds, 200)) * 1000;
                if (!socket.Poll(wait, SelectMode.SelectRead))
                {
                    return true;
                }
                // The buffer is at least one byte, so a readable socket with nothing available
                // still reaches Receive, and a result of 0 reports that the peer closed.
                byte[] data = new byte[Math.Max(socket.Available, 1)];
                int n = socket.Receive(data);
                if (n == 0)
                {
                    return false;
                }
                for (int i = 0; i < n; i++)
                {
                    pending.Add(data[i]);
                }
                ParseTelnet();
                return true;
            }
            catch (Exception ex)
            {
                logger.Info("读取设备输出失败：" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 把收到的字节分成文字和 telnet 命令：只同意 SGA 选项，其余选项一律拒绝
        /// </summary>
        private void ParseTelnet()
        {
            List<byte> text = new List<byte>();
            int i = 0;
            while (i < pending.Count)
            {
                if (pending[i] != (byte)Verbs.IAC)
                {
                    text.Add(pending[i++]);
                    continue;
                }
                if (i + 1 >= pending.Count)
                {
                    // An IAC at the very end of the buffer stays in pending until its verb
                    // arrives.
                    break;
                }
                int verb = pending[i + 1];
                // A doubled IAC is an escaped data byte of that same value, so it is kept once as
                // text.
                if (verb == (int)Verbs.IAC)
                {
                    text.Add(pending[i]);
                    i += 2;
                }
                else if (verb >= (int)Verbs.WILL && verb <= (int)Verbs.DONT)
                {
                    if (i + 2 >= pending.Count)
                    {
                        break;
                    }
                    int option = pending[i + 2];
                    bool sga = option == (int)Options.SGA;
                    // DO asks this side to enable an option, and WILL is the server offering one.
                    // Only SGA is accepted: DO for any other option is answered with WONT, WILL
                    // with DONT, and WONT or DONT get no reply.
                    if (verb == (int)Verbs.DO)
                    {
                        Send((byte)Verbs.IAC, (byte)(sga ? Verbs.WILL : Verbs.WONT), (byte)option);
                    }
                    else if (verb == (int)Verbs.WILL)
                    {
                        Send((byte)Verbs.IAC, (byte)(sga ? Verbs.DO : Verbs.DONT), (byte)option);
                    }
                    i += 3;
                }
                else
                {
                    i += 2;
                }
            }
            pending.RemoveRange(0, i);
            byte[] bytes = text.ToArray();
            char[] chars = new char[decoder.GetCharCount(bytes, 0, bytes.Length)];
            decoder.GetChars(bytes, 0, bytes.Length, chars, 0);
            received.Append(chars);
        }

        /// <summary>
        /// Send lets socket errors propagate. During ParseTelnet, Read catches them and reports
        /// failure.
        /// </summary>
        private void Send(params byte[] bytes)
        {
            tcpSocket.GetStream().Write(bytes, 0, bytes.Length);
        }

        private void Write(string text)
        {
            try
            {
                Send(Encoding.Default.GetBytes(text));
            }
            catch (Exception ex)
            {
                logger.Info("发送失败：" + ex.Message);
            }
        }

        public void WriteLine(string line)
        {
            Write(line + "\r\n");
        }

        public void Close()
        {
            tcpSocket.Close();
        }
    }
}
