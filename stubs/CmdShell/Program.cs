// Stand-in for the Windows command shell (cmd.exe /c <command>): answers the PC checks' commands in the Chinese-locale Windows form, from this machine's real network data.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text.RegularExpressions;

namespace CmdShell
{
    public static class Program
    {
        private const int Timeout = 1000;

        public static int Main(string[] args)
        {
            string line = string.Join(" ", args.SkipWhile(a => !a.Equals("/c", StringComparison.OrdinalIgnoreCase)).Skip(1)).Replace('–', '-').Trim();
            string name = Regex.Match(line, @"^[^\s/]*").Value.ToLowerInvariant();
            string[] words = line.Substring(name.Length).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            string option = string.Join(" ", words).ToLowerInvariant();
            // Only these exact command forms are answered. Real cmd runs any program, while here
            // everything else gets the not-recognized message.
            if (name == "route" && option == "print") RoutePrint();
            else if (name == "ipconfig" && option == "/all") IpconfigAll();
            else if (name == "netsh" && Regex.IsMatch(option, @"^wlan sh(ow)? i(nterfaces)?$")) Wlan();
            else if (name == "arp" && option == "-a") Arp();
            else if (name == "ping" && words.Length == 1) Ping(words[0]);
            else if (name == "tracert" && words.Length == 1) Tracert(words[0]);
            else
            {
                Console.WriteLine("'{0}' 不是内部或外部命令，也不是可运行的程序\r\n或批处理文件。", line);
                return 1;
            }
            return 0;
        }

        private static NetworkInterface[] Adapters()
        {
            return NetworkInterface.GetAllNetworkInterfaces().Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback).ToArray();
        }

        private static UnicastIPAddressInformation[] IPv4(NetworkInterface n)
        {
            return n.GetIPProperties().UnicastAddresses.Where(u => u.Address.AddressFamily == AddressFamily.InterNetwork).ToArray();
        }

        private static string[] Gateways(NetworkInterface n)
        {
            return n.GetIPProperties().GatewayAddresses.Select(g => g.Address).Where(a => a.AddressFamily == AddressFamily.InterNetwork).Select(a => a.ToString()).ToArray();
        }

        private static string Mac(NetworkInterface n, string separator)
        {
            return string.Join(separator, n.GetPhysicalAddress().GetAddressBytes().Select(b => b.ToString("x2")));
        }

        private static string And(IPAddress a, IPAddress mask)
        {
            byte[] b = a.GetAddressBytes(), m = mask.GetAddressBytes();
            return new IPAddress(b.Select((x, i) => (byte)(x & m[i])).ToArray()).ToString();
        }

        private static void Field(string label, object value)
        {
            for (int width = label.Sum(c => c > 127 ? 2 : 1); width < 35; width++)
            {
                label += width % 2 == 0 ? "." : " ";
            }
            Console.WriteLine("   " + label + " : " + value);
        }

        private static void RoutePrint()
        {
            string rule = new string('=', 75), row = "{0,17} {1,16} {2,16} {3,16} {4,6}";
            Console.WriteLine(rule + "\r\n接口列表");
            foreach (NetworkInterface n in NetworkInterface.GetAllNetworkInterfaces())
            {
                Console.WriteLine("{0,3}...{1,-18}......{2}", n.GetIPProperties().GetIPv4Properties()?.Index, Mac(n, " "), n.Description);
            }
            Console.WriteLine(rule + "\r\n\r\nIPv4 路由表\r\n" + rule + "\r\n活动路由:");
            Console.WriteLine("网络目标        网络掩码          网关       接口   跃点数");
            foreach (NetworkInterface n in NetworkInterface.GetAllNetworkInterfaces().Where(i => i.OperationalStatus == OperationalStatus.Up))
            {
                foreach (UnicastIPAddressInformation u in IPv4(n))
                {
                    foreach (string gateway in Gateways(n))
                    {
                        // Metrics are fixed at 25 and 281 here, while Windows route print shows
                        // each route's actual metric.
                        Console.WriteLine(row, "0.0.0.0", "0.0.0.0", gateway, u.Address, 25);
                    }
                    Console.WriteLine(row, And(u.Address, u.IPv4Mask), u.IPv4Mask, "在链路上", u.Address, 281);
                    Console.WriteLine(row, u.Address, "255.255.255.255", "在链路上", u.Address, 281);
                }
            }
            Console.WriteLine(rule + "\r\n永久路由:");
            // Persistent routes are built from the gateways of adapters without DHCP, whereas
            // Windows lists the routes stored with route -p.
            string[] persistent = Adapters().Where(n => !n.GetIPProperties().GetIPv4Properties().IsDhcpEnabled).SelectMany(Gateways).ToArray();
            if (persistent.Length == 0)
            {
                Console.WriteLine("  无");
            }
            else
            {
                Console.WriteLine("  网络地址          网络掩码  网关地址  跃点数");
                foreach (string gateway in persistent)
                {
                    Console.WriteLine(row, "0.0.0.0", "0.0.0.0", gateway, "默认", "");
                }
            }
            Console.WriteLine(rule);
        }

