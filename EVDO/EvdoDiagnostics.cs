/*
 * Reads the command outputs captured from a router and applies a long series of numbered checks to
 * them, adding a result for each rule that matches. The constructor takes the output map and the
 * shared helper from one DiagnosticsResult. evdoDiagnostics then runs every section in a fixed
 * order: interface lists, pings and route type, port speeds, flow control, running-config checks,
 * traffic rankings, routing, attack history, sessions, logs, versions and device load. Almost
 * every result goes through evdoAddResult, whose module04 flag lets rule 20 block ids above 20 and
 * up to 42, while clearModule04 purges those already recorded.
 * CommonData.SELECT_DIAGNOSTICS_VERSION chooses, section by section, between EVDO and LMBAS
 * patterns and thresholds.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text.RegularExpressions;
using DeviceCommon.Service;
using DeviceCommon.Tools;
using DeviceCommon.Model;

namespace EVDO
{
    /// <summary>
    /// Runs the EVDO/LMBAS rule set over captured command outputs and records numbered results in
    /// the shared DiagnosticsResult. SELECT_DIAGNOSTICS_VERSION picks the output formats and
    /// thresholds.
    /// </summary>
    public class EvdoDiagnostics
    {
        /// <summary>
        /// Keys are command texts such as "show running-config", and each value is that command's
        /// captured output. The NameValueCollection indexer returns null for an absent key, so
        /// nearly every lookup below is followed by an IsNullOrEmpty test, and a section whose
        /// command was not captured quietly adds none of its rules.
        /// </summary>
        private NameValueCollection ListCommand;                    //回显按该list通过命令查询
        /// <summary>
        /// Supplies the interface lists, local addresses, table parsing and list formatting used
        /// throughout. It comes from the same DiagnosticsResult as ListCommand, so its data and the
        /// command outputs describe the same capture.
        /// </summary>
        private CommonDiagnostics commonDiagnostics;                //基础诊断ICommonDiagnosticsService
        /// <summary>
        /// Results reach this object through addResult and addResultByTable. clearModule04 also
        /// edits its listResult directly, so results recorded here can still be removed later in
        /// the same run.
        /// </summary>
        private dotNetBar.DiagnosticsResult diagnosticsResult;      //诊断结果对象
        /// <summary>
        /// While true, evdoAddResult records every id. Rule 20 sets it to false, after which ids
        /// above 20 and up to 42 are dropped. evdoDiagnostics sets it back to true before the
        /// configuration checks, so a value left by an earlier run does not carry over.
        /// </summary>
        private bool module04 = true;                              //用于删除对应结果ID

        /// <summary>
        /// EVDO诊断构造方法
        /// </summary>
        /// <param name="diagnosticsResult"></param>
        public  EvdoDiagnostics(dotNetBar.DiagnosticsResult diagnosticsResult)
        {
            // The command outputs and the helper object both come from the result holder, so all
            // three refer to the same diagnosis run.
            this.ListCommand = diagnosticsResult.ListCommand;
            this.commonDiagnostics = diagnosticsResult.commonDiagnostics;
          
            this.diagnosticsResult = diagnosticsResult;
        }

        /// <summary>
        /// 将诊断出的结果信息的类添加到ruleA中
        /// </summary>
        /// <param name="ruleA">string为ruleId,PingCountModel为pingInfo,datagridview单元格中的长度</param>
        /// <param name="ruleID">为想添加的结果</param>
        /// <param name="pcm">为pingiInfo信息，类</param>
        public void addRuleA(Dictionary<string, PingCountModel> ruleA, string ruleID, PingCountModel pcm)
        {
            // A null ping model is skipped rather than stored. A second Add with the same ruleID
            // throws, because Dictionary keys must be unique.
            if (pcm != null)
            {
                // The dictionary is handed whole to addResultByTable for rule 999 further down, so
                // each model added here travels with that one result. Different labels may hold
                // the same model instance, as happens when the gateway ping is recorded under two
                // labels.
                ruleA.Add(ruleID, pcm);
            }
        }

        #region EVDO诊断
        /// <summary>
        /// EVDO诊断
        /// </summary>
        public void evdoDiagnostics()
        {
            // Shared scratch values. result and pattern are reassigned by section after section,
            // so any new code must set pattern before matching and must test result again after
            // each ListCommand lookup instead of relying on an earlier value.
            MatchCollection mc;
            Match m;
            string result = "";
            string pattern = "";

            // wantls1 and wantls2 come from two different captured outputs. Their union,
            // deduplicated and sorted by addWan into wanls, is the WAN set for the route-type and
            // rule 116 checks. The unsorted union wandownls is the set that later Contains tests
            // use.
            List<string> wantls1 = new List<string>();              //当前wanls 
            List<string> wantls2 = new List<string>();              //当前wanls
            List<string> wandownls = new List<string>();            //当前wanls并集
            List<string> wanls = new List<string>();                //整理排序后wanls
            List<string> upls = new List<string>();                 //up状态接口
            List<string> upwanls = new List<string>();              //子接口为up状态接口
            List<string> wanupls = new List<string>();              //up状态的wan口
            List<string> newupls = new List<string>();              //整理后wan口与子接口up状态的交集
            // How this list is built depends on the version: on EVDO it holds the up members of
            // wantls1, and on LMBAS it also holds the Z interface when that is up. Rules 34.1 to
            // 36 and rule 85 depend on it. With any other version it stays empty.
            List<string> upwantls1 = new List<string>();            //判断是否异常的接口列表
            List<string> lanls = new List<string>();                //无子口的物理接口
            List<string> lanupls = new List<string>();              //lan口为up状态接口
            List<string> routels = new List<string>();              //路由匹配结果
            List<string> wanls1Copy = new List<string>();           //添加Z口后的wantls1
            string zstring = "";                                    //Z口接口名称
            string pcgate = "";                                     //本地连接IP
            string pcmac = "";                                      //本地连接Mac
            // Keys are fixed labels, and Add throws on a second use of the same label. Values are
            // the ping models shown with rule 999.
            Dictionary<string, PingCountModel> ruleA = new Dictionary<string, PingCountModel>(); //key关键字 value接收结果的类

            // The Z interface name is used twice: LMBAS adds it to the WAN lists below, and rule
            // 89 looks for its interface block in the running configuration.
            zstring = commonDiagnostics.showZ();

            // Each call fills the list passed to it. The lists start empty here, so their contents
            // come only from these calls.
            commonDiagnostics.interWan01(wantls1);          //查找对应命令显示11中的interface  list
            commonDiagnostics.interWan02(wantls2);          //查找对应命令显示13中的interface  list
            // Union also removes duplicates, so an interface listed by both commands appears once.
            wandownls = wantls1.Union(wantls2).ToList();    //求出集合1和集合2的并集
            // wanls is sorted and deduplicated by this call. wandownls is left in union order and
            // is what the route, DHCP and default-route checks later search with Contains.
            commonDiagnostics.addWan(wandownls, wanls);     //去重、排序

            // Both lists are filled by this one call. Every later test of whether an interface is
            // up reads upls, and newupls is built from upwanls.
            commonDiagnostics.interUpAndAddUp(upls, upwanls, true); //根据状态up获取接口 true说明子口

            // Only WAN interfaces whose sub-interface is up survive. The final rule 116 scan runs
            // over this list.
            newupls = wanls.Intersect(upwanls).ToList();            //取出2个集合的交集

            #region Evdoz口埋地判断
            // The version switch decides which WAN interfaces count for the application checks.
            // With a version other than EVDO or LMBAS, neither branch runs and upwantls1 stays
            // empty.
            if (CommonData.SELECT_DIAGNOSTICS_VERSION == CommonData.DIAGNOSTICS_VERSION.EVDO)
            {
                // For example, wantls1 = {GigabitEthernet 0/0, dialer 1} and upls =
                // {GigabitEthernet 0/0} give upwantls1 = {GigabitEthernet 0/0}.
                upwantls1 = wantls1.Intersect(upls).ToList();
            }
            else if (CommonData.SELECT_DIAGNOSTICS_VERSION == CommonData.DIAGNOSTICS_VERSION.LMBAS)
            {
                // Adding the Z interface here lets it reach wanupls further down whenever it is
                // up. It also becomes part of the WAN set used by the route checks.
                wandownls.Add(zstring);
                //wanls1中添加Z口再相交
                wanls1Copy = wantls1;
                // This assignment shares one list with wantls1, so zstring is also appended to
                // wantls1 itself. upwantls1 is then wantls1 plus the Z interface, intersected with
                // the up interfaces.
                wanls1Copy.Add(zstring);
                upwantls1 = wanls1Copy.Intersect(upls).ToList();
            }
            #endregion

            // This set of up WAN interfaces drives the speed, flow-control, policy and NAT checks
            // below.
            wanupls = wandownls.Intersect(upls).ToList();

            // lanls, and lanupls derived from it, feed only the LAN speed check, and only when no
            // trouble IP is set.
            commonDiagnostics.interLanSys(lanls);                   //查找lan口物理接口 无子口的物理接口

            lanupls = lanls.Intersect(upls).ToList();               //取出2个集合的交集

            // pcgate is the first ping target and the address localPCMac looks up. The
            // connected-route branch below also reports it as the gateway. When it is empty, rule
            // 999 is not added at all.
            pcgate = commonDiagnostics.localPCGate();               //获取本地连接IP
            pcmac = commonDiagnostics.localPCMac(pcgate);           //获取本地连接Mac

            commonDiagnostics.routeGate(routels);                   //查找路由匹配结果

            // The rest of Step 1–2 runs only when the route lookup for the trouble IP was
            // captured.
            result = ListCommand["show ip route " + CommonData.TROUBLE_IP];

            // Every pingCount call below searches this combined output for its own target's
            // figures.
            string allCmd = ListCommand["-全部命令-"];
            if (!string.IsNullOrEmpty(result))
            {
                // Step1 ping出去获取的数据并赋值
                string pcDns = "";
                string baiduDns = "";
                string google8Dns = "";
                // The three DNS strings start empty and are filled through ref. An empty
                // google8Dns later skips rule 6 entirely, before any average is compared.
                commonDiagnostics.pcDns(pcgate, ref pcDns, ref baiduDns, ref google8Dns);

                // Each model starts with only its target address. pingCount receives it by ref, so
                // it can fill in or replace the instance. The checks below read pcGatewayAverage
                // and pingIP from whatever it leaves, and they allow for a null model.
                PingCountModel pcmPing1 = new PingCountModel(pcgate);  //pc.ping 1
                commonDiagnostics.pingCount(ref pcmPing1, allCmd);     //pcmPing1.pcGatewayAverage 平均值

                // The trouble IP's ping is recorded only in the static-route case, and only when
                // that IP is not itself one of the WAN addresses in wanls.
                PingCountModel pcmPing2 = new PingCountModel(CommonData.TROUBLE_IP);
                commonDiagnostics.pingCount(ref pcmPing2, allCmd);

                PingCountModel pcmPing3 = new PingCountModel(pcDns);    //pc.dns
                commonDiagnostics.pingCount(ref pcmPing3, allCmd);

                PingCountModel pcmPing4 = new PingCountModel(baiduDns); //baidu.dns
                commonDiagnostics.pingCount(ref pcmPing4, allCmd);

                PingCountModel pcmPing5 = new PingCountModel(google8Dns);   //8.8.8.8
                commonDiagnostics.pingCount(ref pcmPing5, allCmd);

                // Step 2.1:参数判断部分：
                PingCountModel pcmPing6 = null;
                string pingIP1 = "";
                string pingIP2 = "";
                // #1 ：修正ruleA中的PingCountModel
                if (!result.Contains("% Network not in table"))
                {
                    // A static route means the PC sits behind an in-house layer-3 device. The
                    // trouble IP becomes the gateway to report only when it is not itself a WAN
                    // address.
                    if (result.Contains("generated by \"static\""))         // 静态路由生成的
                    {
                        // Only the static case records the PC gateway ping under this label. In
                        // the connected case the same model is recorded under 隐藏信息02 instead, and
                        // if both route texts appear it ends up under both labels.
                        addRuleA(ruleA, "隐藏信息01", pcmPing1);
                        pingIP2 = "您属于三层网络环境（电脑的网关在内网三层设备上）";
                        if (!wanls.Contains(CommonData.TROUBLE_IP))
                        {
                            pingIP1 = CommonData.TROUBLE_IP;
                            pcmPing6 = pcmPing2;
                        }
                    }

                    // This is checked after the static case. When both texts appear, the connected
                    // route wins and overwrites pingIP1, pingIP2 and pcmPing6.
                    if (result.Contains("generated by \"connected\""))      // 直连路由生成的： 线路(缺省)下一跳地址用"本地网关"
                    {
                        pingIP1 = pcgate;
                        pingIP2 = "您属于二层网络环境（电脑的网关在EG/NBR上）";
                        pcmPing6 = pcmPing1;
                    }
                }

                // addRuleA ignores null models, so pcmPing6 is recorded only when one of the route
                // branches above assigned it.
                addRuleA(ruleA, "隐藏信息02", pcmPing6);
                // The PC's DNS ping and the second DNS ping are recorded whenever their models are
                // not null, whatever the route type.
                addRuleA(ruleA, "隐藏信息03", pcmPing3);
                addRuleA(ruleA, "隐藏信息04", pcmPing4);

                //如果PC DNS和百度DNS都为114.114.114.114，则不添加Google DNS
                if (pcmPing3 != null && pcmPing4 != null)
                {
                    if (!pcmPing3.pingIP.Equals("114.114.114.114") && !pcmPing4.pingIP.Equals("114.114.114.114"))
                    {
                        addRuleA(ruleA, "隐藏信息05", pcmPing5);
                    }
                }

                // Step 2.2:查询结果

                // 2.2.1 网络环境  【1】
                if (!string.IsNullOrEmpty(pingIP2) && !string.IsNullOrEmpty(pcgate))
                {
                    // Both branches make the same call. The message text only decides whether a
                    // result is added and is itself passed as the first parameter. In the static
                    // case pingIP1 can be empty, when the trouble IP belongs to wanls.
                    if (pingIP2.Equals("您属于二层网络环境（电脑的网关在EG/NBR上）"))
                    {
                        // addResultByTable is called directly, so this result bypasses
                        // evdoAddResult and is never blocked by module04. clearModule04 still
                        // removes it only if its id falls above 20 and up to 42, which 999 does
                        // not.
                        diagnosticsResult.addResultByTable(999, new string[] { pingIP2 }, null, new string[] { pingIP1 }, ruleA); 
                    }
                    else if (pingIP2.Equals("您属于三层网络环境（电脑的网关在内网三层设备上）"))
                    {
                        diagnosticsResult.addResultByTable(999, new string[] { pingIP2 }, null, new string[] { pingIP1 }, ruleA); 
                    }
                }

                // 2.2.2 DNS延时大  【6】
                if (!string.IsNullOrEmpty(google8Dns))
                {
                    if (pcmPing3 != null && pcmPing4 != null && pcmPing5 != null)
                    {
                        // Rule 6 fires when the third DNS answers faster on average than both of
                        // the others. For example, averages of 20 for google8Dns, 60 for pcDns and
                        // 80 for baiduDns give 20 < 60 and 20 < 80, so pcDns and baiduDns are
                        // reported as the slow ones.
                        if (Convert.ToInt32(pcmPing5.pcGatewayAverage) < Convert.ToInt32(pcmPing3.pcGatewayAverage) && Convert.ToInt32(pcmPing5.pcGatewayAverage) < Convert.ToInt32(pcmPing4.pcGatewayAverage))
                        {
                            evdoAddResult(6, new string[] { pcDns, baiduDns}, new string[] { pcDns, baiduDns });
                        }
                    }
                }
            }

            #region 端口速度与双工 及 流量控制
            // Step3 端口速度与双工     【10、11、12】
            int recUsed = 0;                                                //流量控制模块 上行总带宽
            // This list is either filled by troubleLAN or replaced outright by lanupls, depending
            // on whether a trouble IP is set.
            List<string> checklanports = new List<string>();                //确定需要检测速度的lan口最终列表(一个或者全部)

            // With a trouble IP, only the LAN port that leads to it is checked. Otherwise every up
            // LAN port without a sub-interface is checked.
            if (!string.IsNullOrEmpty(CommonData.TROUBLE_IP))
            {
                commonDiagnostics.troubleLAN(CommonData.TROUBLE_IP, checklanports);
            }
            else
            {
                // This assigns the same list instance, so checklanports and lanupls share contents
                // from here on. Nothing below adds to or removes from either list.
                checklanports = lanupls;
            }

            // The sentinels -1 and "" reach the judging helper only for WAN ports whose speed text
            // would not parse. LAN values are passed only after all five groups have been read.
            int lanSpeed = 0;
            int lanNobuffer = 0;
            int lanCrc = 0;
            string lanDuplex = "";
            // lanno is set only from a LAN block match, and rule 11 reports it as the port number
            // in place of the port name.
            int lanno = -1;

            // The WAN ports and their flow control are checked once, whatever LAN ports are
            // checked.
            {
                // One "show interface" output serves the LAN and WAN speed checks and, further
                // down, the rate figures for rule 13.
                result = ListCommand["show interface"];
                if (!string.IsNullOrEmpty(result))
                {
                    // 特定LAN口的速度、双工模式
                    foreach (string defineLan in checklanports)
                    {
                        // Reset to the sentinels so that values from the previous port are never
                        // reused when this port's block does not match.
                        lanno = -1;
                        lanSpeed = -1;
                        lanDuplex = "";
                        lanNobuffer = -1;
                        lanCrc = -1;

                        // LAN口异常速度     【10】
                        pattern = defineLan + @" ===*[\s\S]*?LAN (\d+): Speed (\d+)M, *Duplex (.+?),[\s\S]*?(\d+) no buffer[\s\S]*?(\d+) CRC[\s\S]*?===*?";
                        mc = Regex.Matches(result, pattern);
                        foreach (Match m1 in mc)
                        {
                            // The four numeric groups matched digits only, so these conversions
                            // cannot fail on format.
                            lanno = Convert.ToInt32(m1.Groups[1].Value.Trim());
                            lanSpeed = Convert.ToInt32(m1.Groups[2].Value.Trim());
                            lanDuplex = m1.Groups[3].Value.Trim();
                            lanNobuffer = Convert.ToInt32(m1.Groups[4].Value.Trim());
                            lanCrc = Convert.ToInt32(m1.Groups[5].Value.Trim());

                            // A non-empty return means the speed, duplex, buffer or CRC values were
                            // judged abnormal, and it carries the text to show.
                            string lanSDN = commonDiagnostics.LanSpeedAndLanDuplexAndLanNobufferAndLancrc(lanSpeed, lanDuplex, lanNobuffer, lanCrc, lanno);

                            if (!string.IsNullOrEmpty(lanSDN))
                            {
                                // This second pattern runs only over the text of the one block
                                // match, to count how many LAN lines the block spans.
                                pattern = @"LAN (\d+): Speed (\d+M), *Duplex (.+?),";
                                mc = Regex.Matches(m1.Value, pattern);
                                // A block holding exactly one "LAN n:" line is reported by port name
                                // (rule 10). Several lines are reported by LAN number (rule 11).
                                if (mc.Count == 1)
                                {
                                    evdoAddResult(10, new string[] { defineLan, lanSDN }, new string[] { defineLan }, new string[] { defineLan });
                                }
                                else
                                {
                                    evdoAddResult(11, new string[] { defineLan, lanSDN }, new string[] { defineLan }, new string[] { lanno.ToString() });
                                }

                                // Report each port at most once.
                                break;
                            }
                        }
                    }

                    // 广域网口异常速度 【12】
                    foreach (string strInterface in wanupls)
                    {
                        // These are reset per WAN interface, so a failed speed parse below leaves
                        // -1 rather than the previous interface's value. lanno is not used by the
                        // WAN check.
                        lanSpeed = -1;
                        lanDuplex = "";
                        lanNobuffer = -1;
                        lanCrc = -1;

                        // Only the WAN pattern depends on the version. The LAN pattern above is
                        // shared by both versions.
                        if (CommonData.SELECT_DIAGNOSTICS_VERSION == CommonData.DIAGNOSTICS_VERSION.LMBAS)
                        {
                            // In this output duplex comes before speed, so the group numbers are
                            // swapped relative to the other pattern. Groups 3 and 4 are still
                            // no-buffer and CRC.
                            pattern = strInterface + @" ===*[\s\S]*?oper duplex is (\S+) *\r?\n.+oper speed is *(\S+)[\s\S]*?(\d+) no buffer,[\s\S]*?(\d+) CRC[\s\S]*?resets";
                        }
                        else
                        {
                            // This pattern ends at "resets" rather than at a row of "=", so the
                            // match covers the interface block up to its resets counter.
                            pattern = strInterface + @" ===*[\s\S]*?Speed (\d+)M, *Duplex (.+?),[\s\S]*?(\d+) no buffer[\s\S]*?(\d+) CRC[\s\S]*?resets";
                        }

                        // More than one block can match one interface. The loop stops at the first
                        // block that the helper judges abnormal.
                        mc = Regex.Matches(result, pattern);

                        foreach (Match m1 in mc)
                        {
                            if (CommonData.SELECT_DIAGNOSTICS_VERSION == CommonData.DIAGNOSTICS_VERSION.LMBAS)
                            {
                                // The speed text may not be numeric. Then speed stays -1 and
                                // duplex keeps its reset value, but the no-buffer and CRC checks
                                // still run.
                                try
                                {
                                    lanSpeed = Convert.ToInt32(m1.Groups[2].Value.Trim());
                                    lanDuplex = m1.Groups[1].Value.Trim();
                                }
                                catch (Exception) //Input string was not in a correct format
                                {

                                }
                            }
                            else
                            {
                                try
                                {
                                    lanSpeed = Convert.ToInt32(m1.Groups[1].Value.Trim());
                                    lanDuplex = m1.Groups[2].Value.Trim();
                                }
                                catch (Exception)
                                {

                                }
                            }

                            // These two conversions sit outside the try blocks, but their groups
                            // matched digits only, so they cannot fail on format.
                            lanNobuffer = Convert.ToInt32(m1.Groups[3].Value.Trim());
                            lanCrc = Convert.ToInt32(m1.Groups[4].Value.Trim());

                            // -1 is passed as the LAN number, since WAN ports have none.
                            string lanSDN = commonDiagnostics.LanSpeedAndLanDuplexAndLanNobufferAndLancrc(lanSpeed, lanDuplex, lanNobuffer, lanCrc, -1);
                            if (!string.IsNullOrEmpty(lanSDN))
                            {
                                evdoAddResult(12, new string[] { strInterface, lanSDN }, new string[] { strInterface }, new string[] { strInterface });
                                // Report each WAN port at most once.
                                break;
                            }
                        }
                    }
                }

                #region EVDOsFlow&Pir----带宽参数与线路带宽参数	Module02及 Module04
                // The flow-control rules run per up WAN interface. An interface without its own
                // block in this output gets none of rules 13, 22, 23, 24, 25, 38 or 39.
                result = ListCommand["show flow-control"];
                if (!string.IsNullOrEmpty(result))
                {
                    foreach (string strWan in wanupls)          //up状态的wan口
                    {
                        // The converted name is used to find the interface in the flow-control
                        // output and in several identifying parameters. The full name is kept for
                        // "show interface" and for the displayed parameters.
                        string newJW = dotNetBar.Util.interfaceConvertToSimple(strWan);
                        // Takes this interface's own flow-control block, which ends at a line
                        // holding only "!". The interface name is first converted to its short
                        // form.
                        pattern = @"flow-control " + newJW + @"[\s\S]*?\r?\n!";                //当前接口的flow-control配置
                        m = Regex.Match(result, pattern);
                        if (m.Success)
                        {
                            // Both rates start at 0 for each interface and are raised to the
                            // highest figure found in that interface's "show interface" blocks.
                            int rateDLoss = 0;              //入口速率
                            int rateULoss = 0;              //出口速率

                            // These stay 0 when "show interface" was not captured. In that case
                            // rule 13 is skipped, but rule 22 sees an uplink of 0 Mb, which passes
                            // its 20 Mb test.
                            float sndSpeed = 0;             //流量控制参数(下行) Mb
                            float recSpeed = 0;             //流量控制参数(上行) Mb

                            #region 带宽问题 rule01 rule02
                            //上行带宽限速带宽
                            pattern = @"flow-control " + newJW + @"[\s\S]*?inbound[\s\S]*?" + @"(?: *channel-group root.+?pir (\d+))";
                            Match mFlow = Regex.Match(m.Value, pattern);
                            if (mFlow.Success)
                            {
                                // recUsed is declared outside the WAN loop. A WAN without an
                                // inbound root pir keeps the value from the previous WAN, and rule
                                // 37 later also reads it.
                                recUsed = Convert.ToInt32(mFlow.Groups[1].Value.Trim());
                            }

                            //下行带宽限速带宽
                            int sndUsed = 0;
                            pattern = @"flow-control " + newJW + @"[\s\S]*?outbound[\s\S]*?" + @"(?: *channel-group root.+?pir (\d+))";
                            mFlow = Regex.Match(m.Value, pattern);
                            if (mFlow.Success)
                            {
                                sndUsed = Convert.ToInt32(mFlow.Groups[1].Value.Trim());
                            }

                            #region 产生Result 【13】 实时带宽接近流量控制带宽
                            // This is the same "show interface" text used for the speed checks,
                            // read again for the current interface's rates.
                            string subResult = ListCommand["show interface"];
                            if (!string.IsNullOrEmpty(subResult))
                            {
                                // The block for this interface begins at its "= name ==" header
                                // line and ends at the first "resets" after it.
                                pattern = "=.+= " + strWan + " ==.+\\r?\\n[\\s\\S]*?resets";
                                mc = Regex.Matches(subResult, pattern);
                                // Several matching blocks may exist. The highest input and output
                                // rate among them is kept.
                                foreach (Match m3 in mc)
                                {
                                    int inout = 0;
                                    // Only the first input-rate line in each block is read, and
                                    // likewise only the first output-rate line.
                                    pattern = @"\d+ seconds input rate (\d+) bits/sec";
                                    Match m4 = Regex.Match(m3.Value, pattern, RegexOptions.IgnoreCase);
                                    if (m4.Success)
                                    {
                                        inout = Convert.ToInt32(m4.Groups[1].Value.Trim());
                                        if (inout > rateDLoss)
                                        {
                                            rateDLoss = inout;
                                        }
                                    }

                                    pattern = @"\d+ seconds output rate (\d+) bits/sec";
                                    Match m5 = Regex.Match(m3.Value, pattern, RegexOptions.IgnoreCase);
                                    if (m5.Success)
                                    {
                                        inout = Convert.ToInt32(m5.Groups[1].Value.Trim());
                                        if (inout > rateULoss)
                                        {
                                            rateULoss = inout;
                                        }
                                    }
                                }

                                //实时带宽(下行)
                                float sndTotalSpeed = (float)rateULoss / 1000000;

                                //实时带宽(上行)
                                float recTotalSpeed = (float)rateDLoss / 1000000;

                                //流量控制参数(下行) Mb
                                sndSpeed = sndUsed / 1000f;

                                //流量控制参数(上行) Mb
                                recSpeed = recUsed / 1000f;

                                // Float division by zero gives Infinity when traffic is non-zero,
                                // so a missing pir triggers rule 13. Zero over zero gives NaN,
                                // which never passes the comparison.
                                var ssc = sndTotalSpeed / sndSpeed;
                                var rsc = recTotalSpeed / recSpeed;

                                //下行占比超过70%或上行占比超过80%则提示
                                if (sndTotalSpeed / sndSpeed > 0.7 || recTotalSpeed / recSpeed > 0.8)
                                {
                                    // For example, 45 Mb outbound against a 60 Mb limit gives
                                    // 0.75, which is above 0.7, so the interface is reported with
                                    // its totals, limits and both ratios converted to text.
                                    evdoAddResult(13, new string[] { strWan, sndTotalSpeed.ToString(), sndSpeed.ToString(), ssc.ToString(), recTotalSpeed.ToString(), recSpeed.ToString(), rsc.ToString() }, new string[] { strWan }, new string[] { strWan });
                                }
                            }
                            #endregion

                            #region Mode03【22】请尝试关闭自适应带宽功能。
                            // Only the pattern depends on the version. The root-rate test that
                            // follows is the same for both.
                            if (CommonData.SELECT_DIAGNOSTICS_VERSION == CommonData.DIAGNOSTICS_VERSION.EVDO)
                            {
                                pattern = @"auto-pir enable interval 1 root-rate (\d+)";
                            }
                            else if (CommonData.SELECT_DIAGNOSTICS_VERSION == CommonData.DIAGNOSTICS_VERSION.LMBAS)
                            {
                                pattern = @"auto-pir enable root-rate (\d+) pernet-mode";
                            }

                            // Pattern stays as left by the earlier flow-control match when neither
                            // version applies, and then it searches the block for that text.
                            mFlow = Regex.Match(m.Value, pattern);
                            if (mFlow.Success)
                            {
                                // Rule 22 applies only to slow uplinks, at most 20 Mb after
                                // conversion, whose auto-pir root-rate is 90 or more.
                                if (recSpeed <= 20)
                                {
                                    // For example, an uplink of 10 Mb with "root-rate 95" passes
                                    // both tests and is reported with 10 and 95.
                                    int id = Convert.ToInt32(mFlow.Groups[1].Value.Trim());
                                    if (id >= 90)
                                    {
                                        evdoAddResult(22, new string[] { strWan, recSpeed.ToString(), id.ToString() }, new string[] { dotNetBar.Util.interfaceConvertToSimple(strWan)}, new string[] { strWan });
                                    }
                                }
                            }
                            #endregion

                            #region Mode03[23] 流量规划1区内子节点可用总带宽不足，请修改quota配额值。
                            //进口可用总带宽
                            int txTotalQuota = 0;

                            //子节点可用总带宽
                            int childTxTotalQuota = 0;

                            //出口流量控制可用总带宽
                            int rxTotalQuota = 0;

                            //子节点出口可用总带宽
                            int childRxTotalQuota = 0;

                            // The inbound tree is taken from the interface's own flow-control
                            // block, up to the first line of " !".
                            pattern = @"channel-tree inbound[\s\S]*?\r?\n !";
                            mFlow = Regex.Match(m.Value, pattern);

                            if (mFlow.Success)
                            {
                                // Only the first root line is read, even though += is used. Both
                                // totals start at 0 for each interface.
                                pattern = @"channel-group root parent null cir \d+ pir (\d+)";
                                Match mCannel = Regex.Match(mFlow.Value, pattern);
                                if (mCannel.Success)
                                {
                                    txTotalQuota += Convert.ToInt32(mCannel.Groups[1].Value.Trim());
                                }

                                // Every group whose parent is root adds its cir. Groups nested
                                // deeper than the children of root are not counted.
                                pattern = @"channel-group .+ parent root cir (\d+)";
                                mc = Regex.Matches(mFlow.Value, pattern);
                                foreach (Match m1 in mc)
                                {
                                    childTxTotalQuota += Convert.ToInt32(m1.Groups[1].Value.Trim());
                                }

                                // Share of the root pir already promised to child groups. For
                                // example, children of 60000 + 35000 against a root pir of 100000
                                // give 0.95, which is over 0.9. A missing root pir makes the
                                // divisor 0, giving Infinity or NaN.
                                var qt = (float)childTxTotalQuota / (float)txTotalQuota;

                                if (qt > (float)0.9)
                                {
                                    evdoAddResult(23, new string[] { strWan }, new string[] { dotNetBar.Util.interfaceConvertToSimple(strWan)}, new string[] { strWan });
                                }
                            }
                            #endregion

                            #region Mode03【24】流量规划1区内子节点可用总带宽不足，请修改quota配额值。
                            // These are the same steps as rule 23, applied to the outbound tree
                            // with separate totals.
                            pattern = @"channel-tree outbound[\s\S]*?\r?\n !";
                            mFlow = Regex.Match(m.Value, pattern);

                            if (mFlow.Success)
                            {
                                pattern = @"channel-group root parent null cir \d+ pir (\d+)";
                                Match mCannel = Regex.Match(mFlow.Value, pattern);
                                if (mCannel.Success)
                                {
                                    rxTotalQuota += Convert.ToInt32(mCannel.Groups[1].Value.Trim());
                                }

                                pattern = "channel-group .+ parent root cir (\\d+)";
                                mc = Regex.Matches(mFlow.Value, pattern);
                                foreach (Match m1 in mc)
                                {
                                    childRxTotalQuota += Convert.ToInt32(m1.Groups[1].Value.Trim());
                                }

                                // This is the same calculation as rule 23, for the outbound tree.
                                var qt = (float)childRxTotalQuota / (float)rxTotalQuota;

                                if (qt > (float)0.9)
                                {
                                    evdoAddResult(24, new string[] { strWan }, new string[] { dotNetBar.Util.interfaceConvertToSimple(strWan) }, new string[] { strWan });
                                }
                            }
                            #endregion
                            #endregion

                            #region Mode02【25】流控策略上不应该定义VPNChannel
                            //Mode03【25】请咨询设备负责人关于流量策略上是否要控制VPN通道。
                            pattern = @"channel-group vpn-";
                            // This searches the whole flow-control output rather than this
                            // interface's block, so one vpn channel reports rule 25 for every up
                            // WAN.
                            mFlow = Regex.Match(result, pattern);
                            if (mFlow.Success)
                            {
                                evdoAddResult(25, new string[] { strWan }, new string[] { dotNetBar.Util.interfaceConvertToSimple(strWan) }, new string[] { strWan });
                            }
                            #endregion

                            #region Module02 Rule38流量白名单检测 ------flow-rule   subscriber
                            // Only the first pass rule in the interface's block is used. For
                            // example, "flow-rule 5 action pass comment white" gives the name 5,
                            // and the subscriber lines of rule 5 are then collected.
                            pattern = @"flow-rule (.+) action pass comment (.+)";
                            Match m2 = Regex.Match(m.Value, pattern);

                            //配置了流量白名单
                            if (m2.Success)
                            {
                                // The subscriber lines are looked up only for the first pass rule
                                // found in this block.
                                pattern = @"flow-rule " + m2.Groups[1].Value.Trim() + @" subscriber (\S+) .+";
                                mc = Regex.Matches(m.Value, pattern);
                                // subResult is reused here to hold the running configuration. Only
                                // the LMBAS branch reads it, but both versions stop here when it
                                // was not captured.
                                subResult = ListCommand["show running-config"];

                                if (!string.IsNullOrEmpty(subResult))
                                {
                                    foreach (Match m1 in mc)
                                    {
                                        if (CommonData.SELECT_DIAGNOSTICS_VERSION == CommonData.DIAGNOSTICS_VERSION.EVDO)
                                        {
                                            // On EVDO the subscriber token is used as an IP
                                            // address, and its MAC is looked up through ipHostMac
                                            // for display.
                                            string ip = m1.Groups[1].Value.Trim();
                                            string mac = commonDiagnostics.ipHostMac(ip);
                                            evdoAddResult(38, new string[] { ip, mac, strWan }, new string[] { dotNetBar.Util.interfaceConvertToSimple(strWan) }, new string[] { ip, mac, strWan });
                                        }
                                        else if (CommonData.SELECT_DIAGNOSTICS_VERSION == CommonData.DIAGNOSTICS_VERSION.LMBAS)
                                        {
                                            // The running config gives the address range of the
                                            // subscriber's custom group, whose name it quotes.
                                            pattern = @"subscriber custom-group ""(" + m1.Groups[1].Value.Trim().Trim('"') + @")"" relate ip-range (\S+) (\S+)";
                                            Match hint = Regex.Match(subResult, pattern);
                                            if (hint.Success)
                                            {
                                                // A range with equal start and end is a single host
                                                // (rule 38). A real range becomes 38.1, which
                                                // module04 also suppresses.
                                                if (hint.Groups[2].Value.Equals(hint.Groups[3].Value))
                                                {
                                                    evdoAddResult(38, new string[] { hint.Groups[2].Value, "", strWan },new string[]{dotNetBar.Util.interfaceConvertToSimple(strWan)},new string[] { hint.Groups[2].Value, "", strWan });
                                                }
                                                else
                                                {
                                                    // Result 38.1 carries the start and end of the range
                                                    // and passes no sParams, unlike rule 38.
                                                    evdoAddResult(38.1, new string[] { hint.Groups[2].Value, hint.Groups[3].Value,strWan }, new string[] { dotNetBar.Util.interfaceConvertToSimple(strWan)}, null);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            #endregion

                            #region Module02 Rule39应用完全禁用情况检测   ------flow-rule   app-group
                            //Action配置为drop，表示该流量以drop方式丢弃
                            pattern = @"flow-rule (\S+) action drop comment (\S+)";
                            mFlow = Regex.Match(m.Value, pattern);
                            if (mFlow.Success)
                            {
                                // This looks for the app-group line across the whole flow-control
                                // output, using the name of the first drop rule in this block.
                                pattern = @"flow-rule " + mFlow.Groups[1].Value.Trim() + @" app-group .+";
                                Match m3 = Regex.Match(result, pattern);
                                if (m3.Success)
                                {
                                    evdoAddResult(39, new string[] { strWan }, new string[] { dotNetBar.Util.interfaceConvertToSimple(strWan) }, new string[] { strWan });
                                }
                            }
                            #endregion
                        }
                    }
                }
                #endregion
            }
            #endregion

            #region Mode02 配置检查【88】【7】【108】【20】【21】
            // Reset before the configuration checks. Only rule 20 turns it off, and results added
            // while it is true may later be removed by clearModule04.
            module04 = true;
            // The configuration checks below and several later sections read this same running
            // configuration. Each section fetches it again from ListCommand.
            result = ListCommand["show running-config"];
            if (!string.IsNullOrEmpty(result))
            {
                // This check and rule 108 are plain substring tests on the whole configuration
                // text.
                if (result.Contains("no identify-application route enhance enable"))
                {
                    evdoAddResult(88, null, null, null);
                }

                //Mode02【7】防火墙屏蔽PC的ping
                string rr = ListCommand["ipconfig/all"];
                // Rule 7 needs the PC's ipconfig output to be present, as well as a ping-deny line
                // in the config.
                if (!string.IsNullOrEmpty(rr))
                {
                    if (result.Contains("security deny lan-ping") || result.Contains("security deny wan-ping"))
                    {
                        evdoAddResult(7, null, null, null);
                    }
                   
                }

                //Mode02【108】关闭sc后无法查看流量数据，以及所有流量整形策略都将不会生效
                if (result.Contains("no identify-application enable"))
                {
                    evdoAddResult(108, null, null, null);
                }

                #region Mode02【20】在没有配置出流量控制策略的前提基础上，请查看流量控制策略是否应用在某个接口上。
                // With no up WAN interfaces the loop does not run. Rule 20 is then still reported,
                // and the results with ids above 20 and up to 42 are blocked.
                bool noFlowPolicy = true;
                // noFlowPolicy stays true only when no up WAN interface block mentions flow-policy.
                foreach (string str in wanupls)
                {
                    // The block runs from the "interface name" line to the first "!". A WAN with
                    // no block in the configuration does not change the flag.
                    pattern = @"(?:\r?\n|^)interface " + str + @"[\s\S]*?!";
                    m = Regex.Match(result, pattern);
                    if (m.Success)
                    {
                        pattern = @"flow-policy";
                        Match m2 = Regex.Match(m.Value, pattern);
                        if (m2.Success)
                        {
                            noFlowPolicy = false;
                        }
                    }
                }

                // 所有接口都没有添加流量策略
                if (noFlowPolicy)
                {
                    // The up WAN list is converted by listConverToRegex and passed as the
                    // identifying parameter.
                    evdoAddResult(20, null, new string[] { commonDiagnostics.listConverToRegex(wanupls, null) }, null);
                    // Clear the flag first and then purge, so that results 21–42 added earlier and
                    // any added later are both suppressed.
                    module04 = false;
                    clearModule04();
                }
                #endregion

                #region Mode02【21】有部分接口未配置流量控制策略，请核查有事否存在异常。
                // Rule 21 runs only when at least one WAN has a policy. The outer loop stops at
                // the first such WAN and reports it if any other up WAN lacks one.
                if (!noFlowPolicy)
                {
                    foreach (string str in wanupls)
                    {
                        pattern = @"interface " + str + @"[\s\S]*?!";
                        m = Regex.Match(result, pattern);
                        if (m.Success)
                        {
                            pattern = @"flow-policy";
                            Match m2 = Regex.Match(m.Value, pattern);
                            if (m2.Success)
                            {
                                //存在接口
                                List<string> ls = new List<string>();
                                bool missingPolicy = false;
                                foreach (string listerIf in wanupls)
                                {
                                    // This pattern needs a newline before "interface" and no "!"
                                    // inside the block, unlike the one above.
                                    pattern = @"\r?\ninterface " + listerIf + @"[^!]+?!";
                                    m = Regex.Match(result, pattern);
                                    if (m.Success)
                                    {
                                        pattern = @"flow-policy";
                                        m2 = Regex.Match(m.Value, pattern);
                                        if (!m2.Success)
                                        {
                                            missingPolicy = true;
                                            ls.Add(listerIf);
                                        }
                                    }
                                }

                                // For example, with up WANs A and B where only A has flow-policy,
                                // the outer loop stops at A, finds B without a policy, and rule 21
                                // names A.
                                if (missingPolicy)
                                {
                                    evdoAddResult(21, new string[] { str }, new string[] { str }, new string[] { str });
                                }
                                // This break ends the outer loop after the first WAN that has a
                                // policy, whether or not a WAN without one was found, so rule 21
                                // is added at most once.
                                break;
                            }
                        }
                    }
                }
                #endregion
            }
            #endregion

            #region Module02 Mode02 Rule26大流量IP检测     Rule27大流量应用检测
            // Rules 26 to 29 read four separate rankings. Each is skipped on its own when its
            // command was not captured.
            result = ListCommand["show flowrate ip global order-by pass download desc"];
            if (!string.IsNullOrEmpty(result))
            {
                List<string> downdownlist = new List<string>();         //下行大流量IP列表
                List<string> downdownlist1 = new List<string>();        //下行大流量IP对应流量
                // Each entry spans three lines: a name line with two fields, then two lines of
                // four numbers. Group 2 is the IP, and group 4 is the download figure on the
                // second line.
                pattern = @"(?:\r?\n|^)(\S+)  +(\S+) *\r?\n(\d+)  +(\d+)  +(\d+)  +(\d+) *\r?\n(\d+)  +(\d+)  +(\d+)  +(\d+)";
                mc = Regex.Matches(result, pattern);
                foreach (Match mip in mc)
                {
                    // Entries above 1,000,000 are listed, shown as whole millions. For example,
                    // 2,500,000 becomes "2". int.Parse throws on values above Int32.MaxValue.
                    if (int.Parse(mip.Groups[4].Value.Trim()) > 1000000)
                    {
                        downdownlist.Add(mip.Groups[2].Value);
                        // ToInt32 parses the same group that int.Parse has just checked. Integer
                        // division drops the remainder, so 1,999,999 shows as 1.
                        downdownlist1.Add((Convert.ToInt32(mip.Groups[4].Value.Trim()) / 1000000).ToString());
                    }
                }

                if (downdownlist1.Count > 0)
                {
                    // Both lists are joined in the same order, so the nth IP lines up with the nth
                    // figure.
                    evdoAddResult(26, new string[] { commonDiagnostics.listConverToString(downdownlist), commonDiagnostics.listConverToString(downdownlist1)},null,null);
                }
            }

            result = ListCommand["show flowrate ip global order-by pass upload desc"];
            if (!string.IsNullOrEmpty(result))
            {
                List<string> updownlist = new List<string>();           //上行大流量IP列表      
                List<string> updonwnlist1 = new List<string>();         //上行大流量IP对应流量      大于200K
                // This uses the same entry layout as the download ranking. Only the column read
                // and the threshold differ.
                pattern = @"(?:\r?\n|^)(\S+)  +(\S+) *\r?\n(\d+)  +(\d+)  +(\d+)  +(\d+) *\r?\n(\d+)  +(\d+)  +(\d+)  +(\d+)";
                mc = Regex.Matches(result, pattern);
                foreach (Match mip in mc)
                {
                    // The upload figure is group 3. Entries above 200,000 are shown in thousands;
                    // for example, 350,000 becomes "350".
                    int ii = int.Parse(mip.Groups[3].Value.Trim());
                    if (ii > 200000)
                    {
                        updownlist.Add(mip.Groups[2].Value);
                        updonwnlist1.Add((ii / 1000).ToString());
                    }
                }

                if (updonwnlist1.Count > 0)
                {
                    evdoAddResult(27, new string[] { commonDiagnostics.listConverToString(updownlist), commonDiagnostics.listConverToString(updonwnlist1) }, null, null);
                }
            }

            result = ListCommand["show flowrate application global order-by pass download desc"];
            if (!string.IsNullOrEmpty(result))
            {
                // 获取前3的应用组名称
                List<string> downdowngropuname = new List<string>();   //最大下行前3APP列表
                List<string> downGroup = new List<string>();           //换算MB下行前3APP列表     rule28
                List<string> downdowngropuid = new List<string>();     //最大下行前3APP列表                     rule28
                // Application entries start with three name fields instead of two. Group 1 is the
                // application name, group 3 its group, and group 4 or 5 holds the figure used.
                pattern = @"(?:\r?\n|^)(\S+)  +(\S+)  +(\S+) *\r?\n(\d+)  +(\d+)  +(\d+)  +(\d+) *\r?\n(\d+)  +(\d+)  +(\d+)  +(\d+)";
                mc = Regex.Matches(result, pattern);

                // Only the first three entries count. The command already sorts them by download,
                // highest first.
                for (int i = 0; i < mc.Count; i++)
                {
                    if (i < 3)
                    {
                        string s1 = mc[i].Groups[1].Value.Trim();
                        string s2 = mc[i].Groups[4].Value.Trim();
                        string s3 = mc[i].Groups[3].Value.Trim();
                        downdowngropuname.Add(s1);
                        // Group 4 is the download figure here. The upload list below takes group
                        // 5.
                        downGroup.Add(float.Parse(s2).ToString());
                        // On EVDO everything outside Key_Group is flagged. On LMBAS only the
                        // listed bulk-traffic groups are flagged.
                        if (CommonData.SELECT_DIAGNOSTICS_VERSION == CommonData.DIAGNOSTICS_VERSION.EVDO)
                        {
                            if (!(s3.Equals("Key_Group")))
                            {
                                downdowngropuid.Add(s1);
                            }
                        }
                        else if (CommonData.SELECT_DIAGNOSTICS_VERSION == CommonData.DIAGNOSTICS_VERSION.LMBAS)
                        {
                            if (s3.Equals("Download-Group") || s3.Equals("P2p_Video_Group") || s3.Equals("Update_Group") || s3.Equals("P2p_Group") || s3.Equals("Unkey_Group"))
                            {
                                downdowngropuid.Add(s1);
                            }
                        }
                    }
                }

                if (downdowngropuid.Count > 0)
                {
                    // Rule 28 needs at least one flagged application, but it displays all of the
                    // top three with their figures, and lists the flagged ones separately.
                    evdoAddResult(28, new string[] { commonDiagnostics.listMB(downdowngropuname, downGroup), commonDiagnostics.listConverToString(downdowngropuid) }, null, new string[] { commonDiagnostics.listConverToString(downdowngropuid) });
                }
            }

            result = ListCommand["show flowrate application global order-by pass upload desc"];
            if (!string.IsNullOrEmpty(result))
            {
                List<string> updowngropuname = new List<string>();    //最大上行前3APP列表
                List<string> upGroup = new List<string>();            //换算上行前3APP列表    rule29
                List<string> updowngropuid = new List<string>();      //最大上行前3APP列表                    rule29
                pattern = @"(?:\r?\n|^)(\S+)  +(\S+)  +(\S+) *\r?\n(\d+)  +(\d+)  +(\d+)  +(\d+) *\r?\n(\d+)  +(\d+)  +(\d+)  +(\d+)";
                mc = Regex.Matches(result, pattern);
                for (int i = 0; i < mc.Count; i++)
                {
                    if (i < 3)
                    {
                        string s1 = mc[i].Groups[1].Value.Trim();
                        string s2 = mc[i].Groups[5].Value.Trim();
                        string s3 = mc[i].Groups[3].Value.Trim();
                        updowngropuname.Add(s1);
                        upGroup.Add(float.Parse(s2).ToString());
                        if (CommonData.SELECT_DIAGNOSTICS_VERSION == CommonData.DIAGNOSTICS_VERSION.EVDO)
                        {
                            if (!(s3.Equals("Key_Group")))
                            {
                                updowngropuid.Add(s1);
                            }
                        }
                        else if (CommonData.SELECT_DIAGNOSTICS_VERSION == CommonData.DIAGNOSTICS_VERSION.LMBAS)
                        {
                            if (s3.Equals("Download-Group") || s3.Equals("P2p_Video_Group") || s3.Equals("Update_Group") || s3.Equals("P2p_Group") || s3.Equals("Unkey_Group"))
                            {
                                updowngropuid.Add(s1);
                            }
                        }
                    }
                }

                if (updowngropuid.Count > 0)
                {
                    // The upload result is formatted with listKbps, where the download result used
                    // listMB. Both pair the names with their figures.
                    evdoAddResult(29, new string[] { commonDiagnostics.listKbps(updowngropuname, upGroup), commonDiagnostics.listConverToString(updowngropuid) }, null, new string[] { commonDiagnostics.listConverToString(updowngropuid) });
                }
            }
            #endregion

            #region Module02-Mode01 接口流量控制丢弃检测
            // Each up WAN has its own auto-pir output. An interface without one gets none of rules
            // 30 to 37 or 34.1.
            foreach (string strInterface in wanupls)
            {
                string newJW = dotNetBar.Util.interfaceConvertToSimple(strInterface);
                result = ListCommand["show flow-control " + newJW + " auto-pir"];
                if (!string.IsNullOrEmpty(result))
                {
                    // The output is split on commas, and each piece is parsed on its own. Values
                    // found in later pieces overwrite earlier ones.
                    string[] ss2 = result.Split(',');
                    //input
                    //流量控制参数
                    int bandwidthRecUsed = 0;
                    //入口丢弃流量
                    int iDropFlow = 0;
                    // There is one claim and drop pair per traffic category per direction. Each
                    // pair starts at 0 for every interface and keeps the last value any piece
                    // supplied.
                    int iPClaim = 0;
                    int iPDrop = 0;
                    int iUClaim = 0;
                    int iUDrop = 0;
                    int iDClaim = 0;
                    int iDDrop = 0;
                    int iNClaim = 0;
                    int iNDrop = 0;
                    int iGClaim = 0;
                    int iGDrop = 0;
                    int iMClaim = 0;
                    int iMDrop = 0;
                    int iLClaim = 0;
                    int iLDrop = 0;
                    // This list collects the key-channel drop count of every piece in which the
                    // key line was found, in order. Rules 30, 31 and 34 judge the interface from
                    // this list.
                    List<int> iDropList = new List<int>();
                    List<int> iWebDropList = new List<int>();
                    //下行接口异常判断
                    bool isdown = false;

                    //out
                    //流量控制参数
                    int bandwidthSndUsed = 0;
                    //出口丢弃流量
                    int oDropFlow = 0;
                    int oPClaim = 0;
                    int oPDrop = 0;
                    int oUClaim = 0;
                    int oUDrop = 0;
                    int oDClaim = 0;
                    int oDDrop = 0;
                    int oNClaim = 0;
                    int oNDrop = 0;
                    int oGClaim = 0;
                    int oGDrop = 0;
                    int oMClaim = 0;
                    int oMDrop = 0;
                    int oLClaim = 0;
                    int oLDrop = 0;
                    List<int> oDropList = new List<int>();
                    List<int> oWebDropList = new List<int>();
                    //上行接口异常判断
                    bool isup = false;

                    for (int i = 0; i < ss2.Length; i++)
                    {
                        // result is overwritten with the current piece, so during this loop it no
                        // longer holds the full auto-pir text.
                        result = ss2[i];
                        //in 接收参数
                        pattern = @"Inbound: [\s\S]*?(?=Outbound:)";
                        mc = Regex.Matches(result, pattern);
                        foreach (Match mIn in mc)
                        {
                            // A "key N(M dropped)" line gives the key channel's bandwidth N and
                            // its drops M. Any non-zero drop marks the direction as affected.
                            pattern = @"(?:\r?\n|^)key +(\d+)\((\d+) dropped\)";
                            Match m1 = Regex.Match(mIn.Value, pattern);
                            if (m1.Success)
                            {
                                // For example, "key 30000(120 dropped)" gives bandwidthRecUsed
                                // 30000 and a drop count of 120.
                                bandwidthRecUsed = Convert.ToInt32(m1.Groups[1].Value.Trim());
                                iDropFlow = Convert.ToInt32(m1.Groups[2].Value.Trim());
                                iDropList.Add(iDropFlow);
                                if (iDropFlow != 0)
                                {
                                    isdown = true;
                                }
                            }
                            if (CommonData.SELECT_DIAGNOSTICS_VERSION == CommonData.DIAGNOSTICS_VERSION.EVDO)
                            {
                                // Besides key and unkey, EVDO reads only the "normal" channel.
                                commonDiagnostics.ratePAndRateD(mIn, "normal", ref iPClaim, ref iPDrop);
                            }
                            else if (CommonData.SELECT_DIAGNOSTICS_VERSION == CommonData.DIAGNOSTICS_VERSION.LMBAS)
                            {
                                // The web line is parsed directly here rather than through
                                // ratePAndRateD, so that its drop count also goes into
                                // iWebDropList.
                                pattern = @"(?:\r?\n|^)web +(\d+)\((\d+) dropped\)";
                                m1 = Regex.Match(mIn.Value, pattern);
                                if (m1.Success)
                                {
                                    iDClaim = Convert.ToInt32(m1.Groups[1].Value.Trim());
                                    iDDrop = Convert.ToInt32(m1.Groups[2].Value.Trim());
                                    iWebDropList.Add(iDDrop);
                                }
                                commonDiagnostics.ratePAndRateD(mIn, "p2p_download", ref iNClaim, ref iNDrop);
                                commonDiagnostics.ratePAndRateD(mIn, "game_update", ref iGClaim, ref iGDrop);
                                commonDiagnostics.ratePAndRateD(mIn, "p2p_movie", ref iMClaim, ref iMDrop);
                                commonDiagnostics.ratePAndRateD(mIn, "download", ref iLClaim, ref iLDrop);

                            }
                            // unkey is read for both versions. On EVDO its claim is the threshold
                            // that rule 35 compares against.
                            commonDiagnostics.ratePAndRateD(mIn, "unkey", ref iUClaim, ref iUDrop);
                        }
                        //out 发送参数
                        pattern = @"Outbound[\s\S]*?" + @"root.+";
                        mc = Regex.Matches(result, pattern);
                        foreach (Match mOut in mc)
                        {
                            pattern = @"(?:\r?\n|^)key +(\d+)\((\d+) dropped\)";
                            Match m1 = Regex.Match(mOut.Value, pattern);
                            if (m1.Success)
                            {
                                bandwidthSndUsed = Convert.ToInt32(m1.Groups[1].Value.Trim());
                                oDropFlow = Convert.ToInt32(m1.Groups[2].Value.Trim());
                                oDropList.Add(oDropFlow);
                                if (oDropFlow != 0)
                                {
                                    isup = true;
                                }
                            }
                            if (CommonData.SELECT_DIAGNOSTICS_VERSION == CommonData.DIAGNOSTICS_VERSION.EVDO)
                            {
                                commonDiagnostics.ratePAndRateD(mOut, "normal", ref oPClaim, ref oPDrop);
                            }
                            else if (CommonData.SELECT_DIAGNOSTICS_VERSION == CommonData.DIAGNOSTICS_VERSION.LMBAS)
                            {
                                // On the outbound side web is read twice: first through
                                // ratePAndRateD, then by the direct pattern, which overwrites
                                // oDClaim and oDDrop when it matches.
                                commonDiagnostics.ratePAndRateD(mOut, "web", ref oDClaim, ref oDDrop);
                                pattern = @"(?:\r?\n|^)web +(\d+)\((\d+) dropped\)";
                                m1 = Regex.Match(mOut.Value, pattern);
                                if (m1.Success)
                                {
                                    oDClaim = Convert.ToInt32(m1.Groups[1].Value.Trim());
                                    oDDrop = Convert.ToInt32(m1.Groups[2].Value.Trim());
                                    oWebDropList.Add(oDDrop);
                                }
                                commonDiagnostics.ratePAndRateD(mOut, "p2p_download", ref oNClaim, ref oNDrop);
                                commonDiagnostics.ratePAndRateD(mOut, "game_update", ref oGClaim, ref oGDrop);
                                commonDiagnostics.ratePAndRateD(mOut, "p2p_movie", ref oMClaim, ref oMDrop);
                                commonDiagnostics.ratePAndRateD(mOut, "download", ref oLClaim, ref oLDrop);
                            }
                            commonDiagnostics.ratePAndRateD(mOut, "unkey", ref oUClaim, ref oUDrop);
                        }

                        //所有up的wan口都在判断列表中时，检查应用流量
                        if (wanupls.Intersect(upwantls1).ToList().Count == wanupls.Count)
                        {
                            if (CommonData.SELECT_DIAGNOSTICS_VERSION == CommonData.DIAGNOSTICS_VERSION.LMBAS)
                            {
                                // 34.1 is LMBAS only and depends on the web drops collected so far
                                // in this loop.
                                if (commonDiagnostics.incList(oWebDropList) && !oWebDropList.Contains(0))
                                {
                                    evdoAddResult(34.1, new string[] { strInterface }, null, null);
                                }
                            }

                            //Module02-Mode01 Rule35 下行应用流量排名
                            if (CommonData.SELECT_DIAGNOSTICS_VERSION == CommonData.DIAGNOSTICS_VERSION.EVDO)
                            {
                                List<string> applist1 = new List<string>();
                                List<string> applist2 = new List<string>();
                                // On EVDO the download ranking is fetched only when the key
                                // bandwidth does not exceed the unkey claim.
                                if (bandwidthRecUsed <= iUClaim)
                                {
                                    string appResult = ListCommand["show flowrate application interface " + strInterface + " order-by pass download desc"];
                                    if (!string.IsNullOrEmpty(appResult))
                                    {
                                        // The download call passes its figures list in the last
                                        // position, while the upload call below passes it in the
                                        // fourth. listKbps then pairs applist1 with whichever list
                                        // was filled.
                                        commonDiagnostics.appByType(appResult, new string[] { "Unkey_Group" }, applist1, null, applist2);

                                        if (applist1.Count > 0)
                                        {
                                            evdoAddResult(35, new string[] { strInterface, commonDiagnostics.listKbps(applist1, applist2) }, new string[] { dotNetBar.Util.interfaceConvertToSimple(strInterface) }, new string[] { commonDiagnostics.listConverToString(applist1), strInterface });
                                        }
                                    }
                                }
                            }
                            else if (CommonData.SELECT_DIAGNOSTICS_VERSION == CommonData.DIAGNOSTICS_VERSION.LMBAS)
                            {
                                List<string> applist1 = new List<string>();
                                List<string> applist2 = new List<string>();
                                // The smaller of the key and web claims is the baseline the other
                                // categories are compared with.
                                int minClaim = bandwidthRecUsed < iDClaim ? bandwidthRecUsed : iDClaim;
                                // For example, a key claim of 40000 and a web claim of 30000 give
                                // minClaim 30000. A p2p_download claim of 35000 then exceeds it,
                                // so the ranking is fetched.
                                if (!(iNClaim <= minClaim && iUClaim <= minClaim && iGClaim <= minClaim && iMClaim <= iLClaim) || iNClaim > minClaim)
                                {
                                    string appResult = ListCommand["show flowrate application interface " + strInterface + " order-by pass download desc"];
                                    if (!string.IsNullOrEmpty(appResult))
                                    {
                                        commonDiagnostics.appByType(appResult, new string[] { "Download-Group", "P2p_Video_Group", "Update_Group", "Unkey_Group", "P2p_Group" }, applist1, null, applist2);
                                        // Unlike EVDO, the LMBAS result is added even when none of
                                        // the listed groups appears in the ranking.
                                        evdoAddResult(35, new string[] { strInterface, commonDiagnostics.listKbps(applist1, applist2) }, new string[] { dotNetBar.Util.interfaceConvertToSimple(strInterface) }, new string[] { commonDiagnostics.listConverToString(applist1), strInterface });
                                    }
                                }
                            }

                            //Module02-Mode01 Rule36 上行应用流量排名
                            if (CommonData.SELECT_DIAGNOSTICS_VERSION == CommonData.DIAGNOSTICS_VERSION.EVDO)
                            {
                                // The upload check mirrors the download check, using the outbound
                                // key bandwidth and unkey claim.
                                if (bandwidthSndUsed <= oUClaim)
                                {
                                    string appResult = ListCommand["show flowrate application interface " + strInterface + " order-by pass upload desc"];
                                    if (!string.IsNullOrEmpty(appResult))
                                    {
                                        List<string> applist1 = new List<string>();
                                        List<string> applist2 = new List<string>();

                                        commonDiagnostics.appByType(appResult, new string[] { "Unkey_Group" }, applist1, applist2, null);

                                        if (applist1.Count > 0)
                                        {
                                            evdoAddResult(36, new string[] { strInterface, commonDiagnostics.listKbps(applist1, applist2) }, new string[] { dotNetBar.Util.interfaceConvertToSimple(strInterface) }, new string[] { commonDiagnostics.listConverToString(applist1), strInterface });
                                        }
                                    }
                                }
                            }
                            else if (CommonData.SELECT_DIAGNOSTICS_VERSION == CommonData.DIAGNOSTICS_VERSION.LMBAS)
                            {
                                // This is the same baseline as for download, taken from the
                                // outbound key bandwidth and web claim.
                                int minClaim = bandwidthSndUsed < oDClaim ? bandwidthSndUsed : oDClaim;
                                if (!(oNClaim <= minClaim && oUClaim <= minClaim && oGClaim <= minClaim && oMClaim <= oLClaim) || oNClaim > minClaim)
                                {
                                    string appResult = ListCommand["show flowrate application interface " + strInterface + " order-by pass upload desc"];
                                    if (!string.IsNullOrEmpty(appResult))
                                    {
                                        List<string> applist1 = new List<string>();
                                        List<string> applist2 = new List<string>();

                                        commonDiagnostics.appByType(appResult, new string[] { "Download-Group", "P2p_Video_Group", "Update_Group", "Unkey_Group", "P2p_Group" }, applist1, applist2, null);
                                        evdoAddResult(36, new string[] { strInterface, commonDiagnostics.listKbps(applist1, applist2) }, new string[] { dotNetBar.Util.interfaceConvertToSimple(strInterface) }, new string[] { commonDiagnostics.listConverToString(applist1), strInterface });
                                    }
                                }
                            }
                        }

                        // Module02-Mode01 [37]总流量超额
                        if (CommonData.SELECT_DIAGNOSTICS_VERSION == CommonData.DIAGNOSTICS_VERSION.EVDO)
                        {
                            // This uses recUsed, the inbound root pir from the flow-control
                            // section. For example, 85000 / 100000 = 0.85, which is over 0.8. A
                            // recUsed of 0 gives Infinity or NaN.
                            float rat = (float)bandwidthRecUsed / (float)recUsed;
                            if (rat > 0.8)
                            {
                                evdoAddResult(37, new string[] { strInterface }, new string[] { dotNetBar.Util.interfaceConvertToSimple(strInterface) });
                            }
                        }
                        else if (CommonData.SELECT_DIAGNOSTICS_VERSION == CommonData.DIAGNOSTICS_VERSION.LMBAS)
                        {
                            // On LMBAS the web claim is added to the key claim before comparing
                            // with the pir.
                            float rat = ((float)bandwidthRecUsed + (float)iDClaim) / recUsed;
                            // For example, a key claim of 50000 plus a web claim of 40000 against
                            // a pir of 100000 gives 0.9, which is above 0.8. Because this runs
                            // once per comma piece, rules 34.1 to 37 can be added more than once
                            // for one interface.
                            if (rat > 0.8)
                            {
                                evdoAddResult(37, new string[] { strInterface }, new string[] { dotNetBar.Util.interfaceConvertToSimple(strInterface) });
                            }
                        }
                    }

                    #region Mode02【30】【31】【32】【33】应用丢包检测
                    // Rules 30 to 34 run once per interface, after every piece has been read, so
                    // they see the complete drop lists.
                    if (CommonData.SELECT_DIAGNOSTICS_VERSION == CommonData.DIAGNOSTICS_VERSION.EVDO)
                    {
                        List<string> wanlistname = new List<string>();
                        List<string> wanlist = new List<string>();
                        // 进入方向丢包处理
                        if (commonDiagnostics.incList(iDropList))
                        {
                            // Rule 30 is chosen when appByTypeIsNot leaves wanlistname empty.
                            // Otherwise rule 31 is added and lists wanlist.
                            result = ListCommand["show flowrate application interface " + strInterface + " order-by pass upload desc"];
                            if (!string.IsNullOrEmpty(result))
                            {
                                commonDiagnostics.appByTypeIsNot(result, new string[] { "Key_Group" }, wanlistname, null, wanlist);
                                if (wanlistname.Count == 0)
                                {
                                    evdoAddResult(30, new string[] { strInterface }, new string[] { dotNetBar.Util.interfaceConvertToSimple(strInterface)}, new string[] { strInterface });
                                }
                                else
                                {
                                    evdoAddResult(31, new string[] { strInterface, commonDiagnostics.listConverToString(wanlist) }, new string[] { dotNetBar.Util.interfaceConvertToSimple(strInterface)}, new string[] { commonDiagnostics.listConverToString(wanlist) });
                                }
                            }
                        }

                        // 出去方向丢包处理
                        List<string> wanlistname1 = new List<string>();
                        List<string> wanlist1 = new List<string>();
                        if (commonDiagnostics.incList(oDropList))
                        {
                            // The outbound check reads the same upload ranking as the inbound one.
                            result = ListCommand["show flowrate application interface " + strInterface + " order-by pass upload desc"];
                            if (!string.IsNullOrEmpty(result))
                            {
                                commonDiagnostics.appByTypeIsNot(result, new string[] { "Key_Group" }, wanlistname1, null, wanlist1);
                                if (wanlistname1.Count == 0)
                                {
                                    evdoAddResult(32, new string[] { strInterface }, new string[] { strInterface }, new string[] { strInterface });
                                }
                                else
                                {
                                    evdoAddResult(33, new string[] { strInterface, commonDiagnostics.listConverToString(wanlistname1) }, new string[] { dotNetBar.Util.interfaceConvertToSimple(strInterface)}, new string[] { commonDiagnostics.listConverToString(wanlistname1)});
                                }
                            }
                        }
                    }
                    else if (CommonData.SELECT_DIAGNOSTICS_VERSION == CommonData.DIAGNOSTICS_VERSION.LMBAS)
                    {
                        List<string> wanlistname = new List<string>();
                        List<string> wanlist = new List<string>();
                        // 进入方向丢包处理
                        if (commonDiagnostics.incList(iDropList) || commonDiagnostics.incList(iWebDropList))
                        {
                            // LMBAS also counts web-channel drops, and it selects the named
                            // bulk-traffic groups rather than excluding Key_Group.
                            result = ListCommand["show flowrate application interface " + strInterface + " order-by pass upload desc"];
                            if (!string.IsNullOrEmpty(result))
                            {
                                commonDiagnostics.appByType(result, new string[] { "Download-Group", "P2p_Video_Group", "Update_Group", "Unkey_Group", "P2p_Group" }, wanlistname, null, wanlist);
                                if (wanlistname.Count == 0)
                                {
                                    evdoAddResult(30, new string[] { strInterface }, new string[] { dotNetBar.Util.interfaceConvertToSimple(strInterface)}, new string[] { strInterface });
                                }
                                else
                                {
                                    evdoAddResult(31, new string[] { strInterface, commonDiagnostics.listConverToString(wanlistname) }, new string[] { dotNetBar.Util.interfaceConvertToSimple(strInterface)}, new string[] { commonDiagnostics.listConverToString(wanlist) });
                                }
                            }
                        }

                        // 出去方向丢包处理
                        List<string> wanlistname1 = new List<string>();
                        List<string> wanlist1 = new List<string>();
                        if (commonDiagnostics.incList(oDropList) || commonDiagnostics.incList(oWebDropList))
                        {
                            result = ListCommand["show flowrate application interface " + strInterface + " order-by pass upload desc"];
                            if (!string.IsNullOrEmpty(result))
                            {
                                commonDiagnostics.appByType(result, new string[] { "Download-Group", "P2p_Video_Group", "Update_Group", "Unkey_Group", "P2p_Group" }, wanlistname1, wanlist1, null);
                                if (wanlistname1.Count == 0)
                                {
                                    evdoAddResult(32, new string[] { strInterface }, new string[] { strInterface }, new string[] { strInterface });
                                }
                                else
                                {
                                    evdoAddResult(33, new string[] { strInterface, commonDiagnostics.listConverToString(wanlistname1) }, new string[] { dotNetBar.Util.interfaceConvertToSimple(strInterface)}, new string[] { commonDiagnostics.listConverToString(wanlistname1)});
                                }
                            }
                        }
                    }

                    // upordown is built separately for each interface. For example, when neither
                    // list holds a zero and incList accepts neither, it becomes "下行/上行", and rule
                    // 34 names both directions.
                    string upordown = "";
                    //下行无丢包
                    if (!iDropList.Contains(0) && !commonDiagnostics.incList(iDropList))
                    {
                        upordown += "下行";
                    }

                    //上行无丢包
                    if (!oDropList.Contains(0) && !commonDiagnostics.incList(oDropList))
                    {
                        // 加分隔“/”
                        if (!string.IsNullOrEmpty(upordown))
                        {
                            upordown += "/";
                        }

                        upordown += "上行";
                    }

                    // Mode02【34】 {0}方向无丢包，请进行{1}带宽预分配；
                    if (!string.IsNullOrEmpty(upordown))
                    {
                        evdoAddResult(34, new string[] { strInterface, upordown },new string[]{dotNetBar.Util.interfaceConvertToSimple(strInterface)}, new string[] { strInterface});
                    }
                    #endregion
                }
            }
            #endregion

            #region 模板分类检测MODULE02	Mode02【40】-【44】
            #region Evdo
            if (CommonData.SELECT_DIAGNOSTICS_VERSION == CommonData.DIAGNOSTICS_VERSION.EVDO)
            {
                // On EVDO, rules 40 to 42 depend only on template names taken from this output.
                result = ListCommand["show flow-control-policy group"];
                if (!string.IsNullOrEmpty(result))
                {
                    List<string> wanlist = new List<string>();
                    // Template names are compared in lower case, and each is kept once. "na" means
                    // no template and is skipped.
                    pattern = @"(?:Gi|D).+(tpl\S+)";
                    // The greedy ".+" before the group means the text after the last "tpl" on a
                    // line containing Gi or D is captured.
                    mc = Regex.Matches(result, pattern);
                    foreach (Match m1 in mc)
                    {
                        string ssss = m1.Groups[1].Value.Trim().ToLower();
                        if (!wanlist.Contains(ssss) && !ssss.Equals("na"))
                        {
                            wanlist.Add(ssss);
                        }
                    }

                    if (wanlist.Count > 0)
                    {
                        //Mode02【40】您使用的模板分类策略是“模板分类”。
                        evdoAddResult(40, new string[] { commonDiagnostics.flowTemplateConvert(wanlist) }, null, null);
                        foreach (string r1 in wanlist)
                        {
                            // The list was deduplicated above, so the key-application checks run
                            // at most once, even when several interfaces use tpl-ibar.
                            if (r1.Equals("tpl-ibar"))
                            {
                                result = ListCommand["show running-config"];
                                if (!string.IsNullOrEmpty(result))
                                {
                                    List<string> strls = new List<string>();
                                    // Each "identify-application key" line contributes only its
                                    // first word.
                                    pattern = @"identify-application key (\S+)";
                                    mc = Regex.Matches(result, pattern);
                                    foreach (Match m1 in mc)
                                    {
                                        strls.Add(m1.Groups[1].Value.Trim());
                                    }

                                    if (strls.Count > 0)
                                    {
                                        List<string> strls1 = new List<string>();
                                        strls1.Add("网络游戏软件");
                                        strls1.Add("HTTP游戏");
                                        strls1.Add("腾讯资源");
                                        strls1.Add("HTTPS");
                                        // What remains are the required key applications that are
                                        // not configured as key.
                                        strls1 = strls1.Except(strls).ToList();
                                        if (strls1.Count > 0)
                                        {
                                            evdoAddResult(41, new string[] { commonDiagnostics.listConverToString(strls1) }, null, new string[] { commonDiagnostics.listConverToString(strls1)});
                                        }

                                        // Rule 42 is checked only when at least one key
                                        // application is configured.
                                        if (!strls.Contains("ICMP-DETAIL"))
                                        {
                                            evdoAddResult(42, null, null, null);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            #endregion
            #region Lmbas
            else if (CommonData.SELECT_DIAGNOSTICS_VERSION == CommonData.DIAGNOSTICS_VERSION.LMBAS)
            {
                result = ListCommand["show identify web - api app - classify - name json"];
                if (!string.IsNullOrEmpty(result))
                {
                    List<string> wanlist = new List<string>();

                    // json中的分类名称
                    //  "classifyName": "tpl-..."
                    pattern = @"classifyName"": ""(\S+)""";
                    // Names are taken as written, without lower-casing or removing duplicates,
                    // unlike the EVDO branch.
                    mc = Regex.Matches(result, pattern);
                    foreach (Match m1 in mc)
                    {
                        wanlist.Add(m1.Groups[1].Value);
                    }

                    if (wanlist.Count > 0)
                    {
                        //Mode02【40】您使用的模板分类策略是“模板分类”。
                        evdoAddResult(40, new string[] { commonDiagnostics.flowTemplateConvert(wanlist) }, null, null);
                        for (int i = 0; i < wanlist.Count; i++)
                        {
                            // The running-config checks repeat once for every "tpl-ibar" entry in
                            // the JSON, so duplicates give repeated results.
                            if (wanlist[i].Equals("tpl-ibar"))
                            {
                                result = ListCommand["show running-config"];
                                if (!string.IsNullOrEmpty(result))
                                {
                                    //identify-application key HTTPS
                                    pattern = @"identify-application key (.+)";
                                    List<string> wanlist1 = new List<string>();
                                    mc = Regex.Matches(result, pattern);
                                    foreach (Match m1 in mc)
                                    {
                                        wanlist1.Add(m1.Groups[1].Value);
                                    }

                                    //identify-application web HTTPS
                                    List<string> wanlist2 = new List<string>();
                                    pattern = @"identify-application web (.+)";
                                    mc = Regex.Matches(result, pattern);
                                    foreach (Match m1 in mc)
                                    {
                                        wanlist2.Add(m1.Groups[1].Value);
                                    }

                                    //identify-application update 主流软件更新
                                    List<string> wanlist3 = new List<string>();
                                    pattern = @"identify-application update (.+)";
                                    mc = Regex.Matches(result, pattern);
                                    foreach (Match m1 in mc)
                                    {
                                        wanlist3.Add(m1.Groups[1].Value);
                                    }

                                    // Rule 43 is added whenever the running configuration is
                                    // present for a tpl-ibar entry, with no further condition.
                                    evdoAddResult(43, null, null, null);

                                    // Rule 44 is added when no "identify-application update" line
                                    // names exactly 游戏更新. The captured text after "update " is
                                    // compared without trimming.
                                    if (!wanlist3.Contains("游戏更新"))
                                    {
                                        evdoAddResult(44, null, null, null);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            #endregion
            #endregion

            #region Mode02 【55】-【89】、【97】配置检测
            // The checks from here to the end of this section share this one configuration text.
            // result is not reassigned inside the section, so nested lookups use their own
            // variables.
            result = ListCommand["show running-config"];
            if (!string.IsNullOrEmpty(result))
            {
                List<string> attackls = new List<string>();
                pattern = @"identify-application block (\S+)";
                mc = Regex.Matches(result, pattern);
                foreach (Match m1 in mc)
                {
                    attackls.Add(m1.Groups[1].Value.Trim());
                }

                if (attackls.Count > 0)
                {
                    // Rule 55 needs at least one blocked item other than the two listed names.
                    // Once that holds, all blocked names are shown.
                    bool hasOtherBlock = (attackls.Where(t => t != "非法DNS" && t != "非法类网页").ToList().Count > 0);
                    if (hasOtherBlock)
                    {
                        evdoAddResult(55, new string[] { commonDiagnostics.listConverToString(attackls) }, null, null);
                    }
                }

                //Mode02【56】用户为免流用户，该用户的所有流量都免监控审计
                pattern = @"subscriber set ""(\S+)"" attribute avoid-monitor";
                mc = Regex.Matches(result, pattern);
                foreach (Match m1 in mc)
                {
                    string hints = "用户{0}（{1}、{2}）配置了免流控";
                    string strip = m1.Groups[1].Value.Trim();
                    string macip = commonDiagnostics.ipHostMac(strip);
                    if (!string.IsNullOrEmpty(hints))
                    {
                        evdoAddResult(56, new string[] { strip, macip }, new string[] { strip }, new string[] { strip, macip });
                    }

                }
                //Mode02【57】用户为VIP用户，该用户的所有流量都会优先保证
                pattern = @"subscriber set (\S+) attribute vip";
                mc = Regex.Matches(result, pattern);
                foreach (Match m1 in mc)
                {
                    string hints = "用户{0}（{1}、{2}）为VIP用户，该用户的所有流量都会优先保证";
                    string strip = m1.Groups[1].Value.Trim();
                    string macip = commonDiagnostics.ipHostMac(strip);
                    if (!string.IsNullOrEmpty(hints))
                    {
                        evdoAddResult(57, new string[] { strip, macip }, new string[] { strip }, new string[] { strip, macip });
                    }

                }

                // Module02Mode02【58】流量策略禁用了主要应用，建议联系网络管理部门检查是否多配了本不该禁用的应用。
                pattern = @"content-policy (\S+)\r?\n[\s\S]*?\r?\n!";
                mc = Regex.Matches(result, pattern);
                foreach (Match m3 in mc)
                {
                    pattern = @"app-rule .+ action deny *\r?\n";
                    Match m1 = Regex.Match(m3.Value, pattern);
                    if (m1.Success)
                    {
                        pattern = @"content-policy-config disable-policy " + m3.Groups[1].Value.Trim();
                        Match m2 = Regex.Match(m3.Value, pattern);
                        if (!m2.Success)
                        {
                            evdoAddResult(58, new string[] { m3.Groups[1].Value.Trim() }, null, null);
                        }
                    }
                }

                #region 策略路由检测【60】-【64】
                // Each interface block runs to the next "!".
                pattern = @"(?:\r?\n|^)interface [\s\S]*?!";
                mc = Regex.Matches(result, pattern);
                foreach (Match mIf in mc)
                {
                    pattern = @" +ip policy route-map (\S+)";
                    Match m1 = Regex.Match(mIf.Value, pattern);
                    //  ip policy route-map 是否配置
                    if (m1.Success)
                    {
                        pattern = @"route-map (.+) permit[\s\S]*?\r?\n!";
                        // This rebinds mc while the outer foreach keeps enumerating its original
                        // matches. Every permit route-map is scanned once for each interface that
                        // has a policy route-map.
                        mc = Regex.Matches(result, pattern);
                        foreach (Match m3 in mc)
                        {
                            // Only route-maps whose text contains "set" are examined. Each of the
                            // three set forms below is tested on its own, so one route-map can
                            // yield several results.
                            if (m3.Value.Contains("set"))
                            {
                                // ① set next-hop
                                pattern = @"set next-hop (\S+)";
                                Match m4 = Regex.Match(m3.Value, pattern);
                                if (m4.Success)
                                {
                                    evdoAddResult(60, new string[] { m3.Groups[1].Value }, new string[] { m3.Groups[1].Value }, null);
                                }

                                // ② set interface
                                pattern = @"set interface (.+)";
                                // The greedy group takes the rest of the line. Trim removes any
                                // trailing spaces before the interface is reported.
                                m4 = Regex.Match(m3.Value, pattern);
                                if (m4.Success)
                                {
                                    // Interfaces whose set line names a dialer are not reported.
                                    if (!m4.Value.Contains("dialer"))
                                    {
                                        string ccc = m4.Groups[1].Value.Trim();
                                        evdoAddResult(61, new string[] { m3.Groups[1].Value, ccc }, new string[] { m3.Groups[1].Value }, null);
                                    }
                                }

                                //③ set ip next-hop 当nexthop不存在 Module02-Mode02 【62】和【63】
                                pattern = @"set ip next-hop (\S+)";
                                m4 = Regex.Match(m3.Value, pattern);
                                if (m4.Success)
                                {
                                    string nexthopip = m4.Groups[1].Value.Trim();
                                    // The next hop is looked up under its own captured command.
                                    // When that lookup was not captured, rules 62 to 64 are all
                                    // skipped for it.
                                    string routeResult = ListCommand["show ip route " + nexthopip];
                                    if (!string.IsNullOrEmpty(routeResult))
                                    {
                                        // A next hop that is missing from the routing table gives
                                        // rule 62. The via check below still runs on the same
                                        // output.
                                        if (routeResult.Contains("% Network not in table"))
                                        {
                                            //未学习到指定的路由
                                            evdoAddResult(62, new string[] { m3.Groups[1].Value, nexthopip }, new string[] { m3.Groups[1].Value }, null);
                                        }

                                        // Only the first "via" exit in the route output is
                                        // compared with the WAN set.
                                        pattern = @"via ((?:dialer \d+)|(?:GigabitEthernet \d+/\d+\.*\d*))";
                                        Match m5 = Regex.Match(routeResult, pattern);
                                        if (m5.Success)
                                        {
                                            string cip = m5.Groups[1].Value.Trim();
                                            // A next hop that resolves through a WAN interface
                                            // gives rule 64. Any other exit gives rule 63.
                                            if (wandownls.Contains(cip))
                                            {
                                                evdoAddResult(64, new string[] { cip }, new string[] { m3.Groups[1].Value }, null);
                                            }
                                            else
                                            {
                                                evdoAddResult(63, new string[] { m3.Groups[1].Value, cip }, new string[] { m3.Groups[1].Value, nexthopip, cip }, null);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                #endregion

                #region Module02-Mode02【65】【87】涉及应用智能路由策略的用户网段无法正常访问互联网。
                List<string> wanlist1 = new List<string>();
                List<string> wanlist2 = new List<string>();
                List<string> wanlist3 = new List<string>();
                bool isXL = false;
                // Rules 65 and 87 are added only in the EVDO branch.
                pattern = @"app route enable";
                m = Regex.Match(result, pattern);
                if (m.Success)
                {
                    #region evdo
                    if (CommonData.SELECT_DIAGNOSTICS_VERSION == CommonData.DIAGNOSTICS_VERSION.EVDO)
                    {
                        pattern = @"app route (\S+) interface ((?:dialer \d+)|(?:GigabitEthernet \d+/\d+\.*\d*)) time-range ((?:\S+)&(?:(?!any~route_time)))";
                        mc = Regex.Matches(result, pattern);
                        foreach (Match mRoute in mc)
                        {
                            wanlist1.Add(mRoute.Groups[2].Value.Trim());
                        }

                        pattern = @"app route (\S+) interface-group (\S+) time-range ((?:\S+)&(?:(?!any~route_time)))";
                        mc = Regex.Matches(result, pattern);
                        foreach (Match mRoute in mc)
                        {
                            // Only the first interface-member of the named group is taken.
                            pattern = @"interface-group " + mRoute.Groups[2].Value.Trim() + @"[\s\S]*?!";
                            Match m1 = Regex.Match(result, pattern);

                            if (m1.Success)
                            {
                                // interface-member GigabitEthernet 1/0.10
                                // interface-member dialer 1
                                pattern = @"interface-member ((?:dialer \d+)|(?:GigabitEthernet \d+/\d+\.*\d*))";
                                Match m2 = Regex.Match(m1.Value, pattern);
                                if (m2.Success)
                                {
                                    wanlist1.Add(m2.Groups[1].Value.Trim());
                                    wanlist2.Add(mRoute.Groups[1].Value);
                                    wanlist3.Add(mRoute.Groups[2].Value);
                                }
                            }
                        }

                        // The three lists are read by the same index, so every entry added to
                        // wanlist1 is paired with the entries at that position in wanlist2 and
                        // wanlist3.
                        if (wanlist1.Count > 0)
                        {
                            for (int i = 0; i < wanlist1.Count; i++)
                            {
                                // An interface that is not up gives rule 65. An up interface gives
                                // rule 87.
                                if (!upls.Contains(wanlist1[i]))
                                {
                                    evdoAddResult(65, new string[] { wanlist1[i] }, new string[] { wanlist2[i] }, null);
                                }
                                else
                                {
                                    evdoAddResult(87, new string[] { wanlist1[i] }, new string[] { wanlist2[i], wanlist3[i], wanlist1[i] }, null);
                                }
                            }

                        }
                    }
                    #endregion
                    #region Lmbas
                    else if (CommonData.SELECT_DIAGNOSTICS_VERSION == CommonData.DIAGNOSTICS_VERSION.LMBAS)
                    {
                        List<string> conllect = new List<string>();
                        // Only system routes for dip-group 200 that have no matching "priority-num
                        // N disable" line are collected.
                        pattern = "app route priority-num (\\d+) any dip-group 200 interface ((?:dialer \\d+)|(?:GigabitEthernet \\d+/\\d+\\.*\\d*)) time-range any description sys";
                        mc = Regex.Matches(result, pattern);
                        foreach (Match m1 in mc)
                        {
                            pattern = "app route priority-num " + m1.Groups[1].Value.Trim() + " disable";
                            Match m2 = Regex.Match(result, pattern);
                            if (!m2.Success)
                            {
                                conllect.Add(m1.Groups[2].Value.Trim());
                            }
                        }

                        List<string> wanliste = new List<string>();
                        List<string> wanliste1 = new List<string>();
                        pattern = "app route priority-num (\\d+) 常见网页应用~route url-group any interface-group (\\S+) time-range any description sys";
                        Match m3 = Regex.Match(result, pattern);
                        if (m3.Success)
                        {
                            pattern = "app route priority-num " + m3.Groups[1].Value.Trim() + " disable";
                            Match m4 = Regex.Match(result, pattern);
                            if (!m4.Success)
                            {
                                pattern = "interface-group " + m3.Groups[2].Value.Trim() + @"[\s\S]*?!";
                                Match m5 = Regex.Match(result, pattern);
                                if (m5.Success)
                                {
                                    pattern = "interface-member ((?:dialer \\d+)|(?:GigabitEthernet \\d+/\\d+\\.*\\d*))";
                                    Match m2 = Regex.Match(m5.Value, pattern);
                                    if (m2.Success)
                                    {
                                        wanliste.Add(m2.Groups[1].Value.Trim());

                                    }
                                }
                            }
                        }
                        wanliste1 = conllect.Union(wanliste).ToList();
                    }
                    #endregion
                }
                #endregion

                //Module02-Mode02 【89】您配置的域名优先解析策略已生效
                pattern = @"interface " + zstring + @"[\s\S]*?!";

                Match m10 = Regex.Match(result, pattern);

                if (m10.Success)
                {
                    pattern = @"ip rns (\S+)[\s\S]*?!";
                    Match m11 = Regex.Match(result, pattern);
                    if (m11.Success)
                    {
                        pattern = @"dns www.sina.com.cn name-server (?:.+)";

                        Match m12 = Regex.Match(m11.Value, pattern);
                        if (m12.Success)
                        {
                            evdoAddResult(89, null, null, null);
                        }
                    }
                }

                //【66】-【73】三网线路调优
                if (CommonData.SELECT_DIAGNOSTICS_VERSION == CommonData.DIAGNOSTICS_VERSION.EVDO)
                {
                    pattern = @"route-auto-choose";
                }
                else if (CommonData.SELECT_DIAGNOSTICS_VERSION == CommonData.DIAGNOSTICS_VERSION.LMBAS)
                {
                    pattern = @"route-auto-choose";
                }

                // This is a plain presence test, so any occurrence of the word sets isXL,
                // including the one in "no route-auto-choose enable".
                isXL = Regex.IsMatch(result, pattern);

                // On LMBAS, line tuning also counts as off when "no route-auto-choose enable" is
                // configured.
                if ((CommonData.SELECT_DIAGNOSTICS_VERSION == CommonData.DIAGNOSTICS_VERSION.EVDO && isXL) || (CommonData.SELECT_DIAGNOSTICS_VERSION == CommonData.DIAGNOSTICS_VERSION.LMBAS && isXL && !result.Contains("no route-auto-choose enable")))
                {
                    //route-auto-choose cnii GigabitEthernet 0/0 
                    pattern = @"route-auto-choose (cnii|cnc|cmcc|cernet) ((?:GigabitEthernet \d+/\d+\.*\d*)) *\r?\n";
                    Match m40 = Regex.Match(result, pattern);
                    if (m40.Success)
                    {
                        // Only the first Gigabit entry is examined, and only when its interface is
                        // up.
                        if (upls.Contains(m40.Groups[2].Value.Trim()))
                        {
                            string cstrDev = m40.Groups[2].Value.Trim();
                            string cstrISP = m40.Groups[1].Value.Trim();
                            evdoAddResult(66, new string[] { cstrDev, commonDiagnostics.ispConvert(cstrISP) }, null, null);
                        }
                    }

                    //路由调优处接口为拨号接口
                    List<string> wanlist5 = new List<string>();
                    List<string> wanlist6 = new List<string>();
                    List<string> wanlist7 = new List<string>();
                    List<string> wanlist8 = new List<string>();
                    //route-auto-choose cnii dialer 2
                    pattern = @"route-auto-choose (cnii|cnc|cmcc|cernet) ((?:dialer \d+)) *\r?\n";
                    mc = Regex.Matches(result, pattern);
                    // Dialer entries are split into up (rule 67) and not up (rule 68). The ISP
                    // code is converted for display.
                    foreach (Match m1 in mc)
                    {
                        string str5 = m1.Groups[2].Value.Trim();
                        string str6 = m1.Groups[1].Value.Trim();
                        if (upls.Contains(m1.Groups[2].Value.Trim()))
                        {
                            wanlist5.Add(str5);
                            wanlist6.Add(commonDiagnostics.ispConvert(str6));
                        }
                        else
                        {
                            wanlist7.Add(str5);
                            wanlist8.Add(commonDiagnostics.ispConvert(str6));
                        }
                    }

                    // Rule 67 lists the up dialers with their ISP names in matching order. Rule 68
                    // lists the dialers that are not up.
                    if (wanlist5.Count > 0)
                    {
                        evdoAddResult(67, new string[] { commonDiagnostics.listConverToString(wanlist5), commonDiagnostics.listConverToString(wanlist6) }, null, new string[] { commonDiagnostics.listConverToString(wanlist5) });
                    }

                    if (wanlist7.Count > 0)
                    {
                        evdoAddResult(68, new string[] { commonDiagnostics.listConverToString(wanlist7), commonDiagnostics.listConverToString(wanlist8) }, null, null);
                    }

                    //静态双运营商 指定出口及地址
                    pattern = @"route-auto-choose (cnii|cnc|cmcc|cernet) ((?:dialer \d+)|(?:GigabitEthernet \d+/\d+\.*\d*)) (\d+\.\d+\.\d+\.\d+)";
                    mc = Regex.Matches(result, pattern);
                    foreach (Match m1 in mc)
                    {
                        // str5 is the ISP code, str6 the interface and str7 the configured
                        // address.
                        string str5 = m1.Groups[1].Value.Trim();
                        string str6 = m1.Groups[2].Value.Trim();
                        string str7 = m1.Groups[3].Value.Trim();
                        //up的处理
                        if (upls.Contains(m1.Groups[2].Value.Trim()))
                        {
                            string routeResult = ListCommand["show ip route " + str7];
                            if (!string.IsNullOrEmpty(routeResult))
                            {
                                if (routeResult.Contains("% Network not in table"))
                                {
                                    //Mode02【70】指定出口的IP地址未学习到路由
                                    evdoAddResult(70, new string[] { str6, commonDiagnostics.ispConvert(str5), str7 }, null, null);
                                }
                                else
                                {
                                    // The route to the configured address must leave through the
                                    // configured interface (rule 73). If it leaves elsewhere, that
                                    // is rule 72. An interface outside the WAN set is rule 71.
                                    if (wandownls.Contains(str6))
                                    {
                                        pattern = @"via ((?:dialer \d+)|(?:GigabitEthernet \d+/\d+\.*\d*))";
                                        Match m2 = Regex.Match(routeResult, pattern);
                                        if (m2.Success)
                                        {
                                            if (!(str6.Equals(m2.Groups[1].Value.Trim())))
                                            {
                                                //Mode02【72】实际命中出口与指定出口不一致
                                                evdoAddResult(72, new string[] { str6, commonDiagnostics.ispConvert(str5), str7 }, new string[] { str7 }, null);
                                            }
                                            else
                                            {
                                                //Mode02【73】实际命中出口与指定出口一致，正常进行线路调优。
                                                evdoAddResult(73, new string[] { str6, commonDiagnostics.ispConvert(str5) }, null, new string[] { str6 });
                                            }
                                        }
                                    }
                                    else
                                    {
                                        //Mode02【71】该线路非路由调优时所配的出口
                                        evdoAddResult(71, new string[] { str6, commonDiagnostics.ispConvert(str5) }, null, null);
                                    }
                                }
                            }
                        }
                        else
                        {
                            //Mode02【69】指定的出口为down的状态
                            evdoAddResult(69, new string[] { str6, commonDiagnostics.ispConvert(str5) }, null, null);
                        }
                    }
                }

                //【74】接口地址为dhcp时的自动下一跳
                List<string> wanlist9 = new List<string>();
                // Every dialer or Gigabit interface block that uses DHCP and is in the WAN set is
                // checked against the default route.
                pattern = @"interface ((?:dialer \d+)|(?:GigabitEthernet \d+/\d+\.*\d*))[\s\S]*?!";
                mc = Regex.Matches(result, pattern);
                foreach (Match m1 in mc)
                {
                    pattern = @"ip address dhcp";
                    Match m2 = Regex.Match(m1.Value, pattern);
                    if (m2.Success)
                    {
                        // Only DHCP-addressed interfaces that are also in the WAN set are
                        // collected. wanlist9 is reused for rules 75 and 85.
                        if (wandownls.Contains(m1.Groups[1].Value.Trim()))
                        {
                            wanlist9.Add(m1.Groups[1].Value.Trim());
                            // The full routing table is read once for each qualifying interface,
                            // and its content is the same each time.
                            string routeResult = ListCommand["show ip route"];
                            if (!string.IsNullOrEmpty(routeResult))
                            {
                                // The text matched here has several spaces after "S*". Without a
                                // static default route, the interface is reported directly as rule
                                // 74.
                                if (routeResult.Contains("S*   0.0.0.0/0"))
                                {
                                    string tString = "";
                                    pattern = @"S* 0.0.0.0/0.+[\s\S]*? +via (\d+\.\d+\.\d+\.\d+) *\r?\n";
                                    Match m3 = Regex.Match(routeResult, pattern);
                                    if (m3.Success)
                                    {
                                        string result1 = ListCommand["show ip route " + m3.Groups[1].Value.Trim()];
                                        if (!string.IsNullOrEmpty(result1))
                                        {
                                            pattern = @"via ((?:dialer \d+)|(?:GigabitEthernet \d+/\d+\.*\d*))";
                                            Match m4 = Regex.Match(result1, pattern);
                                            if (m4.Success)
                                            {
                                                tString = m4.Groups[1].Value.Trim();
                                            }
                                        }
                                    }

                                    string tString1 = "";
                                    // The exit named on the default route counts only when the
                                    // route to its gateway leaves by the same interface.
                                    pattern = @"S* 0.0.0.0/0.+[\s\S]*? +via (\d+\.\d+\.\d+\.\d+), ((?:dialer \d+)|(?:GigabitEthernet \d+/\d+\.*\d*)) *\r?\n";
                                    m3 = Regex.Match(routeResult, pattern);       //是否匹配到
                                    if (m3.Success)
                                    {
                                        tString1 = m3.Groups[2].Value.Trim();        //匹配到的出口
                                        string result1 = ListCommand["show ip route " + m3.Groups[1].Value.Trim()];
                                        if (!string.IsNullOrEmpty(result1))
                                        {
                                            pattern = @"via ((?:dialer \d+)|(?:GigabitEthernet \d+/\d+\.*\d*))";
                                            Match m4 = Regex.Match(result1, pattern);
                                            if (m4.Success)
                                            {
                                                string tString2 = m4.Groups[1].Value.Trim();
                                                if (!(tString1.Equals(tString2)))
                                                {
                                                    tString1 = "";
                                                }
                                            }
                                        }
                                    }

                                    List<string> wanlist10 = new List<string>();
                                    // For example, with DHCP WANs A and B collected so far and a
                                    // default route that resolves to A, wans is {B} and rule 74
                                    // names B.
                                    wanlist10.Add(tString);
                                    wanlist10.Add(tString1);
                                    // DHCP WAN interfaces that neither resolved default-route exit
                                    // accounts for. The list grows as the loop goes on, so earlier
                                    // interfaces can be reported again.
                                    List<string> wans = wanlist9.Except(wanlist10).ToList();
                                    if (wans.Count > 0)
                                    {
                                        //Mode02【74】线路调优自动下一跳已开启，接口未配置ip address auto，请进行修改。
                                        evdoAddResult(74, new string[] { commonDiagnostics.listConverToString(wans) }, new string[] { commonDiagnostics.listConverToString(wans) }, null);

                                    }
                                }
                                else
                                {
                                    // Without the static default route text, each DHCP WAN is
                                    // reported on its own as soon as it is found.
                                    evdoAddResult(74, new string[] { m1.Groups[1].Value.Trim() }, new string[] { m1.Groups[1].Value.Trim() }, null);

                                }
                            }
                        }
                    }
                }
                //静态缺省路由
                if (result.Contains("ip route 0.0.0.0 0.0.0.0"))
                {
                    // Only the first configured default route with an interface exit is tested for
                    // being up.
                    pattern = @"ip route 0.0.0.0 0.0.0.0 ((?:dialer \d+)|(?:GigabitEthernet \d+/\d+\.*\d*)).+";
                    m = Regex.Match(result, pattern);
                    if (m.Success)
                    {
                        string cstrDev = m.Groups[1].Value.Trim();
                        if (!upls.Contains(m.Groups[1].Value.Trim()))
                        {
                            //Mode02【76】缺省路由出口不是up状态
                            evdoAddResult(76, new string[] { cstrDev }, new string[] { cstrDev }, null);

                        }
                    }

                    // Only the first default route with an IPv4 next hop is looked up here. The
                    // list built below reads every such route.
                    pattern = @"ip route 0.0.0.0 0.0.0.0 (\d+\.\d+\.\d+\.\d+)";
                    m = Regex.Match(result, pattern);
                    if (m.Success)
                    {
                        string nexthopStatic = m.Groups[1].Value.Trim();
                        string result1 = ListCommand["show ip route " + nexthopStatic];
                        if (!string.IsNullOrEmpty(result1))
                        {
                            if (result1.Contains("% Network not in table"))
                            {
                                //Mode02【77】静态路由可能导致访问异常，请联系网络管理部门检查该静态路由的下一跳！
                                evdoAddResult(77, new string[] { nexthopStatic }, new string[] { nexthopStatic }, null);
                            }
                        }
                    }
                }
                else
                {
                    //Mode02[75]动态资源未匹配到，不具备自动下一跳添加条件
                    foreach (string iff in wanlist9)
                    {
                        // The block must be preceded by a "!" and must contain "ip address dhcp"
                        // before the next "!". Rule 75 is added once for every interface that
                        // fails this.
                        pattern = @"![^!]*?interface " + iff + @"[^!]*?ip address dhcp[^!]*?!";
                        if (!Regex.IsMatch(result, pattern))
                        {
                            evdoAddResult(75, null, null, null);
                        }
                    }
                }

                List<string> wanlist11 = new List<string>();
                // wanlist11 holds every interface named directly on a static default route.
                pattern = @"ip route 0.0.0.0 0.0.0.0 ((?:dialer \d+)|(?:GigabitEthernet \d+/\d+\.*\d*))";
                mc = Regex.Matches(result, pattern);
                foreach (Match m1 in mc)
                {
                    wanlist11.Add(m1.Groups[1].Value.Trim());
                }

                List<string> wanlist12 = new List<string>();
                pattern = @"ip route 0.0.0.0 0.0.0.0 (\d+\.\d+\.\d+\.\d+)";
                mc = Regex.Matches(result, pattern);
                foreach (Match m1 in mc)
                {
                    string nexthopStatic = m1.Groups[1].Value.Trim();
                    string result1 = ListCommand["show ip route " + nexthopStatic];
                    if (!string.IsNullOrEmpty(result1))
                    {
                        pattern = @"via ((?:dialer \d+)|(?:GigabitEthernet \d+/\d+\.*\d*)), generated by ""connected""";
                        Match m2 = Regex.Match(result1, pattern);
                        if (m2.Success)
                        {
                            wanlist12.Add(m1.Groups[1].Value.Trim());
                        }
                    }
                }

                foreach (string sit in wanlist9)
                {
                    // Rule 85 is evaluated once for each DHCP WAN that fails the block test, so it
                    // can be added several times with the same list.
                    pattern = @"![^!]*?interface " + sit + @"[^!]*?ip address dhcp[^!]*?!";
                    if (!Regex.IsMatch(result, pattern))
                    {
                        //Mode02【85】静态路由出口与pppoe接口都未配置ip address auto，可能导致线路调优功能不生效，建议开启。
                        List<string> wanlist13 = (wanlist11.Union(wanlist12)).ToList();
                        // Up WAN interfaces, including the Z interface, that are neither named
                        // directly nor reached through a connected next hop of a static default
                        // route.
                        List<string> wanlist14 = (upwantls1.Except(wanlist13)).ToList();
                        if (wanlist14.Count > 0)
                        {
                            evdoAddResult(85, new string[] { commonDiagnostics.listConverToString(wanlist14) }, null, new string[] { commonDiagnostics.listConverToString(wanlist14)});
                        }

                    }
                }

                //NAT出口与认证出口检查【86】
                pattern = @"(?:\r?\n|^)interface ((?:dialer \d+)|(?:GigabitEthernet \d+/\d+\.*\d*))[\s\S]*?!";
                mc = Regex.Matches(result, pattern);
                List<string> wanlist15 = new List<string>();
                List<string> wanlist16 = new List<string>();
                List<string> wanlist17 = new List<string>();
                bool noNatOutside = true;
                string dialPoolNumber = "";
                foreach (Match m1 in mc)
                {
                    if (m1.Value.Contains("ip nat outside"))
                    {
                        // Only Gigabit interfaces with NAT go into wanlist15. Dialers are added
                        // through their dial-pool number below.
                        if (m1.Groups[1].Value.Contains("GigabitEthernet"))
                        {
                            wanlist15.Add(m1.Groups[1].Value.Trim());
                        }

                        if (wanupls.Contains(m1.Groups[1].Value.Trim()))
                        {
                            noNatOutside = false;
                        }
                    }

                    pattern = @"pppoe-client dial-pool-number (\d+)";
                    Match m2 = Regex.Match(m1.Value, pattern);
                    if (m2.Success)
                    {
                        // dialPoolNumber keeps the last pool number found, and that is the one
                        // passed with rule 86.
                        dialPoolNumber = m2.Groups[1].Value.Trim();
                        // The dialer's own block, up to its "!", must hold "ip nat outside".
                        pattern = @"![^!]*?interface (dialer " + m2.Groups[1].Value.Trim() + @")[^!]*?ip nat outside[^!]*?!";
                        Match m3 = Regex.Match(result, pattern);
                        if (m3.Success)
                        {
                            wanlist16.Add(m3.Groups[1].Value.Trim());
                        }
                    }
                }
                wanlist17 = wanlist15.Union(wanlist16).ToList();

                // Rule 86 fires when no up WAN interface block has "ip nat outside".
                if (noNatOutside)
                {
                    //Mode02【86】当前已配置NAT出口和认证出口，请确保认证出口接口配置正确。
                    evdoAddResult(86, new string[] { commonDiagnostics.listConverToString(wanupls) }, new string[] { commonDiagnostics.listConverToRegex(wanlist15, wanlist16), dialPoolNumber }, new string[] { commonDiagnostics.listConverToString(wanupls) });
                }

                //Mode02【97】未开启防火墙
                if (!result.Contains("firewall enable"))
                {
                    evdoAddResult(97, null, null, null);
                }
            }
            #endregion

            #region Module02-Mode02【78】-【84】查询路由器的缺省路由
            // This section reads the plain "show ip route" output. The gateway and next-hop
            // lookups use their own command keys.
            result = ListCommand["show ip route"];
            if (!string.IsNullOrEmpty(result))
            {
                if (result.Contains("S*   0.0.0.0/0"))
                {
                    // The default route block ends just before the next line that starts with a
                    // non-space character.
                    pattern = @"S\*   0\.0\.0\.0/0 [\s\S]*?\r?\n\S";                //block
                    m = Regex.Match(result, pattern);
                    if (m.Success)
                    {
                        // The prefix is replaced with spaces, so the first next-hop line matches
                        // the same indented pattern as the following lines.
                        string ss1 = m.Value.Replace("S*   0.0.0.0/0", "   ");

                        // Each indented line is one next-hop entry of the default route. Every
                        // entry is tested against rules 78 to 84, so several results can come from
                        // one route.
                        pattern = @"(^|\r?\n)   .+";
                        mc = Regex.Matches(ss1, pattern);
                        foreach (Match m5 in mc)
                        {
                            // A default route directly connected through a dialer gives rule 78.
                            // One through a Gigabit interface gives rule 79.
                            pattern = @"is directly connected, (dialer \d+)";
                            m = Regex.Match(m5.Value, pattern);
                            if (m.Success)
                            {
                                string cstrPPPoE2Port = m.Groups[1].Value.Trim();
                                evdoAddResult(78, new string[] { cstrPPPoE2Port }, null, new string[] { cstrPPPoE2Port });

                            }
                            pattern = @"is directly connected, (GigabitEthernet \d+/\d+\.*\d*)";
                            m = Regex.Match(m5.Value, pattern);
                            if (m.Success)
                            {
                                string cstrNBRPort = m.Groups[1].Value.Trim();
                                evdoAddResult(79, new string[] { cstrNBRPort }, null, null);
                            }

                            //缺省路由下一跳对应的出口
                            pattern = @"[1/0] via (\d+\.\d+\.\d+\.\d+)";
                            m = Regex.Match(m5.Value, pattern);
                            if (m.Success)
                            {
                                string routeResult = ListCommand["show ip route " + m.Groups[1].Value.Trim()];
                                if (!string.IsNullOrEmpty(routeResult))
                                {
                                    pattern = @"via ((?:dialer \d+)|(?:GigabitEthernet \d+/\d+\.*\d*))";
                                    Match m6 = Regex.Match(routeResult, pattern);
                                    if (m6.Success)
                                    {
                                        string cip = m6.Groups[1].Value.Trim();
                                        // Rule 80 fires when the next hop resolves through an
                                        // interface in the WAN set. Any other exit adds nothing
                                        // here.
                                        if (wandownls.Contains(cip))
                                        {
                                            evdoAddResult(80, new string[] { cip }, null, null);
                                        }
                                    }
                                }
                            }

                            // 根据缺省路由的网关和出口查询
                            pattern = @"via (\d+\.\d+\.\d+\.\d+), (((?:dialer \d+)|(?:GigabitEthernet \d+/\d+\.*\d*)))";
                            // Group 1 is the gateway address and group 2 the exit interface
                            // written next to it. The gateway's own route is then looked up.
                            m = Regex.Match(m5.Value, pattern);
                            if (m.Success)
                            {
                                string cstrGatewayIP = m.Groups[1].Value.Trim();
                                string cstrDev = m.Groups[2].Value.Trim();
                                string routeResult = ListCommand["show ip route " + cstrGatewayIP];
                                if (!string.IsNullOrEmpty(routeResult))
                                {
                                    if (routeResult.Contains("% Network not in table"))
                                    {
                                        //未学习到指定的路由
                                        evdoAddResult(81, new string[] { cstrDev, cstrGatewayIP }, new string[] { cstrGatewayIP }, null);
                                    }

                                    // A gateway exit outside the WAN set gives rule 82. The
                                    // comparison below separately checks where the gateway route
                                    // itself leads.
                                    if (!wandownls.Contains(cstrDev))
                                    {
                                        evdoAddResult(82, new string[] { cstrDev }, new string[] { cstrDev }, null);

                                    }
                                    //Module02-Mode02 【84】【83】静态路由方向与当前线路优先的方向是否一致
                                    pattern = @"via ((?:dialer \d+)|(?:GigabitEthernet \d+/\d+\.*\d*))";
                                    Match m6 = Regex.Match(routeResult, pattern);
                                    if (m6.Success)
                                    {
                                        string SJJ = m6.Groups[1].Value.Trim();
                                        // Rule 84 means the gateway's own route leaves by the
                                        // configured exit. Rule 83 means it leaves by a different
                                        // one.
                                        if (cstrDev.Equals(SJJ))
                                        {
                                            evdoAddResult(84, new string[] { cstrDev }, null, null);

                                        }
                                        else
                                        {
                                            evdoAddResult(83, new string[] { cstrDev, cstrGatewayIP }, new string[] { cstrGatewayIP }, new string[] { cstrDev});
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            #endregion

            #region Module02-Mode02 Rule95检查攻击记录
            // Each attack record gives its start time and total bytes. The three largest totals
            // choose the records whose TOP IP tables are read.
            result = ListCommand["show attack-info history"];
            if (!string.IsNullOrEmpty(result))
            {
                List<long> totalBytesList = new List<long>();   //攻击包bytes最大前3
                List<long> totalBytesList1 = new List<long>();  //攻击包bytes列表
                List<string> tablebyte = new List<string>();    //攻击IP的bytes列
                List<string> macList1 = new List<string>();     //攻击IP列
                List<string> macList = new List<string>();      //超过阈值的攻击IP列表
                List<string> tableipporobytestr = new List<string>();    //超过阈值的攻击包bytes列表
                List<string> topTimestamp = new List<string>(); //最大前3对应的攻击时间
                List<string> timestamp = new List<string>();    //攻击时间列表
                pattern = @"System attack record at (.+?), System in attack (\d+)s\r?\n" + @"ALL: (\d+) packets, (\d+) bytes";
                mc = Regex.Matches(result, pattern);
                foreach (Match m1 in mc)
                {
                    // timestamp and totalBytesList1 are filled in step, so the same index gives a
                    // record's time and its byte total.
                    timestamp.Add(m1.Groups[1].Value.Trim());
                    totalBytesList1.Add(long.Parse(m1.Groups[4].Value.Trim()));    //转换成long类型
                }
                //先排序
                var top3Bytes = totalBytesList1.OrderByDescending(c => c).Take(3);

                totalBytesList = top3Bytes.ToList();//最大值前3

                for (int i = 0; i < totalBytesList.Count; i++)
                {
                    // IndexOf returns the first position, so equal byte totals all map to the
                    // earliest timestamp.
                    topTimestamp.Add(timestamp[totalBytesList1.IndexOf(totalBytesList[i])]);
                }

                for (int i = 0; i < totalBytesList.Count; i++)
                {
                    // The pattern starts with the byte total, so it finds the record that carries
                    // that total. Only TOP entries numbered up to 5 are read.
                    pattern = totalBytesList[i] + @" bytes[\s\S]*?TOP(\d)+ IP attack:([\s\S]*?)\r?\n\r?\n";
                    mc = Regex.Matches(result, pattern);
                    foreach (Match m1 in mc)
                    {
                        if (int.Parse(m1.Groups[1].Value.Trim()) <= 5)
                        {
                            // Both columns are appended to for every matched record. The lists
                            // grow across records, and the loop below walks every entry gathered
                            // so far.
                            commonDiagnostics.tableColByColName(m1.Groups[2].Value.Trim(), 4, "bytes", tablebyte);
                            commonDiagnostics.tableColByColName(m1.Groups[2].Value.Trim(), 4, "IP", macList1);

                            // Walks the collected columns from the end. An IP is kept when its
                            // bytes exceed 1,000,000, for example 1,500,000 gives 1.5, and it is
                            // listed only once.
                            for (int j = tablebyte.Count - 1; j >= 0; j--)
                            {
                                float ff = float.Parse(tablebyte[j]) / 1000000;
                                if (ff > 1 && !macList.Contains(macList1[j]))
                                {
                                    tableipporobytestr.Add(tablebyte[j]);
                                    macList.Add(macList1[j]);
                                }
                            }
                        }
                    }
                }

                // This checks the raw bytes column, so rule 95 can fire with an empty IP list.
                if (tablebyte.Count > 0)
                {
                    //Mode02【95】系统上一次攻击起始时间及主要攻击IP
                    evdoAddResult(95, new string[] { commonDiagnostics.listConverToString(topTimestamp), commonDiagnostics.listMB(macList,tableipporobytestr) }, null, null);
                }
            }
            #endregion

            #region Mode02 96 fpm表项检测、98-100 日志检测、106 版本检测
            // sess1 receives the flow-table capacity and sess2 the active-flow count. Both stay 0
            // when their line is not found.
            int sess1 = 0;
            int sess2 = 0;
            result = ListCommand["show ip fpm statistics"];
            if (!string.IsNullOrEmpty(result))
            {
                pattern = @"The capacity of the flow table:(\d+)";
                m = Regex.Match(result, pattern);
                if (m.Success)
                {
                    // The group matched digits only, so int.Parse cannot fail on format here.
                    sess1 = int.Parse( m.Groups[1].Value.Trim()) ;
                }

                if (CommonData.SELECT_DIAGNOSTICS_VERSION == CommonData.DIAGNOSTICS_VERSION.EVDO)
                {
                    pattern = @"Number of active flows:(\d+)";
                }
                else
                {
                    pattern = @"Active flows num:(\d+)";
                }
                m = Regex.Match(result, pattern);
                if (m.Success)
                {
                    sess2 = int.Parse( m.Groups[1].Value.Trim()) ;
                }
            }

            result = ListCommand["show ip fpm users"];
            List<string> iplist = new List<string>();
            List<string> iplist1 = new List<string>();
            if (!string.IsNullOrEmpty(result))
            {
                // IP fpm users 将Connections列排序然后在取对应的IP地址
                List<string[]> fpmUserRows = commonDiagnostics.tableOperate("Connections *\\r?\\n", result, 3);
                // A longer count is a larger one, so "10" ranks above "9". Column 2 gives the counts
                // and column 0 gives the matching IPs.
                iplist = fpmUserRows.OrderByDescending(s => s[2].Length).ThenByDescending(s => s[2]).Select(s => s[2]).Take(3).ToList();
                // For example, counts of 120, 95 and 1000 sort as 1000, 120, 95, and iplist1 takes
                // the IPs from those same rows.
                iplist1 = fpmUserRows.OrderByDescending(s => s[2].Length).ThenByDescending(s => s[2]).Select(s => s[0]).Take(3).ToList();

            }
            //Mode02【96】当前所有session数超过总数session的80%
            if (((float)sess2 / (float)sess1) > 0.8)
            {
                // For example, 850000 active flows out of a capacity of 1000000 give 0.85, which
                // is above 0.8. When neither figure was read, 0/0 is NaN and the rule does not
                // fire.
                evdoAddResult(96, new string[] { commonDiagnostics.listBracket(iplist1, iplist) }, null, null);
            }

            // The three log checks are independent. Each adds its rule at most once, however many
            // matching lines the log holds.
            result = ListCommand["show logging"];
            if (!string.IsNullOrEmpty(result))
            {

                //Mode01【98】地址冲突
                if (result.Contains("%ARP-4-DUPADDR: Duplicate address") || result.Contains("%DHCPD-4-PING_CONFLICT: DHCP address conflict"))
                {
                    evdoAddResult(98, null, null, null);
                }
                //Mode01[99]配置并且发生了ARP攻击
                pattern = @"%ARP-4-ATTACK: The host whose mac is [A-Fa-f0-9][A-Fa-f0-9][A-Fa-f0-9][A-Fa-f0-9].[A-Fa-f0-9][A-Fa-f0-9][A-Fa-f0-9][A-Fa-f0-9].[A-Fa-f0-9][A-Fa-f0-9][A-Fa-f0-9][A-Fa-f0-9]";
                m = Regex.Match(result, pattern);
                if (m.Success)
                {
                    evdoAddResult(99, null, null, null);

                }

                //Mode01[100]为arp代答，将代答的流量也转发出去了，存在arp风暴。
                if (result.Contains("%7: ARP: Received packet is sent out by ourself"))
                {
                    evdoAddResult(100, null, null, null);
                }
            }

            //Mode01[106]设备软件版本存在bug，无条件丢各类建连包
            result = ListCommand["show version"];
            if (!string.IsNullOrEmpty(result))
            {
                pattern = @"System software version.+RGOS 10.3\(4b(\d+)\)p(\d+), Release\((\d+)\)";
                m = Regex.Match(result, pattern);
                if (m.Success)
                {
                    // For example, a version with 4b11 and p1 gives 11 and 1 and matches rule 106,
                    // while 4b11 with p2 does not.
                    int n1 = int.Parse(m.Groups[1].Value.Trim());     //4b后的版本号
                    int n2 = int.Parse(m.Groups[2].Value.Trim());     //p后的版本号
                    int n3 = int.Parse(m.Groups[3].Value.Trim());     //Release

                    // Only 4b8, 4b10 and 4b11 with p1 match. The release number is read but not
                    // compared.
                    if (n1 == 8 || n1 == 10 || (n1 == 11 && n2 == 1))
                    {
                        evdoAddResult(106, null, null, null);
                    }

                }
            }
            #endregion
            #region Module02-Mode02 107 识别库版本问题
            result = ListCommand["show identify-application version"];
            if (!string.IsNullOrEmpty(result))
            {
                // Only the first four digits after "Version:" are read. For example, a version
                // starting with 2016 triggers rule 107, and one starting with 2018 does not.
                pattern = @"Version:(\d{4})";
                m = Regex.Match(result, pattern);
                // Rule 107 fires when the version text gives no library year of 2017 or later.
                if (!m.Success || int.Parse(m.Groups[1].Value) < 2017)
                {
                    evdoAddResult(107, null, null, null);
                }
            }
            #endregion
            #region Module02-Mode01 Rule109 ip地址绑定冲突
            result = ListCommand["show flow-pre-mgr ip-info"];
            if (!string.IsNullOrEmpty(result))
            {
                //IP:         
                //bind_id:    
                //age_life:   
                //base_id:    
                List<string[]> ipInfoRows = commonDiagnostics.tableOperate("==== *\\r?\\n", result, 3);
                for (int i = 0; i < ipInfoRows.Count; i++)
                {
                    // A row is reported when its second and third columns hold the same text.
                    if (ipInfoRows[i][1] == ipInfoRows[i][2])
                    {
                        evdoAddResult(109, new string[] {ipInfoRows[i][0], ipInfoRows[i][2] }, null ,new string[]{ipInfoRows[i][0]});
                    }
                }
            }
            #endregion
            #region Module02-Mode02 在线用户数、CPU、内存检测
            // EVDO checks the number of online users against a limit for each model. LMBAS checks
            // CPU and memory instead.
            if (CommonData.SELECT_DIAGNOSTICS_VERSION == CommonData.DIAGNOSTICS_VERSION.EVDO)
            {
                result = ListCommand["show online statistics global"];
                if (!string.IsNullOrEmpty(result))
                {
                    int  online = 0;
                    pattern = @"online ip count:(\d+)";
                    m = Regex.Match(result, pattern);
                    if (m.Success)
                    {
                        online =int.Parse( m.Groups[1].Value.Trim() );
                    }
                    // result is reused for the version text, which is read separately from the
                    // rule 106 check.
                    result = ListCommand["show version"];

                    if (!string.IsNullOrEmpty(result))
                    {
                        // The model is the parenthesised text on the description line, and it is
                        // compared exactly with the names below.
                        pattern = @"System description.+\((NBR.+)\)";
                        m = Regex.Match(result, pattern);
                        if (m.Success)
                        {
                            string strModal = m.Groups[1].Value.Trim();
                            int alertonlineip = 0;
                            // Each model warns a little below its listed limit. For example, a
                            // 1000G with 73 online IPs reports the limit 80. Unlisted models never
                            // warn.
                            if (strModal.Equals("NBR1000G"))
                            {
                                if (online > 72)
                                {
                                    alertonlineip = 80;
                                }
                            }
                            else if (strModal.Equals("NBR1300G"))
                            {
                                if (online > 140)
                                {
                                    alertonlineip = 150;
                                }
                            }
                            else if (strModal.Equals("NBR1500G"))
                            {
                                if (online > 240)
                                {
                                    alertonlineip = 250;
                                }
                            }
                            else if (strModal.Equals("NBR2000G"))
                            {
                                if (online > 490)
                                {
                                    alertonlineip = 500;
                                }
                            }
                            else if (strModal.Equals("NBR2000D"))
                            {
                                if (online > 240)
                                {
                                    alertonlineip = 250;
                                }
                            }

                            if (alertonlineip != 0)
                            {
                                evdoAddResult(110,new string[]{strModal, online.ToString(),alertonlineip.ToString()},null,null);
                            }

                        }
                    }
                }
            }
            else if (CommonData.SELECT_DIAGNOSTICS_VERSION == CommonData.DIAGNOSTICS_VERSION.LMBAS)
            {
                result = ListCommand["show cpu"];
                if (!string.IsNullOrEmpty(result))
                {
                    float five1 = 0;
                    float one1 = 0;
                    float five2 = 0;
                    string scd = "";
                    // Each key is added at most once, in the order 5Sec, 1Min, 5Min, so Add never
                    // meets a duplicate.
                    Dictionary<string, float> dicCpu = new Dictionary<string, float>();

                    // Module02-Mode02 【111】CPU当前负载超过30%
                    pattern = @"CPU utilization in five seconds:  (\S+)%";
                    Match m1 = Regex.Match(result, pattern);
                    if (m1.Success)
                    {
                        // The group is any non-space text before "%", so float.Parse throws if
                        // that text is not a number.
                        five1 = float.Parse( m1.Groups[1].Value.Trim() );
                        dicCpu.Add("5Sec", five1);
                    }

                    pattern = @"CPU utilization in one minute:  (\S+)%";
                    m1 = Regex.Match(result, pattern);
                    if (m1.Success)
                    {
                        one1 = float.Parse( m1.Groups[1].Value.Trim() );
                        dicCpu.Add("1Min", one1);
                    }

                    pattern = @"CPU utilization in five minutes:  (\S+)%";
                    m1 = Regex.Match(result, pattern);
                    if (m1.Success)
                    {
                        five2 = float.Parse(m1.Groups[1].Value.Trim());
                        dicCpu.Add("5Min", five2);
                    }
                    //查看哪个最大并且取此元素的key
                    // 0 when no utilization line was read, so rule 111 is not checked.
                    float maxFive = dicCpu.Values.DefaultIfEmpty().Max();   //最大值
                    // On a tie, the first key inserted wins, in the order 5Sec, 1Min, 5Min. The
                    // process list is then sorted by that column.
                    scd = dicCpu.Where(t => t.Value == maxFive).Select(t => t.Key).FirstOrDefault(); //最大值key string
                    if (maxFive > 30)
                    {
                        // The process table starts at the "NO 5Sec" header and ends before the
                        // next line that begins with a non-space character.
                        pattern = @"NO +5Sec[\s\S]*?\r?\n\S";

                        m1 = Regex.Match(result, pattern);
                        if (m1.Success)
                        {
                            List<CPUUtilizationModel> cpuConclect = new List<CPUUtilizationModel>();    //对象集合
                            List<string> cpuConclect2 = new List<string>();                             //返回结果

                            // Each row gives a number, three percentages and the process name. For
                            // example, "12  45.00%  30.00%  20.00%  proc" gives 45, 30 and 20.
                            pattern = @"(\d+) +(\d+\.\d+)% +(\d+\.\d+)% +(\d+\.\d+)% +(\S+)";
                            mc = Regex.Matches(m1.Value, pattern);
                            for (int i = 0; i < mc.Count; i++)
                            {
                                Match m2 = mc[i];
                                CPUUtilizationModel cpum = new CPUUtilizationModel(
                                    int.Parse(m2.Groups[1].Value),
                                    float.Parse(m2.Groups[2].Value),
                                    float.Parse(m2.Groups[3].Value),
                                    float.Parse(m2.Groups[4].Value),
                                    m2.Groups[5].Value
                                    );
                                cpuConclect.Add(cpum);
                            }

                            // scd names the window with the highest utilization, and that column
                            // is the sort key. For example, 5Sec 35, 1Min 50 and 5Min 40 sort the
                            // processes by the one-minute column.
                            if (scd.Equals("5Sec"))
                            {
                                cpuConclect2 = cpuConclect.OrderByDescending(t => t.secBy5).Select(t => t.process).ToList();
                            }
                            else if (scd.Equals("1Min"))
                            {
                                cpuConclect2 = cpuConclect.OrderByDescending(t => t.minBy1).Select(t => t.process).ToList();
                            }
                            else if (scd.Equals("5Min"))
                            {
                                cpuConclect2 = cpuConclect.OrderByDescending(t => t.minBy5).Select(t => t.process).ToList();
                            }
                            evdoAddResult(111, new string[] { maxFive.ToString(), commonDiagnostics.listConverToString(cpuConclect2) }, null, null);
                        }

                    }
                }
            }

            //Module02-Mode02 【112】内存占用过高
            if (CommonData.SELECT_DIAGNOSTICS_VERSION == CommonData.DIAGNOSTICS_VERSION.LMBAS)
            {
                result = commonDiagnostics.cmdList("show memory");
                pattern = @"(\S+)% used rate";
                m = Regex.Match(result, pattern);
                if (m.Success)
                {
                    // For example, "85.5% used rate" gives 85.5, which is above 80, so the top
                    // three processes by column 6 are listed.
                    float sheetOccupyMemory = float.Parse(m.Groups[1].Value.Trim());
                    if (sheetOccupyMemory > 80)
                    {
                        // Each row has eight columns. Column 6 is the sort key, and column 7 is
                        // the process name.
                        List<string[]> sheetp = commonDiagnostics.tableOperate("Process *\\r?\\n", result, 8);
                        // Column 6 is sorted by value (a longer number is a larger one), and the
                        // top three rows give their process name from column 7.
                        sheetp = sheetp.OrderByDescending(t => t[6].Length).ThenByDescending(t => t[6]).Take(3).ToList();
                        if (sheetp.Count > 0)
                        {
                            List<string> occupyMemoryProcess = new List<string>();
                            foreach (string[] ssss in sheetp)
                            {
                                occupyMemoryProcess.Add(ssss[7]);
                            }
                            evdoAddResult(112, new string[] { sheetOccupyMemory.ToString(), commonDiagnostics.listConverToString(occupyMemoryProcess) }, null, null);
                        }
                    }
                }
            }
            #endregion

            // Rule 116 is added once for each qualifying interface that IsPrivateIp accepts, so it
            // can appear more than once.
            foreach (string iee in newupls)
            {
                // newupls holds the members of the sorted WAN list that are also in upwanls.
                // IsPrivateIp decides for each one whether rule 116 is added.
                bool ism = commonDiagnostics.IsPrivateIp(iee);
                if (ism)
                {
                    //三层环境问题，请检查三层设备WAN口
                    evdoAddResult(116, null, null, null);
                }
            }

        }
        #endregion


        #region 诊断数组
        /// <summary>
        /// Adds one numbered result unless it is blocked. After rule 20 has cleared module04, any
        /// id above 20 and up to 42 is dropped, including fractional ids such as 34.1 and 38.1. Id
        /// 20 itself is still recorded, and so is anything above 42.
        /// </summary>
        public void evdoAddResult(double id, string[] rParams = null, string[] iParams = null, string[] sParams = null)
        {
            if (!module04)
            {
                if (id > 20 && id <= 42)
                {
                    return;
                }
            }
            // Every id that passes the check goes to addResult with its parameter arrays
            // unchanged.
            diagnosticsResult.addResult(id, rParams, iParams, sParams);
        }

        /// <summary>
        /// Removes every result already recorded with an id above 20 and up to 42. This matters
        /// because the flow-control section runs before rule 20 is decided and may already have
        /// added such results.
        /// </summary>
        public void clearModule04()
        {
            // listResult.Count is read again on every pass, so the loop stays within range as
            // items are removed.
            for (int i = 0; i < diagnosticsResult.listResult.Count; i++)
            {
                if (diagnosticsResult.listResult[i].ID > 20 && diagnosticsResult.listResult[i].ID <= 42)
                {
                    diagnosticsResult.listResult.Remove(diagnosticsResult.listResult[i]);
                    // Step back after a removal. The next item has moved into slot i, so without
                    // this it would be skipped.
                    i--;
                }
            }
        }
        #endregion

    }
}
