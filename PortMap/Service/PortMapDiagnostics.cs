/*
 * Runs a fixed sequence of port-mapping checks on device command outputs that are already stored
 * in the result object's ListCommand, keyed by command text, and records each problem it finds as
 * a numbered finding through addResult. portMapDiagnostics first builds the interface lists (WAN,
 * up, value-added WAN and LAN) with CommonDiagnostics helpers. It then runs the device-wide
 * checks, the policy-route checks, the static-mapping config check that fills mapSrcAddrList, and
 * the peanut DNS check. Each collected mapping source address then goes through the per-address
 * checks, which pass WAN interfaces on to CheckUpWanInterface or CheckDownWanInterface. The
 * interface lists and mapSrcAddrList are instance state filled inside portMapDiagnostics, so every
 * check method depends on running within that call.
 */
using DeviceCommon.Service;
using DeviceCommon.Tools;
using dotNetBar;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text.RegularExpressions;

namespace PortMap.Service
{
    /// <summary>
    /// Diagnoses static port-mapping failures from command outputs already collected in
    /// ListCommand. Each finding is recorded through diagnosticsResult.addResult by its number. A
    /// missing or empty output makes the matching check add nothing.
    /// </summary>
    public class PortMapDiagnostics
    {
        /// <summary>
        /// 运行结果
        /// </summary>
        private NameValueCollection ListCommand;

        /// <summary>
        /// 公共诊断工具对象
        /// </summary>
        private CommonDiagnostics commonDiagnostics;
        /// <summary>
        /// 公共结果集
        /// </summary>
        private DiagnosticsResult diagnosticsResult;

        /// <summary>
        /// 本机IP
        /// </summary>
        private String PCIP = "";
        /// <summary>
        /// 本机网关
        /// </summary>
        private String PCGate = "";
        /// <summary>
        /// 本机Mac
        /// </summary>
        private String PCMac = "";
        /// <summary>
        /// 映射源路径
        /// </summary>
        private List<String> mapSrcAddrList = new List<String>();
        /// <summary>
        /// 所有从设备中获取的广域网口
        /// </summary>
        private List<String> interWanList;
        /// <summary>
        /// 所有Up的广域网口
        /// </summary>
        private List<String> interWanUpList;
        /// <summary>
        /// 增值中Up的广域网口
        /// </summary>
        private List<String> addWanUpList;
        /// <summary>
        /// 所有Up的Gi广域网口
        /// </summary>
        private List<String> interWanUpGiList;
        /// <summary>
        /// Up的内网口
        /// </summary>
        private List<String> interLanUpList;

        #region 初始化数据

        /// <summary>
        /// 1. Interface With IP
        /// </summary>
        private List<String> interWan01List = new List<String>();
        /// <summary>
        /// 2. Nat Dst Interface Of "show ip nat translations"
        /// </summary>
        private List<String> interWan02List = new List<String>();
        /// <summary>
        /// Interface And IP
        /// </summary>
        private Dictionary<String, String> dgInterWanDict = new Dictionary<String, String>();

        /// <summary>
        /// 增值中所有的广域网口
        /// </summary>
        private List<String> addWanList = new List<String>();
        /// <summary>
        /// 1. All Up Interface From The Device
        /// </summary>
        private List<String> interUpList = new List<String>();
        /// <summary>
        /// 增值中所有Up的广域网口
        /// </summary>
        private List<String> addUpList = new List<String>();
        /// <summary>
        /// 所有从设备中获取的内网口
        /// </summary>
        private List<String> interLanSysList = new List<String>();
        #endregion

        /// <summary>
        /// 诊断构造函数
        /// </summary>
        /// <param name="diagnosticsResult">公共结果集</param>
        public PortMapDiagnostics(DiagnosticsResult diagnosticsResult)
        {
            // The local IP and MAC are read once here. An empty PCIP makes CheckStaticMappingConfig
            // fall back to every static mapping in the config, and an empty PCMac suppresses
            // findings 3 and 5.
            ListCommand = diagnosticsResult.ListCommand;
            // The helper object is built over the result's log model. Its methods fill the
            // interface lists at the start of portMapDiagnostics and supply the table, IP and
            // private-address helpers that the checks use.
            commonDiagnostics = new CommonDiagnostics(diagnosticsResult.logModel);
            PCGate = commonDiagnostics.localPCGate();
            this.diagnosticsResult = diagnosticsResult;
            // This call comes before CommonData.TROUBLE_MAC and CommonData.TROUBLE_IP are read
            // into the fields below, and the order is kept here.
            commonDiagnostics.findLogByVariable();
            PCMac = CommonData.TROUBLE_MAC;
            PCIP = CommonData.TROUBLE_IP;
        }

        #region Diagnostics

        /// <summary>
        /// 端口映射
        /// </summary>
        public void portMapDiagnostics()
        {
            #region 诊断初始化

            #region 所有端口
            //匹配 Interface
            commonDiagnostics.interWan01(interWan01List);
            //匹配 Interface 对应 IP
            commonDiagnostics.interWan02(interWan02List);
            //匹配 Interface 对应 IP 拨号
            commonDiagnostics.dgInterWan02(dgInterWanDict);
            //广域网口
            interWanList = interWan01List.Union(interWan02List).ToList();
            //增值中广域网口
            commonDiagnostics.addWan(interWanList, addWanList);
            //Up网口和增值中Up的网口
            commonDiagnostics.interUpAndAddUp(interUpList, addUpList, true);
            //Up的广域网口
            interWanUpList = interWanList.Intersect(interUpList).ToList();
            //Up的广域网口排序
            interWanUpList.Sort(new GiDialerComparer());
            //增值中Up的广域网口
            addWanUpList = addWanList.Intersect(addUpList).ToList();
            //Up的广域网口(从Up的网口中重新匹配)
            interWanUpGiList = interWan01List.Intersect(interUpList).ToList();
            //内网网口
            commonDiagnostics.interLanSys(interLanSysList);
            //Up的内网网口
            interLanUpList = interLanSysList.Intersect(interUpList).ToList();
            #endregion

            #region 诊断1
            // These device-wide checks read only raw command outputs and none of the interface
            // lists built above, so each can add its finding on its own.
            CheckGeneralDeviceIssues();
            #endregion

            #region 诊断2
            // The policy-route checks use interWanList to decide whether a next hop leaves through
            // a WAN interface, so they must run after the lists above are built.
            CheckPolicyRoutes();
            #endregion

            #region 诊断3
            // This is the only step that fills mapSrcAddrList. Both the peanut check and the
            // per-address loop below read that list.
            CheckStaticMappingConfig();
            #endregion

            #region 诊断4
            // The check depends on mapSrcAddrList.Count, so it must follow
            // CheckStaticMappingConfig.
            CheckPeanutNatDns();
            #endregion

            #region 诊断5
            // mapSrcAddrList is filled only by CheckStaticMappingConfig, so the checks above must run
            // before this loop. If the list is empty, none of the per-address checks run.
            foreach (String mapSrcAddr in mapSrcAddrList)
            {
                //诊断5-1
                CheckSourceNatInsideAndFlows(mapSrcAddr);

                //诊断5-2
                CheckWebAuthFreeUser(mapSrcAddr);

                //诊断5-3
                CheckFtpAlg(mapSrcAddr);

                //诊断5-4
                CheckAppAuthExemption(mapSrcAddr);

                //诊断5-5
                CheckSourceReachable(mapSrcAddr);

                //诊断5-6
                CheckInterfaceMappings(mapSrcAddr);

                //诊断5-7
                CheckAddressMappings(mapSrcAddr);
            }
            #endregion

            #endregion
        }
        #endregion


        #region 诊断1