        private static void IpconfigAll()
        {
            IPGlobalProperties global = IPGlobalProperties.GetIPGlobalProperties();
            Console.WriteLine("\r\nWindows IP 配置\r\n");
            Field("主机名", global.HostName);
            Field("主 DNS 后缀", global.DomainName);
            // Always 否 here, and NetBIOS below is always 已启用, unlike ipconfig, which reports the
            // real settings.
            Field("IP 路由已启用", "否");
            foreach (NetworkInterface n in Adapters())
            {
                IPInterfaceProperties ip = n.GetIPProperties();
                Console.WriteLine("\r\n{0}适配器 {1}:\r\n", n.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 ? "无线局域网" : "以太网", n.Name);
                if (n.OperationalStatus != OperationalStatus.Up)
                {
                    Field("媒体状态", "媒体已断开连接");
                }
                Field("连接特定的 DNS 后缀", ip.DnsSuffix);
                Field("描述", n.Description);
                Field("物理地址", Mac(n, "-").ToUpperInvariant());
                Field("DHCP 已启用", ip.GetIPv4Properties().IsDhcpEnabled ? "是" : "否");
                if (n.OperationalStatus != OperationalStatus.Up)
                {
                    continue;
                }
                foreach (UnicastIPAddressInformation u in IPv4(n))
                {
                    Field("IPv4 地址", u.Address + "(首选) ");
                    Field("子网掩码", u.IPv4Mask);
                }
                Field("默认网关", string.Join("\r\n" + new string(' ', 39), Gateways(n)));
                Field("DNS 服务器", string.Join("\r\n" + new string(' ', 39), ip.DnsAddresses.Where(a => a.AddressFamily == AddressFamily.InterNetwork)));
                Field("TCPIP 上的 NetBIOS", "已启用");
            }
        }

        private static void Wlan()
        {
            NetworkInterface[] wlan = Adapters().Where(n => n.NetworkInterfaceType == NetworkInterfaceType.Wireless80211).ToArray();
            if (wlan.Length == 0)
            {
                Console.WriteLine("系统上没有无线接口。");
                return;
            }
            Console.WriteLine("\r\n系统上有 {0} 个接口:\r\n", wlan.Length);
            foreach (NetworkInterface n in wlan)
            {
                Console.WriteLine("    名称                   : " + n.Name);
                Console.WriteLine("    描述                   : " + n.Description);
                Console.WriteLine("    物理地址               : " + Mac(n, ":"));
                Console.WriteLine("    状态                   : " + (n.OperationalStatus == OperationalStatus.Up ? "已连接" : "已断开连接") + "\r\n");
            }
        }

