/*
 * Runs a continuous ping or a hop-by-hop route trace against one host and writes console-style
 * text to the device model's ping-and-trace log. Both public methods first call Host2Ip, which
 * fills the IP field and returns a non-empty message on failure; on failure they return without
 * logging anything. GetPing keeps sending echo requests while the shared CommonData.NET_OVER_NUM
 * stays zero, and passes each reply to ParseSingleReply. That method updates the sent, received
 * and round-trip counters that ParseTotal later summarizes. GetTraceRoute raises the TTL from 1 to
 * 30, sends three probes per hop and stops at the first hop that answers with Success.
 */
using dotNetBar;
using DeviceCommon.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace DeviceCommon
{
    public class PingClass
    {
        /// <summary>
        /// One hop of the route trace: the hop number, three probe times in milliseconds, and the
        /// first address any probe reported. A time of -1 marks a timed-out probe and is printed as
        /// '*'.
        /// </summary>
        private class TracertLine
        {
            public int ID;
            public int Time1st;
            public int Time2st;
            public int Time3st;
            public string Ip;
        }

        /// <summary>
        /// Host2Ip fills this with the dotted-quad address, and the header and statistics lines
        /// print it.
        /// </summary>
        private string IP = "";
        private int SendTimes = 0;//已发送包个数
        private int ReceiveTimes = 0;//已接收包个数
        /// <summary>
        /// Holds the round-trip times of successful replies only; ParseTotal takes the minimum,
        /// maximum and average from it.
        /// </summary>
        private List<long> ListTravelTime = new List<long>();//往返所经历时间 
        private string HostName = "";//测试的域名

        /// <summary>
        /// The constructor overwrites this with its argument, whose default is 64. Only GetPing
        /// uses it, because GetTraceRoute sets a TTL per hop, and each reply line prints this
        /// configured value rather than one read from the reply.
        /// </summary>
        private int TTL = 48;//Ping TTL
        private int BufferSize = 32;//缓冲区大小
        private int PingTimes = 0;//Ping 次数
        /// <summary>
        /// Timeout in milliseconds for every ping and trace probe.
        /// </summary>
        private int TimeOut = 1000;//超时状态

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="hostNameIP">域名或域名IP</param>
        /// <param name="ttl"></param>
        /// <param name="times"></param>
        /// <param name="bufferLength"></param>
        public PingClass(string hostNameIP, int ttl = 64, int bufferLength = 32, int times = 4)
        {
            HostName = hostNameIP;
            TTL = ttl;
            BufferSize = bufferLength;
            PingTimes = times;
        }

        /// <summary>
        /// 将域名转化为IP地址
        /// </summary>
        /// <returns></returns>
        private string Host2Ip()
        {
            string ret = "";
            if (Regex.IsMatch(HostName, @"^((2[0-4]\d|25[0-5]|[01]?\d\d?)\.){3}(2[0-4]\d|25[0-5]|[01]?\d\d?)$"))
            {
                IP = this.HostName;
            }
            else{
                try
                {
                    IPAddress[] address = Dns.GetHostAddresses(HostName);
                    // Only the first resolved address is kept. If resolution throws or returns no
                    // addresses, the catch returns the not-found message and IP keeps its earlier
                    // value.
                    this.IP = address[0].ToString();
                }
                catch (Exception ex)
                {
                    ret = string.Format("Ping 请求找不到主机 {0}。请检查该名称，然后重试。\r\n", HostName);
                }
            }
            // An empty string means success; callers treat any non-empty text as failure.
            return ret;
        }

        /// <summary>
        /// ping
        /// </summary>
        public void GetPing(DeviceModel dm)
        {
            string hostInfo = Host2Ip();
            if(!string.IsNullOrEmpty(hostInfo))
            {
                return;
            }

            // Every request in the loop reuses this same random payload of BufferSize bytes.
            byte[] buffer = new byte[this.BufferSize];//随机字节数组用作发送缓冲
            new Random().NextBytes(buffer);
            Ping pingSender = new Ping();//实例化Ping类  
            // The second argument sets the don't-fragment flag.
            PingOptions options = new PingOptions(this.TTL, true);//IP选项设置
            PingReply reply;

            StringBuilder sbLog = new StringBuilder();
            sbLog.AppendLine(this.ParseHead());

            // Repeats until some other code sets CommonData.NET_OVER_NUM to a non-zero value.
            // Nothing in this method changes it.
            while (CommonData.NET_OVER_NUM==0)
            {
                // The request targets HostName rather than the resolved IP, and each call blocks
                // for up to TimeOut milliseconds.
                reply = pingSender.Send(this.HostName, this.TimeOut, buffer, options);
                sbLog.AppendLine(ParseSingleReply(reply));
                Thread.Sleep(1000);
            }
            pingSender.Dispose();

            // After a stop caused by an error, nothing goes into the device log, not even the
            // replies already collected.
            if (CommonData.STOP_UNEXPECTED)
                return;

            sbLog.AppendLine(this.ParseTotal());

            // The whole text is appended in one call after the loop, so the log gets nothing while
            // pinging is still running.
            dm.logModel.pingAndTracertLog.Append(sbLog);
        }

        /// <summary>
        /// 路由跟踪
        /// </summary>
        /// <param name="dm"></param>
        public void GetTraceRoute(DeviceModel dm)
        {
            string hostInfo = Host2Ip();

            if (!string.IsNullOrEmpty(hostInfo))
            {
                return;
            }

            StringBuilder sbLog = new StringBuilder();

            sbLog.AppendLine("通过最多 30 个跃点跟踪");
            sbLog.AppendLine(string.Format("到 {0} [{1}] 的路由:\r\n", HostName, IP));

            Ping p = new Ping();
            bool isEnd = false;
            // Hop i is probed with TTL = i. Routers i hops away answer with TtlExpired, and the
            // destination answers with Success.
            for (int i = 1; i <= 30; i++)
            {
                byte[] buffer = new byte[this.BufferSize];//随机字节数组用作发送缓冲
                new Random().NextBytes(buffer);
                PingOptions options = new PingOptions(i, true);//IP选项设置

                TracertLine line = new TracertLine();
                line.ID = i;

                // Elapsed time comes from DateTime.Now, and only the Milliseconds component of the
                // TimeSpan is stored; for example, 1.25 s is stored as 250.
                DateTime dTimeStart = DateTime.Now;
                PingReply reply = p.Send(HostName, TimeOut, buffer, options);
                // Any status other than Success, TtlExpired or TimedOut leaves this time at its
                // default of 0.
                if (reply.Status == IPStatus.Success)
                {
                    line.Time1st = (DateTime.Now - dTimeStart).Milliseconds;
                    // Reaching the destination does not cut the hop short: the remaining probes
                    // still run, and the loop breaks only after the line is printed.
                    isEnd = true;
                }
                if (reply.Status == IPStatus.TtlExpired)
                {
                    line.Time1st = (DateTime.Now - dTimeStart).Milliseconds;
                }
                if (reply.Status == IPStatus.TimedOut)
                {
                    line.Time1st = -1;
                }
                // Only the first probe that reports an address sets the hop's IP; later probes on
                // the same hop cannot overwrite it.
                if(string.IsNullOrEmpty(line.Ip) && reply.Address!=null)
                {
                    line.Ip = reply.Address.ToString();
                }
                Thread.Sleep(500);

                dTimeStart = DateTime.Now;
                reply = p.Send(HostName, TimeOut, buffer, options);
                if (reply.Status == IPStatus.Success)
                {
                    line.Time2st = (DateTime.Now - dTimeStart).Milliseconds;
                    isEnd = true;
                }
                if (reply.Status == IPStatus.TtlExpired)
                {
                    line.Time2st = (DateTime.Now - dTimeStart).Milliseconds;
                }
                if (reply.Status == IPStatus.TimedOut)
                {
                    line.Time2st = -1;
                }
                if (string.IsNullOrEmpty(line.Ip) && reply.Address != null)
                {
                    line.Ip = reply.Address.ToString();
                }
                Thread.Sleep(500);

                dTimeStart = DateTime.Now;
                reply = p.Send(HostName, TimeOut, buffer, options);
                if (reply.Status == IPStatus.Success)
                {
                    line.Time3st = (DateTime.Now - dTimeStart).Milliseconds;
                    isEnd = true;
                }
                if (reply.Status == IPStatus.TtlExpired)
                {
                    line.Time3st = (DateTime.Now - dTimeStart).Milliseconds;
                }
                if (reply.Status == IPStatus.TimedOut)
                {
                    line.Time3st = -1;
                }
                if (string.IsNullOrEmpty(line.Ip) && reply.Address != null)
                {
                    line.Ip = reply.Address.ToString();
                }
                Thread.Sleep(500);

                // When no probe reported an address, the address column shows the timeout text.
                if (string.IsNullOrEmpty(line.Ip))
                {
                    line.Ip = "请求超时。";
                }
                
                // The Replace turns each -1 time into ' *'. For example, times 12, -1 and 15 at
                // hop 3 print ' 3\t12 ms\t *\t15 ms\t' followed by the address.
                string result = string.Format("{0}\t{1} ms\t{2} ms\t{3} ms\t{4}\t",
                line.ID.ToString().PadLeft(2), line.Time1st.ToString().PadLeft(2), line.Time2st.ToString().PadLeft(2), line.Time3st.ToString().PadLeft(2), line.Ip).Replace("-1 ms", " *");

                sbLog.AppendLine(result);
                // If no hop reaches the destination, all 30 lines are printed.
                if (isEnd)
                {
                    break;
                }
            }
            p.Dispose();
            sbLog.AppendLine("\r\n跟踪完成。");
            dm.logModel.pingAndTracertLog.Append(sbLog);
        }

        /// <summary>
        /// ping操作的头部info
        /// </summary>
        /// <returns></returns>
        private string ParseHead()
        {
            // Prints the resolved IP next to the host name, so Host2Ip must have run first.
            string info = string.Format("正在 Ping {0} [{1}] 具有 {2} 字节的数据:\r\n", this.HostName, this.IP, this.BufferSize);
            return info;
        }

        /// <summary>
        /// 每次ping操作的info
        /// </summary>
        /// <returns></returns>
        private string ParseSingleReply(PingReply reply)
        {
            string info = "";
            // Every call counts as a sent packet, including one with a null reply.
            this.SendTimes++;//发送数加1
            if (reply != null)
            {
                // Any status other than Success, not only TimedOut, is printed as a request
                // timeout and left out of ListTravelTime.
                if (reply.Status == IPStatus.Success)
                {
                    this.ReceiveTimes++;
                    ListTravelTime.Add(reply.RoundtripTime);
                    info = string.Format("来自 {0} 的回复: 字节={1} 时间={2}ms TTL={3}", reply.Address.ToString(), reply.Buffer.Length, reply.RoundtripTime, this.TTL);
                }
                else
                {
                    info = "请求超时。";
                }
            }
            else
            {
                info = "没有得到该主机的回复。";
            }
            return info;
        }

        /// <summary>
        /// ping操作的统计info
        /// </summary>
        /// <returns></returns>
        private string ParseTotal()
        {
            int lostNum = SendTimes - ReceiveTimes;
            double lostRate = 0;
            if (SendTimes > 0)
            {
                // The ratio is rounded to two decimals before scaling. For example, 1 lost of 3
                // sent gives 0.33, then 33. When nothing was sent, the rate stays 0.
                lostRate = Math.Round(lostNum * 1.0 / this.SendTimes, 2) * 100;
            }
            long maxTimes = 0;
            long minTimes = 0;
            long aveTimes = 0;
            if (this.ListTravelTime.Count > 0)
            {
                maxTimes = ListTravelTime.Max();
                minTimes = ListTravelTime.Min();
                // The average is truncated to whole milliseconds. With no successful replies, the
                // minimum, maximum and average all print as 0.
                aveTimes = (long)ListTravelTime.Average();
            }

            string info = string.Format("{0} 的 Ping 统计信息:\r\n" +
                "    数据包: 已发送 = {1}，已接收 = {2}，丢失 = {3} ({4}% 丢失)，\r\n" +
                "往返行程的估计时间(以毫秒为单位):\r\n" +
                "    最短 = {5}ms，最长 = {6}ms，平均 = {7}ms\r\n",
                this.IP, this.SendTimes, this.ReceiveTimes, lostNum, lostRate, minTimes, maxTimes, aveTimes);
            return info;
        }
    }
}