        /// <summary>
        /// 诊断1
        /// </summary>
        private void CheckGeneralDeviceIssues()
        {
            //取得Version
            String copyResult = ListCommand["show version"];
            // Each block in this method reads one command output and is skipped on its own when
            // that output is missing or empty, so one absent command does not hide the other
            // findings.
            if (String.IsNullOrEmpty(copyResult) == false)
            {
                // Group 1 takes the build number after "4b" and group 2 the patch after "p". For
                // example "RGOS 10.3(4b11)p3" gives ver "11" and patch "3", and 3 < 5 records
                // finding 66. Builds "8" and "10" record it at any patch.
                String regex = @"System software version.+RGOS 10.3\(4b(\d+)\)p(\d+), Release.+";
                Match match = Regex.Match(copyResult, regex, RegexOptions.IgnoreCase);
                String ver = match.Groups[1].Value.Trim();  //指 install_surpport_8.rgn 中的 8
                String patch = match.Groups[2].Value.Trim();    //指 install_surpport_8.rgn 中的 5
                // Int32.Parse(patch) is reached only when ver is "11". If the version line does
                // not match, both groups are empty, every comparison fails and nothing is parsed.
                if (String.Equals(ver, "8") || String.Equals(ver, "10") || (String.Equals(ver, "11") && Int32.Parse(patch) < 5))
                {
                    diagnosticsResult.addResult(66, null, null, null);
                }
            }

            //重复IP地址(通过查SYSLOG实现)
            copyResult = ListCommand["show logging"];
            if (String.IsNullOrEmpty(copyResult) == false)
            {
                // Either log text is enough. The ARP message is matched with non-breaking spaces
                // between its words, while the DHCP message uses ordinary spaces.
                String regex = @"(?:%ARP-4-DUPADDR:\u00A0Duplicate\u00A0address)|(?:%DHCPD-4-PING_CONFLICT: DHCP address conflict)";
                if (Regex.IsMatch(copyResult, regex, RegexOptions.IgnoreCase))
                {
                    // Only one finding 63 is recorded, however many matching log entries there
                    // are.
                    diagnosticsResult.addResult(63, null, null, null);
                }
            }

            //用户策略限制  layer23 deny-mode enable
            copyResult = ListCommand["show running-config"];
            if (String.IsNullOrEmpty(copyResult) == false)
            {
                // The pattern has no Multiline or Singleline option, so ".+" stays within one
                // line. Any subscriber line that ends in "attribute deny" qualifies.
                String regex = @"subscriber set .+ attribute deny";
                if (Regex.IsMatch(copyResult, regex, RegexOptions.IgnoreCase))
                {
                    diagnosticsResult.addResult(62, null, null, null);
                }
                // With Multiline, "^" anchors at every line start. The command therefore counts
                // only when it begins a line, and an indented occurrence inside a block does not
                // match.
                regex = @"^layer23 deny-mode enable";
                if (Regex.IsMatch(copyResult, regex, RegexOptions.IgnoreCase | RegexOptions.Multiline))
                {
                    // Findings 62 and 61 are tested independently, so one config can record both.
                    diagnosticsResult.addResult(61, null, null, null);
                }
            }

            //检查花生派状态
            copyResult = ListCommand["show peanutinfo"];
            if (String.IsNullOrEmpty(copyResult) == false)
            {
                // Any "peanut state" line that later contains "linking" records finding 54.
                // CheckPeanutNatDns looks for the "success" state instead.
                String regex = @"peanut state:.+linking";
                if (Regex.IsMatch(copyResult, regex, RegexOptions.IgnoreCase))
                {
                    diagnosticsResult.addResult(54, null, null, null);
                }
            }



        }

        #endregion

        #region 诊断2

        /// <summary>
        /// 诊断2：本PC是否为默认网关
        /// </summary>
        private void CheckPolicyRoutes()
        {
            //取得运行配置
            String copyResult = ListCommand["show running-config"];
            if (String.IsNullOrEmpty(copyResult) == false)
            {
                // The lazy group walks the indented lines under an interface until " ip policy
                // route-map". The tail then runs to the block's closing "!".
                String regex = @"interface (.+)\r?\n(?: .+\r?\n)*? ip policy route-map (.+)[\s\S]+?!";
                // Group 1 is the interface name and group 2 is the route-map name that the
                // interface applies. Only the names are used below.
                MatchCollection matchs2 = Regex.Matches(copyResult, regex, RegexOptions.IgnoreCase);
                // The names are joined with "|" to form a regex alternation. For example, maps "A"
                // and "B" give "A|B|", which the trim below turns into "A|B".
                String routeMaps = "";  //整理Route Map
                foreach (Match match in matchs2)
                {
                    routeMaps = routeMaps + match.Groups[2].Value.Trim() + "|";
                }
                // An empty string means no interface applies a policy route map, and then none of
                // the route-map checks run.
                if (String.IsNullOrEmpty(routeMaps) == false)
                {
                    //去掉最后一个|
                    routeMaps = routeMaps.TrimEnd('|');
                    //匹配路由配置
                    regex = String.Format(@"route-map ({0}) permit[\s\S]*?!", routeMaps);
                    // This finds each "route-map NAME permit" block that names an applied map,
                    // running lazily up to the next "!". Group 1 is the map name, and each block
                    // is checked on its own.
                    matchs2 = Regex.Matches(copyResult, regex, RegexOptions.IgnoreCase);
                    foreach (Match match in matchs2)
                    {
                        //路由表值
                        String routeMapValue = match.Value.Trim();
                        //路由表名称
                        String routeMapName = match.Groups[1].Value.Trim();
                        //没有配置指定接口或指定下一跳
                        if (routeMapValue.Contains(" set ") == false)
                        {
                            // Finding 70 records a map block with no " set " line at all.
                            diagnosticsResult.addResult(70, new String[] { routeMapName },
                                new String[] { routeMapName }, null);
                            // A route map with no "set" has nothing to check, so the next-hop
                            // checks are skipped for it.
                            continue;
                        }
                        //指定接口(无需检查致不通故障)
                        if (routeMapValue.Contains(" set interface "))
                        {
                            // Finding 72 is recorded for an interface-based set, but the next-hop
                            // checks below still run for the same block.
                            diagnosticsResult.addResult(72, new String[] { routeMapName },
                                new String[] { routeMapName }, null);
                        }
                        regex = @"set ip next-hop (.+)";
                        // Each "set ip next-hop" line in the block gives one match, and group 1
                        // holds the rest of that line as the next hop.
                        MatchCollection matchs = Regex.Matches(routeMapValue, regex, RegexOptions.IgnoreCase);
                        //没有配置下一跳
                        if (matchs.Count == 0)
                        {
                            // Finding 71 records a block that has set lines but no next-hop line.
                            // The foreach below then has nothing to iterate.
                            diagnosticsResult.addResult(71, new String[] { routeMapName },
                            new String[] { routeMapName }, null);
                        }
                        // Each next hop is traced through route, interface, ping and ARP, and the
                        // first conclusive step records its finding.
                        foreach (Match match3 in matchs)
                        {
                            //授权网关地址
                            String nextHop = match3.Groups[1].Value.Trim();
                            // NameValueCollection keys are case-insensitive by default, so "Show
                            // ip route" here and "show ip route" elsewhere refer to the same
                            // stored output.
                            String copyResult2 = ListCommand[String.Format("Show ip route {0}", nextHop)];
                            // A missing route output for this next hop skips it silently, without
                            // a finding.
                            if (String.IsNullOrEmpty(copyResult2) == false)
                            {
                                //找不到路由匹配到授权网关
                                if (copyResult2.Contains("% Network not in table"))
                                {
                                    diagnosticsResult.addResult(73, new String[] { routeMapName, nextHop },
                                        new String[] { routeMapName, nextHop }, null);
                                    // This continue moves on to the next next-hop of the same
                                    // route map.
                                    continue;
                                }

                                //授权网关路由端口
                                regex = @"via (GigabitEthernet [\d\/\.]+|dialer \d+)";
                                // Only the first "via" in the route output is used. It is either a
                                // "GigabitEthernet" name with its slot numbers or "dialer N".
                                Match match2 = Regex.Match(copyResult2, regex, RegexOptions.IgnoreCase);
                                if (match2.Success)
                                {
                                    //授权网关路由端口的值
                                    String nextHopInterface = match2.Groups[1].Value.Trim();
                                    //不在广域网列表内 = 配置错误
                                    if (interWanList.Contains(nextHopInterface) == false)
                                    {
                                        // The first array holds the interface and the second holds
                                        // the next hop, so one finding can be shown in two ways.
                                        diagnosticsResult.addResult(74,
                                            new String[] { routeMapName, nextHopInterface }, new String[] { routeMapName, nextHop }, null);
                                        // A next hop routed out of a non-WAN interface is reported
                                        // as finding 74, and its ping and ARP checks are skipped.
                                        continue;
                                    }
                                    // The ping key starts with a capital "P". The lookup still
                                    // matches a lowercase key because NameValueCollection compares
                                    // keys case-insensitively.
                                    copyResult2 = ListCommand[String.Format("Ping {0}", nextHop)];
                                    // Without a ping output for the next hop, neither finding 75
                                    // nor the ARP checks happen.
                                    if (String.IsNullOrEmpty(copyResult2) == false)
                                    {

                                        //授权网关可ping通 = 授权网关ARP正常(不是预期结果)。
                                        if (copyResult2.Contains("!"))
                                        {
                                            // A "!" in the ping output counts as a reply. A
                                            // reachable next hop records finding 75 with the
                                            // interface name.
                                            diagnosticsResult.addResult(75,
                                                new String[] { nextHopInterface }, new String[] { routeMapName }, null);
                                        }
                                        else
                                        {
                                            //获取ARP表
                                            copyResult2 = ListCommand["show arp"];
                                            // This branch is reached only when the ping had no
                                            // reply. The next hop's ARP presence then splits the
                                            // result into finding 77 (present) or finding 76
                                            // (absent).
                                            if (String.IsNullOrEmpty(copyResult2) == false)
                                            {
                                                // The next hop must appear with a space on each
                                                // side, so it only matches as a whole column in an
                                                // ARP line.
                                                regex = String.Format(@" {0} .+", nextHop);
                                                //授权网关的IP在ARP表中(不考虑授权网关为该虚拟网关)
                                                if (Regex.IsMatch(copyResult2, regex, RegexOptions.IgnoreCase))
                                                {
                                                    diagnosticsResult.addResult(77,
                                                        new String[] { routeMapName, nextHop }, new String[] { routeMapName, nextHop }, null);
                                                    continue;
                                                }


                                                //授权网关的IP未在ARP表中
                                                diagnosticsResult.addResult(76,
                                                    new String[] { routeMapName, nextHop }, new String[] { routeMapName }, null);
                                            }

                                        }
                                    }
                                }
                            }//授权网关路由存在
                        }//授权网关循环

                    }//路由表循环

                }//配置存在


            }//配置不为空

        }