        /// <summary>The ARP cache as the kernel lists it (/proc/net/arp), grouped by the interface address.</summary>
        private static void Arp()
        {
            // Reads the Linux ARP table, so on Windows, where this file is absent, every interface
            // lists no entries; real arp -a shows the Windows ARP cache.
            string[] lines = File.Exists("/proc/net/arp") ? File.ReadAllLines("/proc/net/arp").Skip(1).ToArray() : new string[0];
            foreach (NetworkInterface n in Adapters().Where(i => i.OperationalStatus == OperationalStatus.Up))
            {
                foreach (UnicastIPAddressInformation u in IPv4(n))
                {
                    Console.WriteLine("\r\n接口: {0} --- 0x{1:x}", u.Address, n.GetIPProperties().GetIPv4Properties().Index);
                    Console.WriteLine("  Internet 地址         物理地址              类型");
                    foreach (string[] f in lines.Select(l => l.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)).Where(f => f.Length > 5 && f[5] == n.Name))
                    {
                        Console.WriteLine("  {0,-22}{1,-22}{2}", f[0], f[3].Replace(':', '-'), f[2] == "0x6" ? "静态" : "动态");
                    }
                }
            }
        }

        private static IPAddress Resolve(string host)
        {
            IPAddress address;
            return IPAddress.TryParse(host, out address) ? address : Dns.GetHostAddresses(host).First(a => a.AddressFamily == AddressFamily.InterNetwork);
        }

        private static void Ping(string host)
        {
            IPAddress address = Resolve(host);
            Console.WriteLine("\r\n正在 Ping {0} 具有 32 字节的数据:", host == address.ToString() ? host : host + " [" + address + "]");
            var times = new System.Collections.Generic.List<long>();
            using (Ping ping = new Ping())
            {
                for (int i = 0; i < 4; i++)
                {
                    PingReply reply = ping.Send(address, Timeout, new byte[32]);
                    if (reply.Status == IPStatus.Success)
                    {
                        times.Add(reply.RoundtripTime);
                        // When Options is missing, the TTL is fixed at 64, whereas Windows ping
                        // prints the reply's own TTL.
                        Console.WriteLine("来自 {0} 的回复: 字节=32 时间{1}ms TTL={2}", reply.Address, reply.RoundtripTime < 1 ? "<1" : "=" + reply.RoundtripTime, reply.Options == null ? 64 : reply.Options.Ttl);
                    }
                    else
                    {
                        Console.WriteLine("请求超时。");
                    }
                    if (i < 3) System.Threading.Thread.Sleep(1000);
                }
            }
            Console.WriteLine("\r\n{0} 的 Ping 统计信息:", address);
            Console.WriteLine("    数据包: 已发送 = 4，已接收 = {0}，丢失 = {1} ({2}% 丢失)，", times.Count, 4 - times.Count, (4 - times.Count) * 25);
            if (times.Count > 0)
            {
                Console.WriteLine("往返行程的估计时间(以毫秒为单位):\r\n    最短 = {0}ms，最长 = {1}ms，平均 = {2}ms", times.Min(), times.Max(), (long)times.Average());
            }
        }

        private static void Tracert(string host)
        {
            IPAddress address = Resolve(host);
            Console.WriteLine(host == address.ToString() ? "\r\n通过最多 30 个跃点跟踪到 {1} 的路由\r\n" : "\r\n通过最多 30 个跃点跟踪\r\n到 {0} [{1}] 的路由:\r\n", host, address);
            using (Ping ping = new Ping())
            {
                for (int ttl = 1; ttl <= 30; ttl++)
                {
                    string times = "";
                    IPAddress hop = null;
                    bool reached = false;
                    for (int probe = 0; probe < 3; probe++)
                    {
                        DateTime start = DateTime.Now;
                        PingReply reply = ping.Send(address, Timeout, new byte[32], new PingOptions(ttl, true));
                        int ms = (int)(DateTime.Now - start).TotalMilliseconds;
                        bool answered = reply.Status == IPStatus.Success || reply.Status == IPStatus.TtlExpired;
                        times += answered ? (ms < 1 ? "<1" : ms.ToString()).PadLeft(5) + " ms  " : "    *    ";
                        hop = hop ?? (answered ? reply.Address : null);
                        reached |= reply.Status == IPStatus.Success;
                    }
                    // Hops are shown as bare addresses; Windows tracert also looks up host names
                    // unless -d is given.
                    Console.WriteLine("{0,3} {1} {2}", ttl, times, hop == null ? "请求超时。" : hop.ToString());
                    if (reached) break;
                }
            }
            Console.WriteLine("\r\n跟踪完成。");
        }
    }
}