        #endregion

        #region 诊断3

        /// <summary>
        /// 诊断3： 本机1:1 NAT 映射配置验证
        /// </summary>
        private void CheckStaticMappingConfig()
        {
            // The static-mapping check reads only the running config. With no config output,
            // mapSrcAddrList stays empty and no per-address check runs.
            String copyResult = ListCommand["show running-config"];
            if (String.IsNullOrEmpty(copyResult) == false)
            {
                // With no static NAT line at all, finding 1 is recorded and no address is
                // collected, so the per-address loop has nothing to do.
                if (copyResult.Contains("ip nat inside source static") == false)
                {
                    //1. 监测设备没有做1:1映射配置/未关闭端口映射
                    diagnosticsResult.addResult(1, null, null, null);
                }
                else
                {
                    //2. 监测设备的1:1映射配置中，未将PC IP作为私网原始地址
                    if (String.IsNullOrEmpty(PCIP) == false)
                    {
                        String regex = String.Format(@"ip nat inside source static \S* ?{0} \d* ?(?:\d+\.\d+\.\d+\.\d+|interface .+) \d* ?.*", PCIP);
                        if (Regex.IsMatch(copyResult, regex, RegexOptions.IgnoreCase) == false)
                        {
                            // Finding 2 means static NAT exists but no mapping uses the local PC's
                            // address as the private source.
                            diagnosticsResult.addResult(2, new String[] { PCIP }, new String[] { PCIP }, null);
                        }
                        // PCIP is added even when finding 2 was raised, so the per-address checks
                        // still run for the local PC.
                        mapSrcAddrList.Add(PCIP);
                    }
                    else
                    {
                        //共享方无法获得xopPC的IP地址，以NAT配置中的第一个映射为验证目标
                        String regex = @"ip nat inside source static \S* ?(\d+\.\d+\.\d+\.\d+) ";
                        // Every static mapping whose private side is a dotted address is
                        // collected, not only the first. An address that appears in several
                        // mapping lines is added once per line, so the per-address checks run once
                        // per line.
                        MatchCollection matchs = Regex.Matches(copyResult, regex, RegexOptions.IgnoreCase);
                        foreach (Match match in matchs)
                        {
                            var ip = match.Groups[1].Value.Trim();
                            mapSrcAddrList.Add(ip);
                        }
                    }
                }
            }
        }

        #endregion

        #region 诊断4

        /// <summary>
        /// 诊断4：花生派开启情况下，是否开启“GRE专线映射”功能
        /// </summary>
        private void CheckPeanutNatDns()
        {
            // When PCIP is set, the list holds exactly one address, so this check only runs in the
            // fallback case with several mappings.
            if (mapSrcAddrList.Count > 1)
            {
                String copyResult = ListCommand["show peanutinfo"];
                if (String.IsNullOrEmpty(copyResult) == false)
                {
                    // Any number of spaces may follow the colon. Only a successful peanut link
                    // goes on to the DNS-translation check.
                    String regex = @"peanut state: *success";
                    if (Regex.IsMatch(copyResult, regex, RegexOptions.IgnoreCase))
                    {
                        copyResult = ListCommand["show running-config"];
                        if (String.IsNullOrEmpty(copyResult) == false)
                        {
                            //花生派链接成功状态下，未开启
                            if (copyResult.Contains("no ip nat translation dns") == false)
                            {
                                // Finding 56 is recorded when the link succeeded, several mapping
                                // addresses were collected, and the config text has no "no ip nat
                                // translation dns".
                                diagnosticsResult.addResult(56, null, null, null);
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region 诊断5

        #region 诊断5-1
        /// <summary>
        /// 诊断5-1：检查LAN 映射源地址本身不相符，以及是否存在本机对应的流
        /// </summary>
        private void CheckSourceNatInsideAndFlows(String mapSrcAddr)
        {
            // Finding 36 is raised when the connected interface for the address has no "ip nat
            // inside" before its block's closing "!".
            String copyResult = ListCommand[String.Format("show ip route {0}", mapSrcAddr)];
            if (String.IsNullOrEmpty(copyResult) == false)
            {
                // Only a directly connected route names the LAN interface that faces the address.
                // Any other kind of route skips finding 36.
                String regex = @"via (.+), generated by ""connected""";
                Match match = Regex.Match(copyResult, regex, RegexOptions.IgnoreCase);
                if (match.Success)
                {
                    String routeInterface = match.Groups[1].Value.Trim();
                    copyResult = ListCommand["show running-config"];
                    if (String.IsNullOrEmpty(copyResult) == false)
                    {
                        // The interface name is placed into the pattern as it stands, and "[^!]+?"
                        // cannot cross a "!", so "ip nat inside" must appear inside that
                        // interface's own block.
                        regex = String.Concat(@"interface ", routeInterface, @"[^!]+? ip nat inside[^!]+?!");
                        // Unlike most matches here, this one has no IgnoreCase, so the interface
                        // name and the command must match the config's case exactly.
                        match = Regex.Match(copyResult, regex);
                        if (match.Success == false)
                        {
                            diagnosticsResult.addResult(36, new String[] { mapSrcAddr, routeInterface },
                                new String[] { mapSrcAddr, routeInterface }, null);
                        }
                    }
                }
            }

            // The flow output is looked up under a key that carries the address filter, so each
            // mapping address has its own stored output.
            copyResult = ListCommand[String.Format("show ip fpm flows | include {0}", mapSrcAddr)];
            if (String.IsNullOrEmpty(copyResult) == false)
            {
                //是否存在本机对应的流
                List<String> srcAddrs = new List<String>();
                // srcAddrs is filled from the flow table by the shared column helper. The address
                // checks below look only at the entries it returns.
                commonDiagnostics.tableColByColIndex(copyResult, 9, 2, srcAddrs);
                // Finding 57 means no flow entry carries the mapped source address. The
                // packet-count check runs only when a flow exists.
                if (srcAddrs.Contains(mapSrcAddr) == false)
                {
                    diagnosticsResult.addResult(57, new String[] { mapSrcAddr },
                        new String[] { mapSrcAddr }, null);
                }
                else
                {
                    //检查正确流的报文数量
                    List<String> counts = new List<String>();
                    // The column read from the flow table depends on the selected diagnostics
                    // version. Each count pairs by row with the address read above.
                    if (CommonData.SELECT_DIAGNOSTICS_VERSION == CommonData.DIAGNOSTICS_VERSION.FE)
                    {
                        commonDiagnostics.tableColByColIndex(copyResult, 13, 8, counts);
                    }
                    else
                    {
                        commonDiagnostics.tableColByColIndex(copyResult, 9, 8, counts);
                    }

                    // The counts are summed over every row whose address equals mapSrcAddr. For
                    // example, rows with counts "0" and "12" give 12 and no finding, while two
                    // rows of "0" give 0 and finding 58.
                    int countAddUp = 0;
                    for (int i = 0; i < srcAddrs.Count; i++)
                    {
                        if (String.Equals(srcAddrs[i], mapSrcAddr))
                        {
                            // Int32.Parse needs counts to hold a numeric entry at the same row
                            // index as srcAddrs, because the two lists are paired by position.
                            countAddUp = countAddUp + Int32.Parse(counts[i]);
                        }
                    }

                    if (countAddUp == 0)
                    {
                        diagnosticsResult.addResult(58, new String[] { mapSrcAddr },
                            new String[] { mapSrcAddr }, null);
                    }
                }
            }
        }
        #endregion

        #region 诊断5-3
        /// <summary>
        /// 诊断5-3： Web-Auth免认证地址池验证
        /// </summary>
        private void CheckWebAuthFreeUser(String mapSrcAddr)
        {
            String copyResult = ListCommand["show running-config"];
            if (String.IsNullOrEmpty(copyResult) == false)
            {
                // The free-user pool check applies only when web-auth is enabled somewhere in the
                // config.
                if (copyResult.Contains("web-auth enable"))
                {
                    // Group 1 is the pool's network address and group 2 is its mask. Each pool
                    // line is compared separately below.
                    String regex = @"advertising free-user ip (\d+\.\d+\.\d+\.\d+) mask (\d+\.\d+\.\d+\.\d+)";
                    MatchCollection matchs = Regex.Matches(copyResult, regex, RegexOptions.IgnoreCase);
                    // With web-auth on and no free-user pool, finding 59 is raised once. Otherwise
                    // each pool that does not cover the address adds its own 59, so several pools
                    // can each add one.
                    if (matchs.Count == 0)
                    {
                        diagnosticsResult.addResult(59, new String[] { mapSrcAddr },
                            new String[] { mapSrcAddr }, null);
                    }

                    foreach (Match match in matchs)
                    {
                        String webAuthIp = match.Groups[1].Value.Trim();
                        String webAuthMask = match.Groups[2].Value.Trim();

                        String[] mask = webAuthMask.Split('.');
                        String[] srcIp = mapSrcAddr.Split('.');
                        String dstAddr = "";
                        for (int i = 0; i < 4; i++)
                        {
                            // Int32.Parse needs mapSrcAddr and the mask to have four numeric
                            // octets. The pattern guarantees this for the mask, and the collected
                            // addresses come from dotted-address captures.
                            dstAddr = dstAddr + ((Int32.Parse(srcIp[i])) & (Int32.Parse(mask[i]))).ToString() + ".";
                        }
                        dstAddr = dstAddr.TrimEnd('.');
                        // The comparison is a plain string equality of the dotted forms, so the
                        // pool address must be written as the exact masked network address to
                        // count as covering.
                        if (String.Equals(webAuthIp, dstAddr) == false)
                        {
                            diagnosticsResult.addResult(59, new String[] { mapSrcAddr },
                                new String[] { mapSrcAddr }, null);
                        }
                    }
                }
            }
        }
        #endregion

        #region 诊断5-4
        /// <summary>
        /// 诊断5-4：FTP ALG
        /// </summary>
        private void CheckFtpAlg(String mapSrcAddr)
        {
            String copyResult = ListCommand["show running-config"];
            if (String.IsNullOrEmpty(copyResult) == false)
            {
                String regex = String.Format(@"ip nat inside source static tcp {0} 21 (?:interface )?(.+) (\d+) ?.*", mapSrcAddr);
                Match match = Regex.Match(copyResult, regex, RegexOptions.IgnoreCase);
                if (match.Success)
                {
                    //上面NAT中映射的端口
                    Int32 ftpPort = Int32.Parse(match.Groups[2].Value.Trim());
                    //21端口没有问题
                    if (ftpPort == 21)
                    {
                        // For public port 21, any "ip nat translation ftp" text in the config is
                        // accepted. Without it, the exact "port 21" form is required, and since
                        // that form contains the general text it is absent too, so finding 53
                        // follows.
                        if (copyResult.Contains("ip nat translation ftp") == false)
                        {
                            CheckFtpAlgPort(copyResult, ftpPort, mapSrcAddr);
                        }
                    }
                    //21端口有问题
                    else
                    {
                        // Any public port other than 21 always needs its own "ip nat translation
                        // ftp port N" line in the config.
                        CheckFtpAlgPort(copyResult, ftpPort, mapSrcAddr);
                    }
                }
            }
        }

        /// <summary>
        /// 诊断5-4 重复调用
        /// </summary>
        /// <param name="ftpport"></param>
        /// <param name="mapSrcAddress"></param>
        private void CheckFtpAlgPort(String strcmd, Int32 ftpport, String mapSrcAddress)
        {
            // The check is a substring test against the whole config text. For example, port 2121
            // looks for "ip nat translation ftp port 2121".
            String regStr = "ip nat translation ftp port " + ftpport;
            if (strcmd.Contains(regStr) == false)
            {
                // The port is passed in the third array and the second array is null, so finding
                // 53 carries the address and the port in different slots.
                diagnosticsResult.addResult(53, new String[] { mapSrcAddress }, null, new String[] { ftpport.ToString() });
            }
        }
        #endregion

        #region 诊断5-5
        /// <summary>
        /// 诊断5-5：app-auth免认证地址验证。该功能只提示，不给开关端口映射。
        /// </summary>
        private void CheckAppAuthExemption(String mapSrcAddress)
        {
            String copyResult = ListCommand["show running-config"];
            if (String.IsNullOrEmpty(copyResult) == false)
            {
                // All app-auth exemption checks are skipped unless app-auth is enabled in the
                // config.
                if (copyResult.Contains("app-auth enable"))
                {
                    //APP认证免认证IP地址
                    if (copyResult.Contains("app-auth direct-dstip " + mapSrcAddress) == false)
                    {
                        // This is reached only when no direct-dstip entry with the address was
                        // found by text search. The first configured range is then tested
                        // numerically.
                        String regex = @"app-auth direct-dstip (\d+\.\d+\.\d+\.\d+) (\d+\.\d+\.\d+\.\d+)";
                        // Only the first direct-dstip range in the config is compared, and both
                        // ends are inclusive.
                        Match match = Regex.Match(copyResult, regex, RegexOptions.IgnoreCase);
                        if (match.Success)
                        {
                            Int64 min = commonDiagnostics.IpToNumber(match.Groups[1].Value.Trim());
                            Int64 max = commonDiagnostics.IpToNumber(match.Groups[2].Value.Trim());
                            Int64 src = commonDiagnostics.IpToNumber(mapSrcAddress);
                            //免认证IP地址范围没有包括
                            if (src < min || src > max)
                            {
                                // Outside the range, the address can still be exempt through its
                                // MAC. Without an ARP output, nothing is recorded.
                                String copyResult2 = ListCommand["show arp"];
                                if (String.IsNullOrEmpty(copyResult2) == false)
                                {
                                    // The MAC group expects the dotted xxxx.xxxx.xxxx form used in
                                    // the device's ARP table.
                                    regex = mapSrcAddress + @" +\S+ +(\S{4}\.\S{4}\.\S{4})";
                                    // The address text is placed into the pattern as it stands.
                                    // Group 1 is the MAC from the same ARP line, after one
                                    // intermediate column.
                                    match = Regex.Match(copyResult2, regex, RegexOptions.IgnoreCase);
                                    if (match.Success) //存在ARP
                                    {
                                        String mac = match.Groups[1].Value.Trim();
                                        //免认证MAC地址不存在
                                        if (copyResult.Contains("app-auth direct-mac " + mac) == false)
                                        {
                                            // The address has no ARP-learned MAC listed as a
                                            // direct-mac exemption, so it is reported as not
                                            // exempt.
                                            diagnosticsResult.addResult(65, new String[] { mapSrcAddress }, new String[] { mapSrcAddress }, null);
                                        }
                                    }
                                    else//不存在ARP
                                    {
                                        // With no ARP entry there is no MAC to test, so the
                                        // address is reported the same way as an unlisted MAC.
                                        diagnosticsResult.addResult(65, new String[] { mapSrcAddress }, new String[] { mapSrcAddress }, null);
                                    }

                                }
                            }
                        }
                        else
                        {
                            // With app-auth on and no direct-dstip range at all, the address is
                            // reported as not exempt.
                            diagnosticsResult.addResult(65, new String[] { mapSrcAddress }, new String[] { mapSrcAddress }, null);
                        }
                    }
                }
            }
        }

        #endregion

        #region 诊断5-6
        /// <summary>
        /// LAN口映射源IP是否连通
        /// </summary>
        private void CheckSourceReachable(String mapSrcAddr)
        {
            // Deeper checks run only when the address did not answer the ping. A reply ends this
            // method without a finding.
            String copyResult = ListCommand["ping " + mapSrcAddr];
            if (String.IsNullOrEmpty(copyResult) == false)
            {
                //本机IP ping 不通
                if (copyResult.Contains("!") == false)
                {
                    // The ARP table decides the next branch: a MAC found for the address leads to
                    // the MAC checks, and no entry leads to the route checks.
                    copyResult = ListCommand["show arp"];
                    if (String.IsNullOrEmpty(copyResult) == false)
                    {
                        String regex = mapSrcAddr + @" +\S+ +(\S{4}\.\S{4}\.\S{4})";
                        Match match = Regex.Match(copyResult, regex, RegexOptions.IgnoreCase);
                        if (match.Success)//存在ARP表
                        {
                            String mac = match.Groups[1].Value.Trim();
                            // This is a reverse lookup that collects every IP whose ARP line
                            // carries the same MAC.
                            regex = String.Format(@"(\d+\.\d+\.\d+\.\d+) +\S+ +{0}", mac);
                            MatchCollection matchs = Regex.Matches(copyResult, regex, RegexOptions.IgnoreCase);
                            List<String> allIp = new List<String>();
                            foreach (Match match2 in matchs)
                            {
                                String ipAddr = match2.Groups[1].Value.Trim();
                                if (allIp.Contains(ipAddr) == false)
                                {
                                    allIp.Add(ipAddr);
                                }
                            }
                            // Duplicate ARP lines for one IP are collapsed first. Finding 4 means
                            // one MAC maps to several distinct IPs.
                            if (allIp.Count > 1)
                            {
                                //出现了一个MAC对应多个IP
                                diagnosticsResult.addResult(4, new String[] { mapSrcAddr, mac },
                                    new String[] { mapSrcAddr, mac }, new String[] { mac, mapSrcAddr });
                            }
                            else
                            {
                                // With no known local MAC, neither finding 3 nor finding 5 can be
                                // decided, so nothing is recorded.
                                if (String.IsNullOrEmpty(PCMac) == false)
                                {
                                    // String.Equals is ordinal and case-sensitive, so PCMac
                                    // matches only when it is written exactly as the ARP table
                                    // shows the MAC.
                                    if (String.Equals(mac, PCMac))
                                    {
                                        // Finding 5 means the address resolves to the local PC's
                                        // own MAC but still does not answer the ping.
                                        diagnosticsResult.addResult(5, new String[] { mapSrcAddr },
                                            new String[] { mapSrcAddr }, null);
                                    }
                                    else
                                    {
                                        // Finding 3 carries the address, the ARP MAC and the local
                                        // MAC, recording that the address belongs to some other
                                        // host.
                                        diagnosticsResult.addResult(3, new String[] { mapSrcAddr, mac, PCMac },
                                            new String[] { mapSrcAddr }, null);
                                    }
                                }
                            }
                        }
                        else//找不到IP地址对应的MAC地址(arp)
                        {
                            //XP是否有该路由条目
                            copyResult = ListCommand["show ip route " + mapSrcAddr];
                            // Without a route output for the address, no finding is recorded in
                            // this branch.
                            if (String.IsNullOrEmpty(copyResult) == false)
                            {
                                //设备没有指向通该路由的条目
                                if (copyResult.Contains("% Network not in table"))
                                {
                                    // Findings 6 and 7 are tested independently on the same route
                                    // output, though a "not in table" result and a static route
                                    // cannot normally both appear.
                                    diagnosticsResult.addResult(6, new String[] { mapSrcAddr },
                                        new String[] { mapSrcAddr }, null);
                                }
                                //XOP已经存在静态路由添加的本机默认网关路由条目(从内网 ping 映射源地址失败，但是存在本路由)。
                                if (copyResult.Contains("generated by \"static\""))
                                {
                                    // Finding 7 covers a static route toward the address while the
                                    // address itself neither answers nor appears in ARP.
                                    diagnosticsResult.addResult(7, new String[] { mapSrcAddr },
                                        new String[] { mapSrcAddr }, new String[] { mapSrcAddr });
                                }
                            }
                        }
                    }

                }
            }
        }
        #endregion

        #region 诊断5-7
        /// <summary>
        /// 诊断5-7
        /// </summary>
        private void CheckInterfaceMappings(String mapSrcAddr)
        {
            String copyResult = ListCommand["show running-config"];
            if (String.IsNullOrEmpty(copyResult) == false)
            {
                String regex = String.Format(@"ip nat inside source static \S* ?{0} \d+ interface (.+) \d+ ?.*", mapSrcAddr);
                MatchCollection matchs = Regex.Matches(copyResult, regex, RegexOptions.IgnoreCase);
                List<String> natOutSideList = new List<String>();
                // Several mappings through the same interface add it once, so the interface checks
                // below do not record duplicate findings.
                foreach (Match match in matchs)
                {
                    String outside = match.Groups[1].Value.Trim();
                    if (natOutSideList.Contains(outside) == false)
                    {
                        natOutSideList.Add(outside);
                    }
                }
                foreach (String m in natOutSideList)
                {
                    // Each distinct outside interface is checked once. A non-WAN interface gives
                    // finding 11, a WAN that is down goes to CheckDownWanInterface, and a WAN that
                    // is up goes to CheckUpWanInterface with its address.
                    if (interWanList.Contains(m))
                    {
                        // interUpList comes from CommonDiagnostics at the start of
                        // portMapDiagnostics. Names must match it exactly, as a case-sensitive
                        // list lookup.
                        if (interUpList.Contains(m))
                        {
                            copyResult = ListCommand["show ip interface brief"];
                            if (String.IsNullOrEmpty(copyResult) == false)
                            {
                                // The brief output line must start with the interface name
                                // followed by spaces and a dotted address. An optional slash and
                                // one digit after the address are skipped.
                                regex = String.Format(@"{0} +(\d+\.\d+\.\d+\.\d+)(?:\/\d)?", m);
                                Match match = Regex.Match(copyResult, regex, RegexOptions.IgnoreCase);
                                if (match.Success) //存在ip
                                {
                                    String mapDstAddr = match.Groups[1].Value.Trim();
                                    // An up interface with no address in the brief output is
                                    // skipped, with no finding recorded.
                                    CheckUpWanInterface(mapSrcAddr, mapDstAddr, m);
                                }
                            }
                        }
                        else
                        {
                            //端口没有Up
                            CheckDownWanInterface(mapSrcAddr, m);
                        }
                    }
                    else//引用端口不是广域网口
                    {
                        // Finding 11 means the mapping points at an interface that is not in the
                        // WAN list built from the device.
                        diagnosticsResult.addResult(11, new String[] { m },
                            new String[] { mapSrcAddr, m }, null);
                    }
                }
            }
        }
        #endregion

        #region 诊断5-8

        /// <summary>
        /// 诊断5-8：Ping 测试 xopPC IP
        /// </summary>
        private void CheckAddressMappings(String mapSrcAddr)
        {
            String copyResult = ListCommand["show running-config"];
            if (String.IsNullOrEmpty(copyResult) == false)
            {
                // Only mappings with a literal public address match here. Interface-based mappings
                // are handled by CheckInterfaceMappings.
                String regex = String.Format(@"ip nat inside source static \S* ?{0} \d* ?(\d+\.\d+\.\d+\.\d+) \d* ?.*", mapSrcAddr);
                MatchCollection matchs = Regex.Matches(copyResult, regex, RegexOptions.IgnoreCase);
                foreach (Match match in matchs)
                {
                    String dstAddr = match.Groups[1].Value.Trim();
                    String dstInterface = "";
                    // When the public address is in addWanList, the owning interface is read from
                    // the brief output. Otherwise finding 10 is recorded and a same-prefix match
                    // is tried.
                    if (addWanList.Contains(dstAddr))
                    {
                        copyResult = ListCommand["show ip interface brief"];
                        if (String.IsNullOrEmpty(copyResult) == false)
                        {
                            // Group 1 is a "Gi" name with one following token, or a "di..." name
                            // with a number, and it must directly precede the address on the same
                            // line.
                            regex = String.Format(@"((Gi\S+ \S+)|(di.+ \d+)) +{0}", dstAddr);
                            Match match2 = Regex.Match(copyResult, regex, RegexOptions.IgnoreCase);
                            if (match2.Success)
                            {
                                dstInterface = match2.Groups[1].Value.Trim();
                            }
                        }
                    }
                    else
                    {
                        //未找到
                        diagnosticsResult.addResult(10, new String[] { dstAddr }, new String[] { mapSrcAddr, dstAddr }, new String[] { dstAddr });

                        //生成不带4位
                        String dstadd_3 = dstAddr.Substring(0, dstAddr.LastIndexOf('.') + 1);
                        //匹配第1、2和3位，判断是否属于同一网段
                        List<String> list = addWanList.Where(a => a.Contains(dstadd_3)).ToList();
                        if (list.Count == 1)
                        {
                            dstInterface = list[0];
                        }
                    }

                    // An empty dstInterface means no interface could be resolved, so neither
                    // CheckUpWanInterface nor CheckDownWanInterface runs for this mapping.
                    if (String.IsNullOrEmpty(dstInterface) == false)
                    {
                        // The same up-or-down split as in CheckInterfaceMappings applies, but here
                        // the resolved public address is passed along as well.
                        if (interUpList.Contains(dstInterface))
                        {
                            CheckUpWanInterface(mapSrcAddr, dstAddr, dstInterface);
                        }
                        else
                        {
                            // The arguments come in a different order than CheckUpWanInterface's
                            // (interface before address) because the address is the optional last
                            // parameter.
                            CheckDownWanInterface(mapSrcAddr, dstInterface, dstAddr);
                        }
                    }
                }
            }
        }
        #endregion

        #region 诊断5-9

        /// <summary>
        /// 诊断5-9
        /// </summary>
        private void CheckUpWanInterface(String mapSrcAddr, String mapDstAddr, String mapDstInterface)
        {

            //如果目标地址是私网IP，提示不能将私有地址作为映射目的地址，可以修改
            if (commonDiagnostics.IsPrivateIp(mapDstAddr)) //私网地址
            {
                // Finding 64 does not depend on the config and is raised for every call with a
                // private destination address.
                diagnosticsResult.addResult(64, null, null, null);
            }

            // The interface's indented lines must include "ip nat outside" before the block's
            // closing "!". Otherwise finding 37 reports that the mapped outside interface is not
            // marked for NAT.
            String copyResult = ListCommand["show running-config"];
            if (String.IsNullOrEmpty(copyResult) == false)
            {
                //存在，则提示"映射的外网口无法连通互联网"
                String regex = String.Format(@"interface {0}\r?\n(?: .+\r?\n)*? ip nat outside[\s\S]+?!", mapDstInterface);
                Match match = Regex.Match(copyResult, regex, RegexOptions.IgnoreCase);
                if (match.Success == false)
                {
                    diagnosticsResult.addResult(37, new String[] { mapDstInterface },
                       new String[] { mapDstAddr, mapDstInterface }, new String[] { mapDstInterface });
                }
            }

            //增值中Up的网口有1个以上时,检查反向路由配置
            if (addWanUpList.Count > 1)
            {
                //配置文件里不存在
                String regex = String.Format(@"interface {0}\r?\n(?: .+\r?\n)*? reverse-path[\s\S]+?!", mapDstInterface);
                // This reuses the config text read above. It looks for a "reverse-path" line
                // inside the interface block and records finding 55 when it is absent.
                Match match = Regex.Match(copyResult, regex, RegexOptions.IgnoreCase);
                if (match.Success == false)
                {
                    diagnosticsResult.addResult(55, new String[] { mapDstInterface },
                       new String[] { mapDstAddr, mapDstInterface }, new String[] { mapDstInterface });
                }
            }

            copyResult = ListCommand["show running-config"];
            if (String.IsNullOrEmpty(copyResult) == false)
            {
                // Group 1 is the private port and group 2 is the public port. The destination
                // address and the interface are each optional, so a mapping written either way
                // matches.
                String regex = String.Format(@"ip nat inside source static \S* ?{0} (\d+) (?:{1} )?(?:interface {2} )?(\d+) ?.*", mapSrcAddr, mapDstAddr, mapDstInterface);
                // Every mapping line for this address that matches gives its ports. The optional
                // address and interface parts let a mapping for another destination match too, as
                // long as its port layout fits.
                MatchCollection matchs = Regex.Matches(copyResult, regex, RegexOptions.IgnoreCase);
                foreach (Match match in matchs)
                {
                    Int32 srcPort = Int32.Parse(match.Groups[1].Value.Trim());
                    // Both ports come from digit-only groups, so Int32.Parse has numeric text to
                    // parse.
                    Int32 dstPort = Int32.Parse(match.Groups[2].Value.Trim());
                    //目的端口范围
                    if (((dstPort >= 1 && dstPort <= 1023) || dstPort == 8080) || dstPort == 8000)
                    {
                        // Public ports 1–1023, 8000 and 8080 record finding 50. For example 80
                        // records it and 8081 does not.
                        diagnosticsResult.addResult(50, new String[] { dstPort.ToString() },
                            new String[] { srcPort.ToString(), dstPort.ToString() }, new String[] { dstPort.ToString() });
                    }
                    //放行端口
                    String value = match.Value.Trim();
                    // Findings 50, 51 and 52 are tested independently, so one mapping line can
                    // record all three.
                    if (value.Contains("permit-inside") == false)
                    {
                        diagnosticsResult.addResult(51, new String[] { mapSrcAddr, srcPort.ToString(), mapDstAddr, dstPort.ToString() },
                            new String[] { mapSrcAddr, srcPort.ToString(), mapDstAddr, dstPort.ToString(), mapDstInterface },
                             new String[] { mapDstAddr });
                    }
                    //80端口
                    if (srcPort == 80 || srcPort == 8080)
                    {
                        // Private port 80 or 8080 records finding 52 whatever the public port is.
                        diagnosticsResult.addResult(52, new String[] { mapSrcAddr, srcPort.ToString() },
                            new String[] { srcPort.ToString() }, null);
                    }
                }
            }

            //Ping XOP PC的IP 及下面的IP
            copyResult = ListCommand["ping " + mapSrcAddr];
            if (String.IsNullOrEmpty(copyResult) == false)
            {
                // Findings 12 and 13 need a plain ping that succeeds and a ping sourced from the
                // first up WAN interface that fails.
                if (copyResult.Contains("!"))
                {
                    //Up Interface
                    if (interWanUpList.Count > 0)
                    {
                        // The sort at the start of portMapDiagnostics with GiDialerComparer
                        // decides which up WAN interface comes first and is used as the ping
                        // source.
                        String giName = interWanUpList[0];
                        // The sourced ping has its own key. Without that stored output, findings
                        // 12 and 13 cannot be reached.
                        copyResult = ListCommand[String.Format("ping {0} source {1}", mapSrcAddr, giName)];
                        if (String.IsNullOrEmpty(copyResult) == false)
                        {
                            if (copyResult.Contains("!") == false)
                            {
                                copyResult = ListCommand["show ip route " + mapSrcAddr];
                                if (String.IsNullOrEmpty(copyResult) == false)
                                {
                                    //XOP 中的本本机默认网关为静态路由
                                    if (copyResult.Contains("generated by \"static\""))
                                    {
                                        // Finding 12 is a static route toward the address. It is
                                        // tested separately from finding 13, which needs a
                                        // connected route.
                                        diagnosticsResult.addResult(12, new String[] { mapSrcAddr, mapDstInterface },
                                            new String[] { mapSrcAddr, mapDstAddr, mapDstInterface }, null);
                                    }
                                    //XOP 中的本本机默认网关为DHCP
                                    if (copyResult.Contains("generated by \"connected\""))
                                    {
                                        diagnosticsResult.addResult(13, new String[] { mapSrcAddr, mapDstInterface },
                                           new String[] { mapSrcAddr, mapDstAddr, mapDstInterface }, null);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            //广域网口是否正常  使用配置 show running-config
            //拨号
            if (mapDstInterface.Contains("dialer"))
            {
                // For a dialer, finding 30 is recorded when the config has no default route text
                // naming this interface.
                copyResult = ListCommand["show running-config"];
                if (String.IsNullOrEmpty(copyResult) == false)
                {
                    //不存在
                    if (copyResult.Contains("ip route 0.0.0.0 0.0.0.0 " + mapDstInterface) == false)
                    {
                        diagnosticsResult.addResult(30, new String[] { mapDstInterface }, new String[] { mapDstInterface }, new String[] { mapDstInterface });
                    }
                }
            }
            //静态IP或DHCP
            if (mapDstInterface.Contains("GigabitEthernet"))
            {
                // For a Gigabit interface, the gateway checks below run only when its block does
                // not use a DHCP address.
                copyResult = ListCommand["show running-config"];
                if (String.IsNullOrEmpty(copyResult) == false)
                {
                    //DHCP
                    String regex = String.Format(@"interface {0}\r?\n(?: .+\r?\n)*? ip address dhcp[\s\S]+?!", mapDstInterface);
                    if (Regex.IsMatch(copyResult, regex, RegexOptions.IgnoreCase) == false)
                    {
                        //固定IP
                        regex = String.Format(@"ip route 0.0.0.0 0.0.0.0 {0}\r?\n", mapDstInterface);
                        // A default route line that ends right after the interface name, with no
                        // next hop, records finding 31.
                        if (Regex.IsMatch(copyResult, regex, RegexOptions.IgnoreCase))
                        {
                            diagnosticsResult.addResult(31, new String[] { mapDstInterface }, new String[] { mapDstAddr, mapDstInterface }, new String[] { mapDstInterface });
                        }
                        else//没有发现网关
                        {
                            // Finding 32 is considered only when there is no default route through
                            // this interface with a next-hop address.
                            regex = String.Format(@"ip route 0.0.0.0 0.0.0.0 {0} \d+\.\d+\.\d+\.\d+", mapDstInterface);
                            if (Regex.IsMatch(copyResult, regex, RegexOptions.IgnoreCase) == false)
                            {
                                //没有制定该端口为静态路由条目的下一跳，检查对应端口的
                                regex = String.Format(@"ip route 0.0.0.0 0.0.0.0 (\d+\.\d+\.\d+\.\d+)", mapDstInterface);
                                // The pattern captures the next-hop address of every default route
                                // in the config. Each is resolved to its connected interface to
                                // see whether any of them leaves through this interface.
                                MatchCollection matchs2 = Regex.Matches(copyResult, regex, RegexOptions.IgnoreCase);
                                List<String> out2 = new List<string>();
                                foreach (Match ma in matchs2)
                                {
                                    //下一跳的直连端口
                                    String copyResult2 = ListCommand["show ip route " + ma.Groups[1].Value.Trim()];
                                    if (String.IsNullOrEmpty(copyResult2) == false)
                                    {
                                        out2.Add(Regex.Match(copyResult2, @"via (.+), generated by ""connected""", RegexOptions.IgnoreCase).Groups[1].Value.Trim());
                                    }
                                }
                                // Finding 32 means no default route reaches this interface, either
                                // by name or through a next hop that is connected on it.
                                if (out2.Contains(mapDstInterface) == false)
                                {
                                    diagnosticsResult.addResult(32, new String[] { mapDstInterface }, new String[] { mapDstAddr, mapDstInterface }, new String[] { mapDstInterface });
                                }
                            }

                        }



                    }
                }
            }


        }
        #endregion

        #region 诊断5-10

        /// <summary>
        /// 诊断5-10
        /// </summary>
        /// <param name="mapSrcAddr"></param>
        /// <param name="mapDstInterface"></param>
        /// <param name="mapDstAddr">目标接口地址</param>
        private void CheckDownWanInterface(String mapSrcAddr, String mapDstInterface, String mapDstAddr = "")
        {
            if (String.IsNullOrEmpty(mapDstAddr))
            {
                // An empty address is replaced so the finding text always has a value for the
                // destination address.
                mapDstAddr = "XXXX";
            }
            //端口质控看线是否Down  show multi-ldp interface
            List<String> downInterfaceLdp = new List<String>();
            //查询线路状态
            String copyResult = ListCommand["show multi-ldp interface"];
            if (String.IsNullOrEmpty(copyResult) == false)
            {
                // Every line ending in "down" is taken as a down entry, with the text before the
                // spaces as its name.
                String regex = @"(.+) +down";
                // Without Multiline, ".+" still stops at line ends, so each captured name is the
                // text before "down" on its line, trimmed.
                MatchCollection matchs = Regex.Matches(copyResult, regex, RegexOptions.IgnoreCase);
                foreach (Match match in matchs)
                {
                    downInterfaceLdp.Add(match.Groups[1].Value.Trim());
                }
            }

            //show dldp interface
            List<String> downInterfaceDldp = new List<String>();
            copyResult = ListCommand["show dldp interface"];
            if (String.IsNullOrEmpty(copyResult) == false)
            {
                // A line must contain "down" and end in a "Gi..." or "dia..." name with one more
                // token. Group 1 is that name, compared below with the interface or the mapped
                // dialer port.
                String regex = @"down .+ ((?:Gi|dia)\S+ \S+)\r?\n";
                MatchCollection matchs = Regex.Matches(copyResult, regex, RegexOptions.IgnoreCase);
                foreach (Match match in matchs)
                {
                    downInterfaceDldp.Add(match.Groups[1].Value.Trim());
                }
            }
            // A down dialer is judged through the port that dgInterWanDict maps it to, because the
            // link-detection lists hold physical port names.
            if (mapDstInterface.Contains("dialer"))
            {
                // The dialer must be a key in dgInterWanDict, because the indexer throws on a
                // missing key. The mapped value is what gets compared against the down lists.
                String portTemp = dgInterWanDict[mapDstInterface];
                // An empty mapped port records nothing for the dialer.
                if (String.IsNullOrEmpty(portTemp) == false)
                {
                    //链路质量检测失效/未连通
                    if (downInterfaceLdp.Contains(portTemp))
                    {
                        // The link-detection list is checked first, so findings 16, 17 and 18 are
                        // exclusive: 17 only when LDP shows no fault, and 18 when neither list
                        // names the port.
                        diagnosticsResult.addResult(16, new String[] { mapDstInterface },
                            new String[] { mapDstInterface }, new String[] { mapDstInterface });
                    }
                    else
                    {
                        //DLDP 失效/未连通
                        if (downInterfaceDldp.Contains(portTemp))
                        {
                            diagnosticsResult.addResult(17, new String[] { mapDstInterface },
                            new String[] { mapDstInterface }, new String[] { mapDstInterface });
                        }
                        else
                        {
                            diagnosticsResult.addResult(18, new String[] { mapDstInterface },
                            new String[] { mapDstInterface }, null);
                        }
                    }
                }
            }

            //Gi线路IP checkwan
            if (mapDstInterface.Contains("GigabitEthernet"))
            {
                //链路质量检测失效/未连通
                if (downInterfaceLdp.Contains(mapDstInterface))
                {
                    // For a Gigabit interface the same precedence gives finding 19, then 20, then
                    // a DHCP-based choice between 21 and 22.
                    diagnosticsResult.addResult(19, new String[] { mapDstInterface },
                   new String[] { mapDstAddr, mapDstInterface }, new String[] { mapDstInterface });
                }
                else
                {
                    //DLDP 失效/未连通
                    if (downInterfaceDldp.Contains(mapDstInterface))
                    {
                        diagnosticsResult.addResult(20, new String[] { mapDstInterface },
                        new String[] { mapDstAddr, mapDstInterface }, new String[] { mapDstInterface });
                    }
                    else
                    {
                        //确定使用DHCP
                        copyResult = ListCommand["show running-config"];
                        if (String.IsNullOrEmpty(copyResult) == false)
                        {
                            String regex = String.Format(@"interface {0}\r?\n(?: .+\r?\n)*? ip address dhcp[\s\S]+?!", mapDstInterface);
                            // Finding 21 is recorded for a DHCP-addressed interface and finding 22
                            // for any other, with only the latter carrying the address.
                            if (Regex.IsMatch(copyResult, regex, RegexOptions.IgnoreCase))
                            {
                                diagnosticsResult.addResult(21, new String[] { mapDstInterface },
                                new String[] { mapDstInterface }, null);
                            }
                            else
                            {
                                diagnosticsResult.addResult(22, new String[] { mapDstInterface },
                                new String[] { mapDstAddr, mapDstInterface }, null);
                            }
                        }
                    }
                }

                //如果使用静态IP
                copyResult = ListCommand["show running-config"];
                // This gateway check runs whatever the link result above was, so a down static-IP
                // interface can record finding 22 together with 31 or 32.
                if (String.IsNullOrEmpty(copyResult) == false)
                {
                    String regex = String.Format(@"interface {0}\r?\n(?: .+\r?\n)*? ip address dhcp[\s\S]+?!", mapDstInterface);
                    if (Regex.IsMatch(copyResult, regex, RegexOptions.IgnoreCase) == false)
                    {
                        //固定IP
                        regex = String.Format(@"ip route 0.0.0.0 0.0.0.0 {0}\r?\n", mapDstInterface);
                        // As in CheckUpWanInterface, a default route naming this interface with no
                        // next hop records finding 31.
                        if (Regex.IsMatch(copyResult, regex, RegexOptions.IgnoreCase))
                        {
                            diagnosticsResult.addResult(31, new String[] { mapDstInterface }, new String[] { mapDstAddr, mapDstInterface }, new String[] { mapDstInterface });
                        }
                        else//没有发现网关
                        {
                            regex = String.Format(@"ip route 0.0.0.0 0.0.0.0 {0} \d+\.\d+\.\d+\.\d+", mapDstInterface);
                            if (Regex.IsMatch(copyResult, regex, RegexOptions.IgnoreCase) == false)
                            {
                                //没有制定该端口为静态路由条目的下一跳，检查对应端口的
                                regex = String.Format(@"ip route 0.0.0.0 0.0.0.0 (\d+\.\d+\.\d+\.\d+)", mapDstInterface);
                                // Every default-route next hop is collected and resolved through
                                // its own route output, exactly as in the up-interface check.
                                MatchCollection matchs2 = Regex.Matches(copyResult, regex, RegexOptions.IgnoreCase);
                                List<String> out2 = new List<string>();
                                foreach (Match ma in matchs2)
                                {
                                    //下一跳的直连端口
                                    String copyResult2 = ListCommand["show ip route " + ma.Groups[1].Value.Trim()];
                                    if (String.IsNullOrEmpty(copyResult2) == false)
                                    {
                                        out2.Add(Regex.Match(copyResult2, @"via (.+), generated by ""connected""", RegexOptions.IgnoreCase).Groups[1].Value.Trim());
                                    }
                                }
                                // Finding 32 follows when none of the resolved next hops is
                                // connected through this interface. The substituted "XXXX" fills
                                // the address when no address was given.
                                if (out2.Contains(mapDstInterface) == false)
                                {
                                    diagnosticsResult.addResult(32, new String[] { mapDstInterface }, new String[] { mapDstAddr, mapDstInterface }, new String[] { mapDstInterface });
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #endregion

    }
}
