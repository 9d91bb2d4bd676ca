/*
 * Runs a fixed sequence of checks for a device that cannot reach the network. It reads captured
 * command output from a collection keyed by command text and records numbered findings on a shared
 * result object. NotNet walks the WAN ports, a ping of the target address, policy routes,
 * application and automatic route selection, DHCP exits, default routes, NAT, flow tables, common
 * configuration flags and logging. Partway through, it calls hasDialerUpIsNoBranch for link-state,
 * ARP and version checks. Several local lists built early, such as allWanPorts, tmpList and
 * tmpList3, are read by later sections, so the sections depend on running in this order. Branches
 * switch on the globally selected diagnostics version, and each check only reads text already held
 * in the collection.
 */
using DeviceCommon.Model;
using DeviceCommon.Service;
using DeviceCommon.Tools;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

using System.Text;
using System.Text.RegularExpressions;
namespace dotNetBar
{
    /// <summary>
    /// Holds references taken from one DiagnosticsResult, so that NotNet and hasDialerUpIsNoBranch
    /// read the same command output and append findings to the same result.
    /// </summary>
    public class NotNetDiagnostics
    {
        /// <summary>
        /// Receives every finding through addResult, and also supplies findMatches, GetResult and
        /// listResult to the checks below.
        /// </summary>
        DiagnosticsResult diagnosticsResult;
        /// <summary>
        /// Shared helper taken from the result object. It fills the interface lists at the start of
        /// NotNet and turns port lists into display text or patterns for findings.
        /// </summary>
        CommonDiagnostics commonDiagnostics;
        /// <summary>
        /// Captured command output keyed by the exact command text, such as "show running-config".
        /// A missing key reads as null, so most checks test the value with string.IsNullOrEmpty
        /// before matching.
        /// </summary>
        NameValueCollection ListCommand;

        /// <summary>
        /// Takes the command collection and helper from the given result, so both must already be
        /// set on it. A null argument throws at the first assignment.
        /// </summary>
        public NotNetDiagnostics(DiagnosticsResult diagnosticsResult)
        {
            this.ListCommand = diagnosticsResult.ListCommand;
            this.commonDiagnostics = diagnosticsResult.commonDiagnostics;
            this.diagnosticsResult = diagnosticsResult;
        }
        /// <summary>
        /// Runs the checks in sections. Each section reads output from ListCommand and adds
        /// findings by number, and a section whose command output is missing or empty is skipped
        /// without a finding. Lists built in the first section (allWanPorts, UsePPPOEPorts,
        /// PublicPPPOEPorts, tmpList, ISPIPWan) and the in-use list tmpList3, grown by the routing
        /// sections, are read by later ones. Reordering sections therefore changes which ports the
        /// NAT and exit checks see.
        /// </summary>
        public void NotNet()
        {
            //原来的使用的端口
            List<string> allWanPorts = new List<string>();
            // mcs, m, regex and tmpResult are reused by every section, so each value only means
            // something until its next assignment.
            MatchCollection mcs;
            Match m;
            string tmpResult = ""; //用于保存匹配的结果
            string regex = "";
            List<string> PublicPPPOEPorts = new List<string>();//被使用的拨号口
            List<string> UsePPPOEPorts = new List<string>();//使用的拨号口
            List<string> UsedPorts = new List<string>();//使用的端口
            // tmpList is filled by interUpAndAddUp and then tested with Contains in the
            // application, route selection, default route, NAT and PPPOE checks. tmpList3 starts
            // empty and gains ports found in use by the policy route, application, route selection
            // and default route sections. The NAT checks then read it as the list of exit ports.
            List<string> tmpList = new List<string>();
            List<string> tmpList2 = new List<string>();
            List<string> tmpList3 = new List<string>();
            List<string> ISPIPWan = new List<string>();//拨号口获取到的ISP IP地址
            // Seeds allWanPorts before the brief table is checked, so the helper's ports are kept
            // even when that output is missing. Names found below are appended after them.
            commonDiagnostics.interWan01(allWanPorts);
            // The brief interface table drives the port lists. When it is absent, UsePPPOEPorts,
            // PublicPPPOEPorts, tmpList and ISPIPWan all stay empty, and every later Contains test
            // against them is false.
            tmpResult = ListCommand["show ip interface brief"];
            if (!string.IsNullOrEmpty(tmpResult))
            {
                // UsedPorts is filled only when the brief output exists. It is merged with
                // allWanPorts below.
                commonDiagnostics.interWan02(UsedPorts);
                switch (CommonData.SELECT_DIAGNOSTICS_VERSION)
                {
                    case CommonData.DIAGNOSTICS_VERSION.NBR11:
                        // Only the last GigabitEthernet line in the brief output is taken.
                        regex = ".*(GigabitEthernet \\d+/\\d+).*";
                        // Without RegexOptions.Singleline the dots stop at line ends, so each
                        // match covers one line. For lines naming GigabitEthernet 0/0 and then
                        // GigabitEthernet 0/1, mcs[mcs.Count - 1] yields GigabitEthernet 0/1.
                        // Unlike the default branch, this Add does not check for a duplicate.
                        mcs = Regex.Matches(tmpResult, regex, RegexOptions.IgnoreCase);
                        if (mcs.Count > 0)
                        {
                            string interTmpName = mcs[mcs.Count - 1].Groups[1].Value.Trim();
                            allWanPorts.Add(interTmpName);
                        }
                        break;
                    default:
                        // Every dialer name in the table is collected, and the Contains test keeps
                        // each name once. The ignore-case match keeps the casing the table uses.
                        regex = "(dialer \\d+)";
                        mcs = Regex.Matches(tmpResult, regex, RegexOptions.IgnoreCase);
                        foreach (Match ma in mcs)
                        {
                            string inter = ma.Groups[1].Value.Trim();
                            if (!allWanPorts.Contains(inter))
                            {
                                allWanPorts.Add(inter);
                            }
                        }
                        break;
                }

                //获取wan口使用的端口
                UsePPPOEPorts = allWanPorts.Union(UsedPorts).ToList();
                switch (CommonData.SELECT_DIAGNOSTICS_VERSION)
                {
                    case CommonData.DIAGNOSTICS_VERSION.NBR11:
                        // tmpList and tmpList2 are filled here and tmpList is later used as the
                        // set of live interfaces. The last argument is the only thing that differs
                        // between NBR11 and the default case.
                        commonDiagnostics.interUpAndAddUp(tmpList, tmpList2, false);
                        break;
                    default://3.3 
                        commonDiagnostics.interUpAndAddUp(tmpList, tmpList2, true);
                        break;
                }
                //获取被拨号连接的物理接口
                PublicPPPOEPorts = UsePPPOEPorts.Intersect(tmpList).ToList();
                foreach (string tmp in PublicPPPOEPorts)
                {
                    regex = tmp + " +(\\d+\\.\\d+\\.\\d+\\.\\d+)";
                    m = Regex.Match(tmpResult, regex);
                    if (m.Success)
                    {
                        // Only the first address after each port name is kept. Ports without one
                        // add nothing.
                        ISPIPWan.Add(m.Groups[1].Value.Trim());
                    }
                }
            }

            //判断能否ping通目标IP
            tmpResult = ListCommand["ping " + CommonData.TROUBLE_IP];
            // The logging text is stored once here, with null turned into an empty string. The
            // DLDP search in the NBR11 branch reads this copy.
            string result = ListCommand["show logging"] ?? "";
            string TROUBLE_PORT = "";
            List<string> PortList = new List<string>();
            List<string> TrueInfo = new List<string>();
            // PortStatic first gathers WAN ports in the NBR11 branch and later also receives
            // default-route next-hop addresses, so it can hold both kinds of value.
            List<string> PortStatic = new List<string>();
            if (!string.IsNullOrEmpty(tmpResult))
            {
                if (tmpResult.Contains("!"))//ping通了
                {
                    // Declared inside the reachable branch, so the sourced ping and its route
                    // findings can only happen after the plain ping output already contained "!".
                    bool hasTroublePort = false;
                    tmpResult = ListCommand["show running-config"];
                    if (!string.IsNullOrEmpty(tmpResult))
                    {

                        switch (CommonData.SELECT_DIAGNOSTICS_VERSION)
                        {
                            case CommonData.DIAGNOSTICS_VERSION.NBR11:
                                // NBR11 takes the WAN ports declared by "specify interface ... wan"
                                // and then adds the last GigabitEthernet from the brief output.
                                regex = "specify interface (.+) wan";
                                // Each "specify interface X wan" line yields X, trimmed. The match
                                // ignores case.
                                mcs = Regex.Matches(tmpResult, regex, RegexOptions.IgnoreCase);
                                foreach (Match item in mcs)
                                {
                                    PortStatic.Add(item.Groups[1].Value.Trim());
                                }

                                tmpResult = ListCommand["show ip interface brief"];
                                if (!string.IsNullOrEmpty(tmpResult))
                                {
                                    regex = ".*(GigabitEthernet \\d+/\\d+).*";
                                    mcs = Regex.Matches(tmpResult, regex, RegexOptions.IgnoreCase);
                                    if (mcs.Count > 0)
                                    {
                                        string interTmpName = mcs[mcs.Count - 1].Groups[1].Value.Trim();
                                        PortStatic.Add(interTmpName);
                                        // TrueInfo is pointed at the PortStatic list itself, not a
                                        // copy. When the brief table has no GigabitEthernet line,
                                        // TrueInfo stays the empty list created above, so the up
                                        // check is skipped and the dialer check decides.
                                        TrueInfo = PortStatic;
                                    }
                                    bool hasValue = false;
                                    foreach (var item in TrueInfo)
                                    {
                                        // The first WAN port whose brief line shows "up" after
                                        // its name is chosen.
                                        regex = "(" + item + ") .* up *";
                                        m = Regex.Match(tmpResult, regex, RegexOptions.IgnoreCase);
                                        if (m.Success)
                                        {
                                            TROUBLE_PORT = m.Groups[1].Value.Trim();
                                            hasValue = true;
                                            hasTroublePort = true;
                                            break;
                                        }
                                    }
                                    if (!hasValue)
                                    {
                                        // Runs only when no declared WAN port is up. The first
                                        // dialer line with "up" followed by spaces and "up" or
                                        // "down" becomes TROUBLE_PORT.
                                        regex = "(dialer \\d+) .* up +(?:up|down) *";
                                        mcs = Regex.Matches(tmpResult, regex, RegexOptions.IgnoreCase);
                                        foreach (Match item in mcs)
                                        {
                                            // A foreach with an immediate break takes only the
                                            // first match.
                                            TROUBLE_PORT = item.Groups[1].Value.Trim();
                                            hasValue = true;
                                            hasTroublePort = true;
                                            break;
                                        }
                                    }
                                    if (!hasValue)//点对点物理链路的情况
                                    {
                                        tmpResult = ListCommand["show logging"];
                                        regex = "%DLDP-5-STATECHANGE: Interface (.+)";
                                        // Matches run over result, the logging text saved before
                                        // the ping check. Each DLDP state line gives the rest of
                                        // the line after "Interface ". When that interface's DLDP
                                        // output ends with "Down" in any case, finding 2 is added.
                                        mcs = Regex.Matches(result, regex, RegexOptions.IgnoreCase);
                                        foreach (Match item in mcs)
                                        {
                                            tmpResult = ListCommand["show dldp interface " + item.Groups[1].Value.Trim()];
                                            if (!string.IsNullOrEmpty(tmpResult))
                                            {
                                                regex = ".*Down$";
                                                m = Regex.Match(tmpResult, regex, RegexOptions.IgnoreCase);
                                                if (m.Success)
                                                {
                                                    // findMatches applies the DOWN pattern to this
                                                    // interface's DLDP output, and the text it returns
                                                    // is the only data passed with finding 2.
                                                    string tmpStr = diagnosticsResult.findMatches(tmpResult, ".+DOWN.+\\d+:\\d+:\\d+ (.+)");
                                                    diagnosticsResult.addResult(2, new string[] { tmpStr });
                                                }
                                            }
                                        }
                                    }

                                    // Finding 3 is added unless some port of UsePPPOEPorts is
                                    // followed, on its next line of show ip interface, by a status
                                    // of UP. isFind starts true and any "up" match clears it. With
                                    // an empty UsePPPOEPorts the loop never runs and finding 3 is
                                    // added.
                                    tmpResult = ListCommand["show ip interface"];
                                    bool isFind = true;
                                    for (int i = 0; i < UsePPPOEPorts.Count(); i++)
                                    {
                                        // Pattern: the port name, the rest of that line, a line
                                        // break, then a line holding DOWN or UP. Group 1 is
                                        // compared in lower case, so "UP" and "up" both count.
                                        regex = UsePPPOEPorts[i] + ".*\\r?\\n.+(DOWN|UP)";
                                        mcs = Regex.Matches(tmpResult, regex, RegexOptions.IgnoreCase);
                                        if (mcs.Count > 0)
                                        {
                                            foreach (Match item in mcs)
                                            {
                                                if (item.Groups[1].Value.Trim().ToLower().Equals("up"))
                                                {
                                                    isFind = false;
                                                }
                                            }
                                        }
                                    }
                                    if (isFind)
                                    {
                                        diagnosticsResult.addResult(3, null, null, null);
                                    }
                                }
                                break;
                            default:
                                // The default branch only looks at declared WAN ports whose names
                                // start with GigabitEthernet. The capture runs up to "wan" and is
                                // trimmed, so "specify interface GigabitEthernet 0/1 wan" gives
                                // "GigabitEthernet 0/1".
                                regex = "specify interface (GigabitEthernet.+)wan";
                                mcs = Regex.Matches(tmpResult, regex, RegexOptions.IgnoreCase);
                                PortList.Clear();
                                if (mcs.Count > 0)
                                {
                                    for (int hh = 0; hh < mcs.Count; hh++)
                                    {
                                        PortList.Add(mcs[hh].Groups[1].Value.Trim());
                                    }
                                    tmpResult = ListCommand["show ip interface brief"];
                                    if (!string.IsNullOrEmpty(tmpResult))
                                    {
                                        // The names become one alternation, for example
                                        // "GigabitEthernet 0/1|GigabitEthernet 0/2". The first
                                        // brief line naming any of them and later containing "up"
                                        // wins. PortList has at least one entry here, so str is
                                        // not empty at this point.
                                        string str = string.Join("|", PortList.ToArray());
                                        if (!string.IsNullOrEmpty(str))
                                        {
                                            regex = string.Format("({0}).+up", str);
                                            m = Regex.Match(tmpResult, regex, RegexOptions.IgnoreCase);
                                            if (m.Success)
                                            {
                                                // Group 1 is trimmed, so the chosen name fits
                                                // directly into the sourced ping key below.
                                                TROUBLE_PORT = m.Groups[1].Value.Trim();
                                                hasTroublePort = true;
                                            }
                                            else
                                            {
                                                // Fallback when no declared port is up: the first
                                                // line with a dialer name, with or without a space
                                                // before the number, that later contains "up".
                                                regex = "(dialer ?\\d+).+up";
                                                m = Regex.Match(tmpResult, regex, RegexOptions.IgnoreCase);
                                                if (m.Success)
                                                {
                                                    TROUBLE_PORT = m.Groups[1].Value.Trim();
                                                    hasTroublePort = true;
                                                }
                                            }
                                        }
                                    }
                                }
                                break;
                        }



                        // hasTroublePort is set when either case finds an up WAN or dialer port as
                        // TROUBLE_PORT.
                        if (hasTroublePort)//到这里说明有查到端口
                        {
                            tmpResult = ListCommand[string.Format("ping {0} source {1}", CommonData.TROUBLE_IP, TROUBLE_PORT)];
                            if (!string.IsNullOrEmpty(tmpResult) && !tmpResult.Contains("!"))
                            {
                                tmpResult = ListCommand["show ip route " + CommonData.TROUBLE_IP];
                                if (!string.IsNullOrEmpty(tmpResult))
                                {
                                    // A static route to the target gives finding 4 and a connected
                                    // one gives finding 5, both carrying TROUBLE_PORT. Any other
                                    // route source adds nothing.
                                    if (tmpResult.Contains("generated by \"static\""))
                                    {
                                        diagnosticsResult.addResult(4, null, new string[] { TROUBLE_PORT }, null);
                                    }
                                    else if (tmpResult.Contains("generated by \"connected\""))
                                    {
                                        diagnosticsResult.addResult(5, null, new string[] { TROUBLE_PORT }, null);
                                    }
                                }
                            }
                        }
                    }

                }
                else
                {
                    // Reached when the plain ping output exists without "!". An ARP entry for the
                    // target gives finding 6; otherwise the route lookup decides.
                    tmpResult = ListCommand["show arp"];
                    if (!string.IsNullOrEmpty(tmpResult))
                    {
                        // Pattern: the target address, spaces, anything, then three runs of four
                        // non-space characters joined by dots, the MAC form of the ARP table, such
                        // as 0011.2233.4455.
                        regex = CommonData.TROUBLE_IP + " +.+(\\S{4}\\.\\S{4}\\.\\S{4})";
                        m = Regex.Match(tmpResult, regex, RegexOptions.IgnoreCase);
                        if (m.Success)
                        {
                            diagnosticsResult.addResult(6, null, null, null);
                        }
                        else
                        {
                            tmpResult = ListCommand["show ip route " + CommonData.TROUBLE_IP];
                            if (!string.IsNullOrEmpty(tmpResult))
                            {
                                // No route gives finding 7 and a static route gives finding 8. A
                                // connected route or missing output adds nothing.
                                if (tmpResult.Contains("% Network not in table"))
                                {
                                    diagnosticsResult.addResult(7, null, null, null);
                                }
                                else if (tmpResult.Contains("generated by \"static\""))
                                {
                                    diagnosticsResult.addResult(8, null, null, null);
                                }
                            }
                        }
                    }
                }
            }

            ///查看是否存在应用无法联网
            tmpResult = ListCommand["show running-config"];
            if (!string.IsNullOrEmpty(tmpResult))
            {
                // The full configuration is kept in runningConfig because tmpResult is reused
                // below for the route-map block and for later command output.
                string runningConfig = tmpResult;
                // Pattern: "interface" and its name line, any number of indented lines, then an
                // indented "ip policy route-map NAME". Group 1 is NAME. Only route maps applied
                // inside such a block are examined.
                regex = "interface .+\\r?\\n(?: +.+\\r?\\n)* +ip policy route-map (.+)";
                mcs = Regex.Matches(tmpResult, regex, RegexOptions.IgnoreCase);
                // mcs is reassigned inside this loop. foreach keeps the enumerator of the
                // collection it started with, so the outer iteration is not affected.
                foreach (Match ma in mcs)
                {
                    string routemap = ma.Groups[1].Value.Trim();
                    // This pattern is built from a regular string, so \r and \n are real
                    // carriage-return and line-feed characters, which the regex matches literally.
                    // Regex.Match takes only the first "route-map NAME permit" line and the
                    // indented lines after it.
                    regex = "route-map " + routemap + " permit .+\r?\n(?: +.+\r?\n)*";
                    m = Regex.Match(runningConfig, regex, RegexOptions.IgnoreCase);
                    if (m.Success)
                    {
                        tmpResult = m.Value;
                        // A block with no "set" text at all gives finding 70 with the route-map
                        // name.
                        if (!string.IsNullOrEmpty(tmpResult) && tmpResult.Contains("set"))
                        {
                            // Finding 71 is independent of the set interface and set ip next-hop
                            // checks below, so one route map can yield several findings.
                            if (tmpResult.Contains("set next-hop"))
                            {
                                diagnosticsResult.addResult(71, new string[] { routemap }, null, null);
                            }
                            regex = "set interface (.+)";
                            mcs = Regex.Matches(tmpResult, regex, RegexOptions.IgnoreCase);
                            string tmpPorts = "";
                            foreach (Match point in mcs)
                            {
                                // The matched names are joined with commas, and the last comma is
                                // trimmed below.
                                tmpPorts += point.Groups[1].Value.Trim() + ",";
                            }
                            // For set interface lines GigabitEthernet 0/1 and GigabitEthernet 0/2,
                            // tmpPorts becomes "GigabitEthernet 0/1,GigabitEthernet 0/2". The
                            // "dialer" test is case-sensitive and runs on the joined text.
                            if (tmpPorts.Length > 0)
                            {
                                tmpPorts = tmpPorts.TrimEnd(',');
                                //出口中不包含拨号口
                                if (!tmpPorts.Contains("dialer"))
                                {
                                    diagnosticsResult.addResult(72, new string[] { routemap, tmpPorts }, null, null);
                                }
                            }
                            // Each next-hop address is resolved through the route table. No route
                            // gives 73, and a route leaving through a port outside allWanPorts
                            // gives 74. A route through a WAN port marks that port in use and then
                            // pings the address.
                            regex = "set ip next-hop (\\d+\\.\\d+\\.\\d+\\.\\d+)";
                            mcs = Regex.Matches(tmpResult, regex, RegexOptions.IgnoreCase);
                            foreach (Match point in mcs)
                            {
                                string tmpIP = point.Groups[1].Value.Trim();
                                tmpResult = ListCommand["show ip route " + tmpIP];
                                if (!string.IsNullOrEmpty(tmpResult))
                                {
                                    if (!tmpResult.Contains("% Network not in table"))
                                    {
                                        // Group 1 is everything between "via " and the last comma
                                        // of the line, because the dot pattern is greedy. For "via
                                        // dialer 1, 00:10:00" it is "dialer 1".
                                        regex = "via (.+),";
                                        m = Regex.Match(tmpResult, regex, RegexOptions.IgnoreCase);
                                        if (m.Success)
                                        {
                                            string nextHop = m.Groups[1].Value.Trim();
                                            if (allWanPorts.Contains(nextHop))
                                            {
                                                if (!tmpList3.Contains(nextHop)) //使用中的端口
                                                {
                                                    tmpList3.Add(nextHop);
                                                }
                                                // A ping reply containing "!" gives finding 75 with
                                                // the port. Otherwise an ARP entry for the next hop
                                                // gives 77 and its absence gives 76.
                                                tmpResult = ListCommand["ping " + tmpIP];
                                                if (!string.IsNullOrEmpty(tmpResult))
                                                {
                                                    if (tmpResult.Contains("!"))
                                                    {
                                                        diagnosticsResult.addResult(75, new string[] { nextHop }, null, new string[] { nextHop });
                                                    }
                                                    else
                                                    {
                                                        tmpResult = ListCommand["show arp"];
                                                        if (!string.IsNullOrEmpty(tmpResult))
                                                        {
                                                            regex = tmpIP + " +.+ +\\S{4}\\.\\S{4}\\.\\S{4}";
                                                            if (Regex.IsMatch(tmpResult, regex, RegexOptions.IgnoreCase))
                                                            {
                                                                diagnosticsResult.addResult(77, new string[] { routemap, tmpIP }, null, null);
                                                            }
                                                            else
                                                            {
                                                                diagnosticsResult.addResult(76, new string[] { routemap, tmpIP }, new string[] { tmpIP }, null);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                diagnosticsResult.addResult(74, new string[] { routemap, nextHop }, new string[] { tmpIP }, null);
                                            }

                                        }

                                    }
                                    else
                                    {
                                        diagnosticsResult.addResult(73, new string[] { routemap, tmpIP }, null, null);
                                    }
                                }
                            }
                        }
                        else
                        {
                            diagnosticsResult.addResult(70, new string[] { routemap }, null, null);
                        }
                    }
                }
            }

            ///判断是否存在应用智能选路被漏掉的情况
            List<string> appInterfaces = new List<string>();
            List<string> appInterfaces1 = new List<string>();
            List<string> appInterfaces2 = new List<string>();
            tmpResult = ListCommand["show running-config"];
            if (!string.IsNullOrEmpty(tmpResult))
            {
                // Only configurations containing "app route enable" anywhere are checked.
                if (tmpResult.Contains("app route enable"))
                {
                    switch (CommonData.SELECT_DIAGNOSTICS_VERSION)
                    {
                        case CommonData.DIAGNOSTICS_VERSION.NBR11:
                            // Group 1 is the priority number and group 2 a GigabitEthernet or
                            // dialer name. The GigabitEthernet part also allows dots, as in
                            // GigabitEthernet 0/1.10. Only rules ending in "time-range any
                            // description sys" match, and the match is case-sensitive.
                            regex = "app route priority-num (\\d+) .+ interface (GigabitEthernet \\d+\\.*/\\d+\\.*\\d*|dialer \\d+) time-range any description sys";
                            mcs = Regex.Matches(tmpResult, regex);
                            foreach (Match item in mcs)
                            {
                                // A rule whose priority number is disabled elsewhere in the
                                // configuration is not an application exit.
                                if (!tmpResult.Contains("app route priority-num " + item.Groups[1].Value.Trim() + " disable"))
                                {
                                    appInterfaces.Add(item.Groups[2].Value.Trim());
                                }
                            }
                            // Rules that point at an interface group. Group 2 is the group name,
                            // resolved below to its member interfaces.
                            regex = "app route priority-num (\\d+) .+ interface-group (\\S+) .+";
                            mcs = Regex.Matches(tmpResult, regex);
                            foreach (Match item in mcs)
                            {
                                if (!tmpResult.Contains("app route priority-num " + item.Groups[1].Value.Trim() + " disable"))
                                {
                                    // The group block runs from "interface-group NAME" to the
                                    // first following line that starts with "!", found lazily. mcs
                                    // is reassigned while the outer foreach keeps its own
                                    // enumerator.
                                    regex = "interface-group " + item.Groups[2].Value.Trim() + @"[\s\S]*?\r?\n!";

                                    m = Regex.Match(tmpResult, regex);
                                    if (m.Success)
                                    {
                                        // Matching the same pattern against the block's own text
                                        // yields that block again as its only match, so the inner
                                        // loop runs once per found block.
                                        mcs = Regex.Matches(m.Value, regex);
                                        foreach (Match item2 in mcs)
                                        {
                                            // Only GigabitEthernet and dialer members are taken,
                                            // so other member types are ignored. For
                                            // "interface-member dialer 1" the name is "dialer 1".
                                            regex = "interface-member (GigabitEthernet \\d+\\.*/\\d+\\.*\\d*|dialer \\d+)";
                                            MatchCollection tempmcs = Regex.Matches(item2.Value, regex);
                                            foreach (Match item3 in tempmcs)
                                            {
                                                appInterfaces2.Add(item3.Groups[1].Value.Trim());
                                            }
                                        }
                                    }
                                }
                            }
                            // Union drops ports listed both directly and through a group. Each
                            // remaining port gives finding 79 when it is in tmpList and 78 when it
                            // is not. This branch does not add to tmpList3.
                            appInterfaces1 = appInterfaces.Union(appInterfaces2).ToList();
                            foreach (string tmp in appInterfaces1)
                            {
                                if (tmpList.Contains(tmp))
                                {
                                    diagnosticsResult.addResult(79, new string[] { tmp });
                                }
                                else
                                {
                                    diagnosticsResult.addResult(78, new string[] { tmp });
                                }
                            }
                            break;
                        default:
                            // Group 1 is the interface and group 2 the time range. The lookahead
                            // rejects ranges that begin with "any~route_time", so "time-range
                            // work" matches and "time-range any~route_time" does not.
                            regex = "app route .+ interface (.+) time-range ((?!any~route_time)\\S+)";
                            mcs = Regex.Matches(tmpResult, regex, RegexOptions.IgnoreCase);
                            foreach (Match item in mcs)
                            {
                                appInterfaces.Add(item.Groups[1].Value.Trim());
                            }
                            regex = "app route .+ interface-group (\\S+)";
                            mcs = Regex.Matches(tmpResult, regex, RegexOptions.IgnoreCase);
                            foreach (Match item in mcs)
                            {
                                // The plain group-name search only gates the block search below. A
                                // name that appears nowhere else skips the group.
                                regex = "interface-group " + item.Groups[1].Value.Trim();
                                m = Regex.Match(tmpResult, regex, RegexOptions.IgnoreCase);
                                if (m.Success)
                                {
                                    // The block is the text between two "!" characters that
                                    // contains "interface-group NAME". [^!] keeps the lazy runs
                                    // from crossing a "!", and the "!" on each side is part of the
                                    // match.
                                    regex = @"![^!]*?interface-group " + item.Groups[1].Value.Trim() + @"[^!]*?!";
                                    Match m1 = Regex.Match(tmpResult, regex, RegexOptions.IgnoreCase);
                                    if (m1.Success)
                                    {
                                        // Takes the rest of every member line in the block,
                                        // whatever the interface type.
                                        regex = "interface-member (.+)";
                                        mcs = Regex.Matches(m1.Value, regex, RegexOptions.IgnoreCase);
                                        foreach (Match item2 in mcs)
                                        {
                                            appInterfaces2.Add(item2.Groups[1].Value.Trim());
                                        }
                                    }
                                }
                            }
                            // AddRange keeps duplicates. They are removed by the Union below.
                            appInterfaces.AddRange(appInterfaces2);
                            if (appInterfaces.Count != 0)
                            {
                                tmpResult = ListCommand["show running-config"];
                                if (!string.IsNullOrEmpty(tmpResult))
                                {
                                    // A second pass over the configuration. When an enabled app
                                    // route rule uses an interface group with a time range other
                                    // than the excluded one, the dialer names on every
                                    // interface-member line anywhere in the configuration are
                                    // added too.
                                    regex = "app route enable[\\s\\S]*app route .+ interface-group (.+) time-range ((?!any~route_time)\\S+)";
                                    m = Regex.Match(tmpResult, regex, RegexOptions.IgnoreCase);
                                    if (m.Success)
                                    {
                                        regex = "interface-member.+";
                                        m = Regex.Match(tmpResult, regex, RegexOptions.IgnoreCase);
                                        if (m.Success)
                                        {
                                            // Group 1 begins at the last "dialer " on the member
                                            // line and runs to its end. Dialers already collected
                                            // are removed by the Union.
                                            regex = @"interface-member.+(dialer .+)";
                                            mcs = Regex.Matches(tmpResult, regex, RegexOptions.IgnoreCase);
                                            foreach (Match item in mcs)
                                            {
                                                appInterfaces2.Add(item.Groups[1].Value.Trim());
                                            }
                                        }
                                    }
                                }
                            }
                            appInterfaces1 = appInterfaces.Union(appInterfaces2).ToList();
                            // Live ports are recorded in tmpList3 for the NAT checks. Ports not in
                            // tmpList give finding 78 with the port name.
                            foreach (string tmp in appInterfaces1)
                            {
                                if (tmpList.Contains(tmp))
                                {
                                    if (!tmpList3.Contains(tmp))//使用中
                                    {
                                        tmpList3.Add(tmp);
                                    }
                                }
                                else
                                {
                                    diagnosticsResult.addResult(78, new string[] { tmp }, null, new string[] { tmp });
                                }
                            }
                            break;
                    }
                }
            }

            //判断是否存在智能选路被漏掉的情况
            tmpResult = ListCommand["show running-config"];
            if (!string.IsNullOrEmpty(tmpResult))
            {
                //只有存在且未启用的时候才检查
                if (tmpResult.Contains("route-auto-choose") && !tmpResult.Contains("route-auto-choose enable"))
                {
                    // Three patterns read route selection lines for the four operator keywords.
                    // This first one takes a GigabitEthernet port with single-digit numbers and
                    // nothing after it on the line.
                    regex = "route-auto-choose (cnii|cnc|cmcc|cernet) (GigabitEthernet \\d/\\d)\\r?\\n";
                    mcs = Regex.Matches(tmpResult, regex, RegexOptions.IgnoreCase);
                    foreach (Match item in mcs)
                    {
                        string ispname = item.Groups[1].Value.Trim();
                        // GetISPName maps the matched keyword. The match ignores case, so the
                        // keyword may arrive in any case.
                        ispname = commonDiagnostics.GetISPName(ispname);
                        string interTmp = item.Groups[2].Value.Trim();
                        // A live port is marked in use and gives finding 80. A port not in tmpList
                        // adds nothing in this loop.
                        if (tmpList.Contains(interTmp))
                        {
                            if (!tmpList3.Contains(interTmp))//使用中
                            {
                                tmpList3.Add(interTmp);
                            }
                            diagnosticsResult.addResult(80, new string[] { interTmp, ispname });
                        }
                    }
                    // Dialer entries that carry an address: live ones give finding 80 and others
                    // finding 82. Group 2 is greedy, so with extra words after the name it runs up
                    // to the last address on the line.
                    regex = "route-auto-choose (cnii|cnc|cmcc|cernet) (dialer .+) (\\d+\\.\\d+\\.\\d+\\.\\d+)";
                    mcs = Regex.Matches(tmpResult, regex, RegexOptions.IgnoreCase);
                    foreach (Match item in mcs)
                    {
                        string ispname = item.Groups[1].Value.Trim();
                        ispname = commonDiagnostics.GetISPName(ispname);
                        string interTmp = item.Groups[2].Value.Trim();
                        if (tmpList.Contains(interTmp))
                        {
                            if (!tmpList3.Contains(interTmp))//使用中
                            {
                                tmpList3.Add(interTmp);
                            }
                            diagnosticsResult.addResult(80, new string[] { interTmp, ispname });
                        }
                        else
                        {
                            diagnosticsResult.addResult(82, new string[] { interTmp, ispname }, new string[] { interTmp });
                        }
                    }
                    // This general pattern also matches the dialer lines above, so those entries
                    // go through both loops.
                    regex = "route-auto-choose (cnii|cnc|cmcc|cernet) (.+) (\\d+\\.\\d+\\.\\d+\\.\\d+)";
                    mcs = Regex.Matches(tmpResult, regex, RegexOptions.IgnoreCase);
                    foreach (Match item in mcs)
                    {
                        string ispname = item.Groups[1].Value.Trim();
                        ispname = commonDiagnostics.GetISPName(ispname);
                        string interTmp = item.Groups[2].Value.Trim();
                        string ip = item.Groups[3].Value.Trim();
                        if (tmpList.Contains(interTmp))
                        {
                            if (!tmpList3.Contains(interTmp))//使用中
                            {
                                tmpList3.Add(interTmp);
                            }
                            // The address is checked through the route table. No route gives 84
                            // and a port outside allWanPorts gives 85. A route via another port
                            // gives 86, and a route via the same port leads to a ping.
                            tmpResult = ListCommand["show ip route " + ip];
                            if (!string.IsNullOrEmpty(tmpResult))
                            {
                                if (tmpResult.Contains("% Network not in table"))
                                {
                                    diagnosticsResult.addResult(84, new string[] { interTmp, ispname, ip });
                                }
                                else
                                {
                                    if (allWanPorts.Contains(interTmp))
                                    {
                                        // The same route output is requested again and read with
                                        // the greedy "via ... ," pattern, so the next hop is the
                                        // text up to the last comma of its line.
                                        tmpResult = ListCommand["show ip route " + ip];
                                        if (!string.IsNullOrEmpty(tmpResult))
                                        {
                                            regex = "via (.+),";
                                            m = Regex.Match(tmpResult, regex, RegexOptions.IgnoreCase);
                                            if (m.Success)
                                            {
                                                string nextHop = m.Groups[1].Value.Trim();
                                                if (string.Equals(interTmp, nextHop))
                                                {
                                                    // A reply containing "!" ends the check with no
                                                    // finding. Otherwise an ARP entry for the address
                                                    // gives 89 and no entry gives 88.
                                                    tmpResult = ListCommand["ping " + ip];
                                                    if (!string.IsNullOrEmpty(tmpResult))
                                                    {
                                                        if (tmpResult.Contains("!"))
                                                        {
                                                        }
                                                        else
                                                        {
                                                            tmpResult = ListCommand["show arp"];
                                                            if (!string.IsNullOrEmpty(tmpResult))
                                                            {
                                                                regex = ip + " +.+ +\\S{4}\\.\\S{4}\\.\\S{4}";
                                                                if (Regex.IsMatch(tmpResult, regex, RegexOptions.IgnoreCase))
                                                                {
                                                                    diagnosticsResult.addResult(89, new string[] { interTmp, ispname, ip });
                                                                }
                                                                else
                                                                {
                                                                    diagnosticsResult.addResult(88, new string[] { interTmp, ispname, ip });
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    diagnosticsResult.addResult(86, new string[] { interTmp, ispname, ip });
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        diagnosticsResult.addResult(85, new string[] { interTmp, ispname });
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A configured port that is not live reads the whole DLDP table, not
                            // one interface's. Finding 83 is added with the text findMatches
                            // extracts.
                            tmpResult = ListCommand["show dldp interface"];
                            if (!string.IsNullOrEmpty(tmpResult))
                            {
                                string tmpstr2 = diagnosticsResult.findMatches(tmpResult, ".+DOWN.+\\d+:\\d+:\\d+ (.+)");
                                diagnosticsResult.addResult(83, new string[] { interTmp, ispname }, new string[] { tmpstr2 });
                            }
                        }
                    }
                }
            }

            //判断DHCP获取地址的出口是否有默认路由
            List<string> DhcpPorts = new List<string>();
            tmpResult = ListCommand["show running-config"];
            if (!string.IsNullOrEmpty(tmpResult))
            {
                // tmpPorts1 and tmpPorts2 collect exit ports reached by default routes.
                // DHCP-addressed WAN ports missing from both are reported.
                List<string> tmpPorts1 = new List<string>();
                List<string> tmpPorts2 = new List<string>();
                List<string> tmpPorts3 = new List<string>();
                string fileterPorts = ListCommand["show ip route"];
                if (!string.IsNullOrEmpty(fileterPorts))
                {
                    // Verbatim pattern: an "S*" default route entry and everything up to the next
                    // line that starts with a non-space character. item is not read inside the
                    // loop; the loops below search the whole route table once per entry found.
                    regex = @"S\*  +0.0.0.0/0[\s\S]*?(?=\r?\n\S)";
                    mcs = Regex.Matches(fileterPorts, regex);
                    foreach (Match item in mcs)
                    {
                        // For each "via ADDRESS" in the table, the route to that address is looked
                        // up, and its first GigabitEthernet or dialer "via" port is added to
                        // tmpPorts1. Repeats add repeated ports, which Union removes later.
                        regex = @"via (\d+\.\d+\.\d+\.\d+).+(?!GigabitEthernet \d+\.*/\d+\.*\d*|dialer \d+)";
                        var mp1 = Regex.Matches(fileterPorts, regex);
                        foreach (Match item1 in mp1)
                        {
                            string ips = item1.Groups[1].Value.Trim();
                            string t2 = ListCommand["show ip route " + ips];
                            if (!string.IsNullOrEmpty(t2))
                            {
                                regex = @"via (GigabitEthernet \d+\.*/\d+\.*\d*|dialer \d+)";
                                m = Regex.Match(t2, regex);
                                if (m.Success)
                                {
                                    // Only the first "via" port of each lookup is kept, because
                                    // Regex.Match stops at the first hit.
                                    tmpPorts1.Add(m.Groups[1].Value.Trim());
                                }
                            }
                        }

                        // For lines with both a via address and a port name, the port is kept in
                        // tmpPorts2 only when the route to that address also leaves through the
                        // same port.
                        regex = @"via (\d+\.\d+\.\d+\.\d+).+(GigabitEthernet \d+\.*/\d+\.*\d*|dialer \d+)";
                        mp1 = Regex.Matches(fileterPorts, regex);
                        foreach (Match item1 in mp1)
                        {
                            string Port = item1.Groups[2].Value.Trim();
                            string ips = item1.Groups[1].Value.Trim();
                            string t2 = ListCommand["show ip route " + ips];
                            if (!string.IsNullOrEmpty(t2))
                            {
                                regex = @"via (GigabitEthernet \d+\.*/\d+\.*\d*|dialer \d+)";
                                m = Regex.Match(t2, regex);
                                if (m.Success)
                                {
                                    string ports2 = m.Groups[1].Value.Trim();
                                    if (ports2.Equals(Port))
                                    {
                                        tmpPorts2.Add(ports2);
                                    }
                                }
                            }
                        }
                    }
                }
                // Pattern: an interface block from its GigabitEthernet or dialer name up to the
                // first "!". Blocks holding "ip address dhcp" whose port is in UsePPPOEPorts count
                // as DHCP exits.
                regex = @"interface (GigabitEthernet \d+\.*/\d+\.*\d*|dialer \d+)[^!]+?!";
                mcs = Regex.Matches(tmpResult, regex);
                foreach (Match item in mcs)
                {
                    if (item.Value.Contains("ip address dhcp"))
                    {
                        if (UsePPPOEPorts.Contains(item.Groups[1].Value.Trim()))
                        {
                            DhcpPorts.Add(item.Groups[1].Value.Trim());
                        }
                    }
                }
                tmpPorts3 = tmpPorts1.Union(tmpPorts2).ToList();
                // Except leaves, without duplicates, the DHCP exits with no resolved default-route
                // port. For DhcpPorts {GigabitEthernet 0/1, GigabitEthernet 0/2} and tmpPorts3
                // {GigabitEthernet 0/1}, only GigabitEthernet 0/2 reaches finding 69.
                List<string> tmpPorts4 = DhcpPorts.Except(tmpPorts3).ToList();
                if (tmpPorts4.Count > 0)
                {
                    // Finding 69 gets the ports once as display text and once as a pattern built
                    // by listConverToRegex.
                    diagnosticsResult.addResult(69, new string[] { commonDiagnostics.listConverToString(tmpPorts4) },
                        new string[] { commonDiagnostics.listConverToRegex(tmpPorts4, null) }, null);
                }
            }

            //判断是否存在默认路由
            tmpResult = ListCommand["show running-config"];
            if (!string.IsNullOrEmpty(tmpResult))
            {
                if (!tmpResult.Contains("ip route 0.0.0.0 0.0.0.0"))
                {
                    diagnosticsResult.addResult(90, null, null, null);
                }
                else
                {
                    //先判断下一跳是物理接口或者拨号口出去的时候，是否这些口存在于出口使用接口
                    regex = @"ip route 0.0.0.0 0.0.0.0 ((GigabitEthernet \d+/\d+)|(dialer \d+)).*";
                    mcs = Regex.Matches(tmpResult, regex, RegexOptions.IgnoreCase);
                    if (mcs.Count > 0)
                    {
                        StringBuilder str = new StringBuilder();
                        foreach (Match item in mcs)
                        {
                            string tmpValue = item.Groups[1].Value.Trim();
                            if (!tmpList.Contains(tmpValue))
                            {
                                str.Append(item.Groups[1].Value.Trim() + "|");
                            }
                        }
                        if (!string.IsNullOrEmpty(str.ToString()))
                        {
                            diagnosticsResult.addResult(65, new string[] { str.ToString().TrimEnd('|') }, new string[] { str.ToString().TrimEnd('|') }, null);
                        }
                    }
                    // For default routes with an address as next hop, each address whose lookup
                    // says "% Network not in table" is appended with "|", and the set is reported
                    // once as finding 66.
                    regex = @".?ip route 0.0.0.0 0.0.0.0 (\d+.\d+.\d+.\d+).*";
                    mcs = Regex.Matches(tmpResult, regex, RegexOptions.IgnoreCase);
                    //判断下一跳为ip地址时，当前是否能访问下一跳的IP地址
                    if (mcs.Count > 0)
                    {
                        StringBuilder str = new StringBuilder();
                        foreach (Match item in mcs)
                        {
                            string tmpValue = item.Groups[1].Value.Trim();
                            tmpResult = ListCommand["show ip route " + tmpValue];
                            if (!string.IsNullOrEmpty(tmpResult))
                            {
                                if (tmpResult.Contains("% Network not in table"))
                                {
                                    str.Append(item.Groups[1].Value.Trim() + "|");
                                }
                            }
                        }
                        if (!string.IsNullOrEmpty(str.ToString()))
                        {
                            diagnosticsResult.addResult(66, new string[] { str.ToString().TrimEnd('|') }, new string[] { str.ToString().TrimEnd('|') }, null);
                        }
                    }
                    //判断默认路由的出口
                    tmpResult = ListCommand["show ip route"];
                    string InterFaceDefualt = "";
                    string ip = "";
                    if (!string.IsNullOrEmpty(tmpResult))
                    {
                        regex = @"S\* +0.0.0.0/0(.+\r?\n( +.+\r?\n)*)";
                        m = Regex.Match(tmpResult, regex, RegexOptions.IgnoreCase);
                        if (m.Success)
                        {
                            string str = m.Groups[1].Value;
                            mcs = Regex.Matches(str, @".+via (.+),(.+)", RegexOptions.IgnoreCase);
                            if (mcs.Count > 0)
                            {
                                foreach (Match item in mcs)
                                {
                                    ip = item.Groups[1].Value.Trim();
                                    // PortStatic gets the next-hop address and tmpList3 gets the
                                    // exit port, each at most once.
                                    if (!PortStatic.Contains(ip))
                                    {
                                        PortStatic.Add(ip);
                                    }

                                    string Port = item.Groups[2].Value.Trim();
                                    if (!tmpList3.Contains(Port))
                                    {
                                        tmpList3.Add(Port);
                                    }

                                    // Route to the next hop: no route gives 95, and an exit
                                    // outside allWanPorts gives 94. A recursive next hop that
                                    // differs from the exit gives 97. A matching one leads to ping
                                    // and ARP checks that give 100 or 99, or nothing when the
                                    // reply contains "!".
                                    tmpResult = ListCommand["show ip route " + ip];
                                    if (!string.IsNullOrEmpty(tmpResult))
                                    {
                                        if (tmpResult.Contains("% Network not in table"))
                                        {
                                            diagnosticsResult.addResult(95, new string[] { Port, ip });
                                        }
                                        else
                                        {
                                            if (!allWanPorts.Contains(Port))
                                            {
                                                diagnosticsResult.addResult(94, new string[] { Port });
                                            }
                                            else
                                            {
                                                regex = "via (.+),";
                                                m = Regex.Match(tmpResult, regex, RegexOptions.IgnoreCase);
                                                if (m.Success)
                                                {
                                                    string nexthop = m.Groups[1].Value.Trim();
                                                    if (!string.Equals(nexthop, Port))
                                                    {
                                                        diagnosticsResult.addResult(97, new string[] { Port, ip });
                                                    }
                                                    else
                                                    {
                                                        tmpResult = ListCommand["ping " + ip];
                                                        if (!string.IsNullOrEmpty(tmpResult))
                                                        {
                                                            if (tmpResult.Contains("!"))
                                                            {
                                                            }
                                                            else
                                                            {
                                                                tmpResult = ListCommand["show arp"];
                                                                if (!string.IsNullOrEmpty(tmpResult))
                                                                {
                                                                    regex = ip + " .+ \\S{4}\\.\\S{4}\\.\\S{4}";
                                                                    if (Regex.IsMatch(tmpResult, regex, RegexOptions.IgnoreCase))
                                                                    {
                                                                        diagnosticsResult.addResult(100, new string[] { Port });
                                                                    }
                                                                    else
                                                                    {
                                                                        diagnosticsResult.addResult(99, new string[] { Port });
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // A default route directly connected through a dialer puts that dialer
                            // in tmpList3.
                            mcs = Regex.Matches(str, @".+is directly connected, (dialer {0,1}\d+)", RegexOptions.IgnoreCase);
                            if (mcs.Count > 0)
                            {
                                foreach (Match item in mcs)
                                {
                                    string Port = item.Groups[1].Value.Trim();
                                    if (!tmpList3.Contains(Port))
                                    {
                                        tmpList3.Add(Port);
                                    }
                                }
                            }
                            // Directly connected GigabitEthernet exits are marked in use, and each
                            // gives finding 93. Group 1 takes the rest of the line.
                            mcs = Regex.Matches(str, @".+is directly connected, (GigabitEthernet.+)", RegexOptions.IgnoreCase);
                            if (mcs.Count > 0)
                            {
                                foreach (Match item in mcs)
                                {
                                    string Port = item.Groups[1].Value.Trim();
                                    if (!tmpList3.Contains(Port))
                                    {
                                        tmpList3.Add(Port);
                                    }
                                    diagnosticsResult.addResult(93, new string[] { Port });
                                }
                            }
                            // Next hops written as a bare address at the end of a line, with no
                            // comma after them, are resolved through the route table. An exit
                            // outside allWanPorts gives 94; otherwise the exit is marked in use
                            // and the address is pinged.
                            mcs = Regex.Matches(str, @".+via ([\d\.]+)\r?\n", RegexOptions.IgnoreCase);
                            if (mcs.Count > 0)
                            {
                                foreach (Match item in mcs)
                                {
                                    ip = item.Groups[1].Value.Trim();
                                    if (!PortStatic.Contains(ip))
                                    {
                                        PortStatic.Add(ip);
                                    }

                                    InterFaceDefualt = "";
                                    tmpResult = ListCommand["show ip route " + ip];
                                    if (!string.IsNullOrEmpty(tmpResult))
                                    {
                                        regex = "via (.+),";
                                        if (!string.IsNullOrEmpty(tmpResult))
                                        {
                                            m = Regex.Match(tmpResult, regex, RegexOptions.IgnoreCase);
                                            if (m.Success)
                                            {
                                                string nexthop = m.Groups[1].Value.Trim();
                                                if (!allWanPorts.Contains(nexthop))
                                                {
                                                    diagnosticsResult.addResult(94, new string[] { nexthop });
                                                }
                                                else
                                                {
                                                    if (!tmpList3.Contains(nexthop))
                                                    {
                                                        tmpList3.Add(nexthop);
                                                    }
                                                    // A reply without "!" leads to the ARP table. An
                                                    // entry for the next hop gives 100 and none gives
                                                    // 99, both carrying the exit port.
                                                    tmpResult = ListCommand["ping " + ip];
                                                    if (!string.IsNullOrEmpty(tmpResult))
                                                    {
                                                        if (tmpResult.Contains("!"))
                                                        {
                                                        }
                                                        else
                                                        {
                                                            tmpResult = ListCommand["show arp"];
                                                            if (!string.IsNullOrEmpty(tmpResult))
                                                            {
                                                                regex = ip + " .+ \\S{4}\\.\\S{4}\\.\\S{4}";
                                                                if (Regex.IsMatch(tmpResult, regex, RegexOptions.IgnoreCase))
                                                                {
                                                                    diagnosticsResult.addResult(100, new string[] { nexthop });
                                                                }
                                                                else
                                                                {
                                                                    diagnosticsResult.addResult(99, new string[] { nexthop });
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        //判断是否配置了nat外部口
                        tmpResult = ListCommand["show running-config"];
                        // NAT checks run only here, inside the default-route branch and after show
                        // ip route was found, so tmpList3 already holds the exit ports gathered
                        // above.
                        if (!string.IsNullOrEmpty(tmpResult))
                        {
                            // Any interface block containing an indented "ip nat outside" line
                            // passes. Without one, finding 12 carries tmpList3 turned into a
                            // pattern by listConverToRegex.
                            regex = "interface(.+)\\r?\\n( +.+\\r?\\n)* ip nat outside";
                            if (!Regex.IsMatch(tmpResult, regex, RegexOptions.IgnoreCase))
                            {
                                string infos = commonDiagnostics.listConverToRegex(tmpList3, null);
                                diagnosticsResult.addResult(12, null, new string[] { infos }, null);
                            }
                            //判断内部口是否为nat口
                            regex = "specify interface (.+) lan";
                            mcs = Regex.Matches(tmpResult, regex, RegexOptions.IgnoreCase);
                            PortList.Clear();
                            PortList.Add("GigabitEthernet 0/0");
                            if (mcs.Count > 0)
                            {
                                foreach (Match item in mcs)
                                {
                                    // TROUBLE_PORT is reused here as a temporary name; its value
                                    // from the ping check is not read again.
                                    TROUBLE_PORT = item.Groups[1].Value.Trim();
                                    if (!PortList.Contains(TROUBLE_PORT))
                                    {
                                        PortList.Add(TROUBLE_PORT);
                                    }
                                }
                            }
                            //判断配置文件中看在端口是否成功启用
                            tmpResult = ListCommand["show ip interface brief"];
                            if (!string.IsNullOrEmpty(tmpResult))
                            {
                                List<string> tmpPortList = new List<string>();
                                bool isUseIsInNat = false;
                                // Candidates are tried in order, and the first one that is up and
                                // whose interface block has "ip nat inside" ends the loop. Up
                                // candidates without it are collected for finding 13, which is
                                // added when no candidate had NAT inside, even if the collected
                                // list is empty.
                                for (int i = 0; i < PortList.Count; i++)
                                {
                                    switch (CommonData.SELECT_DIAGNOSTICS_VERSION)
                                    {
                                        case CommonData.DIAGNOSTICS_VERSION.NBR11:
                                            // In both forms the name must be followed later on its
                                            // line by "up", and case is ignored.
                                            regex = "(" + PortList[i] + ").+up *";
                                            break;
                                        default://3.30
                                            regex = "(" + PortList[i] + ").+up";
                                            break;
                                    }

                                    m = Regex.Match(tmpResult, regex, RegexOptions.IgnoreCase);
                                    if (m.Success)
                                    {
                                        // The block runs from "interface NAME" through the first
                                        // following line that begins with "!". The name goes into
                                        // the pattern as it stands, and this match is
                                        // case-sensitive.
                                        string runConfig = ListCommand["show running-config"];
                                        TROUBLE_PORT = m.Groups[1].Value.Trim();
                                        regex = "interface " + TROUBLE_PORT + " *\\r?\\n[\\s\\S]*?\\r?\\n!";
                                        m = Regex.Match(runConfig, regex);
                                        if (m.Success)
                                        {
                                            if (m.Value.Contains("ip nat inside"))
                                            {
                                                isUseIsInNat = true;
                                                break;
                                            }
                                            else
                                            {
                                                tmpPortList.Add(TROUBLE_PORT);
                                            }
                                        }
                                    }
                                }
                                ///说明配置了内部口，但是都没有开启nat
                                if (!isUseIsInNat)
                                {
                                    string tmpPorts2 = commonDiagnostics.listConverToRegex(tmpPortList, null);
                                    diagnosticsResult.addResult(13, null, new string[] { tmpPorts2 }, null);
                                }
                            }

                            tmpResult = ListCommand["show running-config"];
                            // Two forms of overload rule: with a pool, whose name is group 1, or
                            // with a numbered list and an interface, which leaves group 1 empty.
                            // No rule gives 14 and skips the remaining NAT checks; more than one
                            // gives 15.
                            regex = @"(?:ip nat inside source list .+ pool (.+) overload)|(?:ip nat inside source list \d+ interface .+ overload)";
                            PortList.Clear();
                            mcs = Regex.Matches(tmpResult, regex, RegexOptions.IgnoreCase);
                            if (mcs.Count == 0)
                            {
                                diagnosticsResult.addResult(14);
                            }
                            else
                            {
                                foreach (Match item in mcs)
                                {
                                    // PortList, cleared above, ends up holding the distinct group
                                    // 1 values of the overload rules.
                                    TROUBLE_PORT = item.Groups[1].Value.Trim();
                                    if (!PortList.Contains(TROUBLE_PORT))
                                    {
                                        PortList.Add(TROUBLE_PORT);
                                    }
                                }
                                if (mcs.Count > 1)
                                {
                                    diagnosticsResult.addResult(15);
                                }
                                //判断配置文件中ACL的方式
                                regex = "((?:ip access-list standard)|(?:ip access-list extended)).+\\r?\\n( +.+\\r?\\n)* +.+(permit any|permit ip any any)";
                                m = Regex.Match(tmpResult, regex, RegexOptions.IgnoreCase);
                                if (!m.Success)//这个ACL不是全匹配范围的
                                {
                                    diagnosticsResult.addResult(16);
                                }

                                //判断nat地址池的方式
                                regex = "ip nat inside source list .+ interface (.+) overload";
                                mcs = Regex.Matches(tmpResult, regex, RegexOptions.IgnoreCase);
                                if (mcs.Count > 0)
                                {
                                    bool isTrueAddress = false;
                                    bool isTrueAddress2 = false;
                                    foreach (Match item in mcs)
                                    {
                                        string TROUBLE_PORT2 = item.Groups[1].Value.Trim();
                                        if (tmpList.Contains(TROUBLE_PORT2))
                                        {
                                            if (!allWanPorts.Contains(TROUBLE_PORT2))
                                            {
                                                if (!isTrueAddress2)
                                                {
                                                    diagnosticsResult.addResult(24);
                                                    isTrueAddress2 = true;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            if (!isTrueAddress)
                                            {
                                                string ports = commonDiagnostics.listConverToRegex(tmpList3, null);
                                                diagnosticsResult.addResult(23, null, new string[] { ports });
                                                isTrueAddress = true;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // For pool overload rules, no pool defined with a prefix
                                    // length gives 17. Otherwise each overload pool that is
                                    // defined must name every port of tmpList3 in a "match
                                    // interface" line inside its block.
                                    regex = "ip nat pool (\\S+) prefix-length \\d+";
                                    mcs = Regex.Matches(tmpResult, regex, RegexOptions.IgnoreCase);
                                    bool checkNatPool = false;
                                    if (mcs.Count == 0)
                                    {
                                        diagnosticsResult.addResult(17);
                                        checkNatPool = true;
                                    }
                                    else
                                    {
                                        List<string> natPools = new List<string>();
                                        foreach (Match item in mcs)
                                        {
                                            // natPools keeps each defined pool name once.
                                            TROUBLE_PORT = item.Groups[1].Value.Trim();
                                            if (!natPools.Contains(TROUBLE_PORT))
                                            {
                                                natPools.Add(TROUBLE_PORT);
                                            }
                                        }
                                        bool isbreak = false;
                                        // hasMatch stays true when no overload pool is among the
                                        // defined pools, and then finding 17 is added.
                                        bool hasMatch = true;
                                        foreach (string natPool in PortList)
                                        {
                                            if (natPools.Contains(natPool))
                                            {
                                                hasMatch = false;
                                                foreach (string wanPort in tmpList3)
                                                {
                                                    // The overload pool's own block must match the WAN
                                                    // port. Only the first WAN port without a match is
                                                    // reported, as finding 18.
                                                    regex = "ip nat pool " + natPool + " prefix-length \\d+\\r?\\n( +.+\\r?\\n)* +.+match interface " + wanPort;
                                                    if (!Regex.IsMatch(tmpResult, regex, RegexOptions.IgnoreCase) && !isbreak)
                                                    {
                                                        diagnosticsResult.addResult(18, new string[] { wanPort });
                                                        isbreak = true;
                                                        break;//只匹配一次
                                                    }
                                                }
                                            }
                                            if (isbreak)
                                            {
                                                break;
                                            }
                                        }
                                        // The non-short-circuit & gives the same result as && for
                                        // two bools. checkNatPool is still false on this path, so
                                        // hasMatch alone decides.
                                        if (!checkNatPool & hasMatch)
                                        {
                                            diagnosticsResult.addResult(17);
                                            checkNatPool = true;
                                        }
                                    }
                                }
                                //判断nat调用转换的方式
                                regex = "ip nat inside source list .+ overload";
                                if (!Regex.IsMatch(tmpResult, regex, RegexOptions.IgnoreCase))
                                {
                                    diagnosticsResult.addResult(19);
                                }
                                //判断当前nat转换的数量
                                tmpResult = ListCommand["show ip nat translations para"];
                                if (!string.IsNullOrEmpty(tmpResult))
                                {
                                    regex = "nat count=(\\d+),";
                                    m = Regex.Match(tmpResult, regex, RegexOptions.IgnoreCase);
                                    if (m.Success)
                                    {
                                        string tmpStr = m.Groups[1].Value.Trim();
                                        if (string.Equals(tmpStr, "0"))
                                        {
                                            diagnosticsResult.addResult(20);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            ///判断有无应用被漏掉的情况
            List<string> appPorts1 = new List<string>();
            List<string> starDynamic = new List<string>();//动态地址分配的
            tmpResult = ListCommand["show running-config"];
            if (!string.IsNullOrEmpty(tmpResult))
            {
                // Finding 45 depends only on "app-auth enable" appearing anywhere in the
                // configuration.
                if (tmpResult.Contains("app-auth enable"))
                {
                    diagnosticsResult.addResult(45);
                }

                List<string> ispWan = new List<string>();
                List<string> allWan = new List<string>();
                switch (CommonData.SELECT_DIAGNOSTICS_VERSION)
                {
                    // NBR11 builds the WAN list from declared WAN ports plus the last
                    // GigabitEthernet line of the brief table, adding an empty string when that
                    // table has none. ispWan then refers to the same list as starDynamic.
                    case CommonData.DIAGNOSTICS_VERSION.NBR11:
                        regex = "specify interface (.+) wan";
                        mcs = Regex.Matches(tmpResult, regex, RegexOptions.IgnoreCase);
                        string tmpInt = "";
                        string tmpInt2;
                        foreach (Match item in mcs)
                        {
                            starDynamic.Add(item.Groups[1].Value.Trim());
                        }
                        tmpInt2 = ListCommand["show ip interface brief"];
                        if (!string.IsNullOrEmpty(tmpInt2))
                        {
                            regex = "(GigabitEthernet \\d+/\\d+) .+";
                            mcs = Regex.Matches(tmpInt2, regex, RegexOptions.IgnoreCase);
                            if (mcs.Count > 0)
                            {
                                tmpInt = mcs[mcs.Count - 1].Groups[1].Value.Trim();
                            }
                        }
                        starDynamic.Add(tmpInt);
                        ispWan = starDynamic;
                        tmpResult = ListCommand["show ip interface brief"];
                        if (!string.IsNullOrEmpty(tmpResult))
                        {
                            // Up ports are GigabitEthernet lines whose second status after the
                            // name is "up", such as "... up up" or "... down up", each kept once.
                            regex = "(GigabitEthernet \\d+/\\d+) .+ (?:up|down) +up *";
                            mcs = Regex.Matches(tmpResult, regex, RegexOptions.IgnoreCase);
                            foreach (Match item in mcs)
                            {
                                if (!allWan.Contains(item.Groups[1].Value.Trim()))
                                {
                                    allWan.Add(item.Groups[1].Value.Trim());
                                }
                            }
                        }
                        break;
                    default:
                        // Other versions take the declared WAN ports, and every single-digit
                        // GigabitEthernet that show interface reports as "is UP", in any case.
                        regex = "specify interface (.+) wan";
                        mcs = Regex.Matches(tmpResult, regex, RegexOptions.IgnoreCase);
                        foreach (Match item in mcs)
                        {
                            ispWan.Add(item.Groups[1].Value.Trim());
                        }
                        tmpResult = ListCommand["show interface"];
                        if (!string.IsNullOrEmpty(tmpResult))
                        {
                            regex = "(GigabitEthernet \\d/\\d) is UP";
                            mcs = Regex.Matches(tmpResult, regex, RegexOptions.IgnoreCase);
                            foreach (Match item in mcs)
                            {
                                if (!allWan.Contains(item.Groups[1].Value.Trim()))
                                {
                                    allWan.Add(item.Groups[1].Value.Trim());
                                }
                            }
                        }
                        break;
                }

                // Intersect keeps the declared WAN ports that are also up, without duplicates.
                appPorts1 = ispWan.Intersect(allWan).ToList();
                List<string> staticRoute = new List<string>();
                //默认路由
                List<string> nextHop = new List<string>();
                //排除直连的端口
                List<string> directRoute = new List<string>();
                tmpResult = ListCommand["show running-config"];
                if (!string.IsNullOrEmpty(tmpResult))
                {
                    // Default routes naming an interface: letters, a space, then slot/port or a
                    // number, such as "dialer 1" or "GigabitEthernet 0/1". Each goes into
                    // staticRoute, and the ports of its connected route lookup go into
                    // directRoute.
                    regex = @"ip route 0.0.0.0 0.0.0.0 ([a-zA-z]+ (?:(?:\d+/\d+)|(?:\d+)))";
                    mcs = Regex.Matches(tmpResult, regex, RegexOptions.IgnoreCase);
                    foreach (Match pint in mcs)
                    {
                        staticRoute.Add(pint.Groups[1].Value.Trim());

                        string routeInfo = ListCommand["show ip route " + pint.Groups[1].Value.Trim()];

                        regex = @"via (.+), generated by ""connected""";
                        if (!string.IsNullOrEmpty(routeInfo))
                        {
                            MatchCollection mcs2 = Regex.Matches(routeInfo, regex, RegexOptions.IgnoreCase);
                            foreach (Match item2 in mcs2)
                            {
                                directRoute.Add(item2.Groups[1].Value.Trim());
                            }
                        }
                    }
                    //判断下一跳是ip的时候的直连地址
                    regex = @"ip route 0.0.0.0 0.0.0.0 (\d+\.\d+\.\d+\.\d+)";
                    mcs = Regex.Matches(tmpResult, regex, RegexOptions.IgnoreCase);
                    foreach (Match pint in mcs)
                    {
                        string routeInfo = ListCommand["show ip route " + pint.Groups[1].Value.Trim()];

                        regex = @"via (.+), generated by ""connected""";
                        if (!string.IsNullOrEmpty(routeInfo))
                        {
                            MatchCollection mcs2 = Regex.Matches(routeInfo, regex, RegexOptions.IgnoreCase);
                            foreach (Match item2 in mcs2)
                            {
                                directRoute.Add(item2.Groups[1].Value.Trim());
                            }
                        }
                    }

                    // Every port in PublicPPPOEPorts should appear in nextHop, and when the
                    // intersection is smaller the missing ports go into finding 67 as text. For
                    // PublicPPPOEPorts {dialer 1, dialer 2} and nextHop {dialer 1}, finding 67
                    // names dialer 2.
                    nextHop = staticRoute.Union(directRoute).ToList();
                    if (PublicPPPOEPorts.Count > 0)
                    {
                        int findcount = PublicPPPOEPorts.Intersect(nextHop).ToList().Count;
                        if (findcount != PublicPPPOEPorts.Count)//不完全匹配
                        {
                            List<string> tmp = PublicPPPOEPorts.Except(nextHop).ToList();
                            diagnosticsResult.addResult(67, new string[] { commonDiagnostics.listConverToString(tmp) }, null, new string[] { commonDiagnostics.listConverToString(tmp) });
                        }
                    }
                }
                //判断使用中的端口是否为nat外部口
                List<string> appNatports = new List<string>();
                tmpResult = ListCommand["show running-config"];
                if (!string.IsNullOrEmpty(tmpResult))
                {
                    // Blocks start at a line beginning with "interface" and end at the first
                    // following line starting with "!". Each block holding "ip nat outside" adds
                    // its port to appNatports.
                    regex = @"\r?\ninterface (GigabitEthernet \d+\.*/\d+\.*\d*|dialer \d+)[^!]*?\r?\n!";
                    mcs = Regex.Matches(tmpResult, regex, RegexOptions.IgnoreCase);
                    foreach (Match item in mcs)
                    {
                        if (item.Value.Contains("ip nat outside"))
                        {
                            appNatports.Add(item.Groups[1].Value.Trim());
                        }
                    }
                    if (PublicPPPOEPorts.Count > 0)
                    {
                        // Live WAN ports without NAT outside are joined with commas for finding
                        // 68, and also converted to a pattern by listConverToRegex.
                        List<string> appNatporta = PublicPPPOEPorts.Except(appNatports).ToList();
                        if (appNatporta.Count > 0)
                        {
                            string tmpstr = string.Join(",", appNatporta.ToArray());
                            string tmpstr2 = commonDiagnostics.listConverToRegex(appNatporta, null);
                            diagnosticsResult.addResult(68, new string[] { tmpstr }, new string[] { tmpstr2 }, new string[] { tmpstr });
                        }
                    }
                }
            }

            //判断接口是否存在up down现象
            hasDialerUpIsNoBranch();

            // macPort holds the addresses of up interfaces, without prefix length. It is used
            // below to drop flows aimed at the device's own addresses.
            List<string> macPort = new List<string>();
            ///判断lan口是否存在应用识别不上或者丢包的情况
            tmpResult = ListCommand["show ip interface brief"];
            if (!string.IsNullOrEmpty(tmpResult))
            {
                regex = @"\S.+ +([\d\./]+|no address/\d+) +(yes|no) +up";
                if (!string.IsNullOrEmpty(tmpResult))
                {
                    mcs = Regex.Matches(tmpResult, regex, RegexOptions.IgnoreCase);
                    if (mcs.Count > 0)
                    {
                        string tmpPort = "";
                        foreach (Match item in mcs)
                        {
                            tmpPort = item.Groups[1].Value.Trim();
                            if (tmpPort.Contains("/"))
                            {
                                tmpPort = tmpPort.Split('/')[0];
                            }
                            if (!macPort.Contains(tmpPort))
                            {
                                macPort.Add(tmpPort);
                            }
                        }
                    }
                }
            }

            if (macPort.Count > 0)
            {
                // The flow table filtered to the target address; macPort must be non-empty to get
                // here.
                tmpResult = ListCommand["show ip fpm flows | include " + CommonData.TROUBLE_IP];
                if (!string.IsNullOrEmpty(tmpResult))
                {
                    // Per flow line: group 1 is the target address, optionally followed by another
                    // address in parentheses, and group 2 is the peer address. Groups 3 and 4 are
                    // numbers that may carry a parenthesised number, and group 5 is the number
                    // after two further number columns.
                    regex = string.Format(@"\S+ +({0}|{0} *\(\d+\.\d+\.\d+\.\d+\)) +(\d+\.\d+\.\d+\.\d+|\d+\.\d+\.\d+\.\d+ *\(\d+\.\d+\.\d+\.\d+\)) +(\d+|\d+ *\(\d+\)) +(\d+|\d+ *\(\d+\)) +\d+ +\d+ +(\d+) +\S+",
                        CommonData.TROUBLE_IP);
                    mcs = Regex.Matches(tmpResult, regex, RegexOptions.IgnoreCase);
                    if (mcs.Count > 0)
                    {
                        string re0 = "";
                        string re1 = "";
                        string re2 = "";
                        string re3 = "";
                        bool hasMactch = false;
                        List<string> tmpListkey = new List<string>();
                        //统计用的数量
                        foreach (Match item in mcs)
                        {
                            re0 = item.Value.Trim();
                            re1 = item.Groups[2].Value.Trim();
                            if (re1.Contains("("))
                            {
                                re1 = re1.Split('(')[0].Trim();
                            }
                            re3 = item.Groups[4].Value.Trim();
                            if (re3.Contains("("))
                            {
                                re3 = re3.Split('(')[0].Trim();
                            }
                            re2 = item.Groups[5].Value.Trim();
                            if (!macPort.Contains(re1))
                            {
                                tmpListkey.Add(string.Format("{0},{1},{2}", re1, re3, re2));
                            }
                        }

                        // flowCount starts at -1 and adds each flow's count. It ends at -1 only when
                        // there are no such flows or all counts add to zero.
                        int flowCount = -1;
                        foreach (var tmp in tmpListkey)
                        {
                            ///目标地址+目的端口+数量
                            flowCount += int.Parse(tmp.Split(',')[2]);
                            // hasMactch turns true at the first flow whose group 4 value is not
                            // 80, 443 or 8080, compared as text.
                            if (!hasMactch && tmp.Split(',')[1] != "80" &&
                                tmp.Split(',')[1] != "443" && tmp.Split(',')[1] != "8080")
                            {
                                hasMactch = true;
                            }
                        }
                        if (flowCount == -1)
                        {
                            //没有TROUBLE_IP的任何流表信息
                            DiagnosticsModel model = diagnosticsResult.GetResult(35);
                            if (string.IsNullOrEmpty(model.InfomationList[0].Key))
                            {
                                model.InfomationList[0] = new KeyValuePair<string, int>("没有{x.x.x.x}的任何流表信息", 35);
                            }
                            diagnosticsResult.listResult.Add(model);
                            // hasMactch can only be false here, because flowCount being -1 means no flow
                            // was listed.
                            if (!hasMactch)
                            {
                                //没有获取到非web流量
                                diagnosticsResult.addResult(36);
                            }
                        }
                    }
                    else
                    {
                        // Flow output exists but no line fits the flow pattern, which gives
                        // finding 62.
                        diagnosticsResult.addResult(62);
                    }
                }
            }

            //通用的常见问题
            tmpResult = ListCommand["show running-config"];
            if (!string.IsNullOrEmpty(tmpResult))
            {
                //web认证
                regex = "web-auth enable";
                // Four configuration texts each add their own finding when present anywhere:
                // web-auth enable (37), layer23 deny-mode enable (38), a subscriber deny attribute
                // (39) and a NAT application rule for UDP 53 (40).
                if (Regex.IsMatch(tmpResult, regex, RegexOptions.IgnoreCase))
                {
                    diagnosticsResult.addResult(37);
                }
                regex = "layer23 deny-mode enable";
                if (Regex.IsMatch(tmpResult, regex, RegexOptions.IgnoreCase))
                {
                    diagnosticsResult.addResult(38);
                }
                regex = "subscriber set (.+) attribute deny";
                if (Regex.IsMatch(tmpResult, regex, RegexOptions.IgnoreCase))
                {
                    diagnosticsResult.addResult(39);
                }
                regex = "ip nat application source list (.+) destination udp (.+) 53";
                if (Regex.IsMatch(tmpResult, regex, RegexOptions.IgnoreCase))
                {
                    diagnosticsResult.addResult(40);
                }
            }

            tmpResult = ListCommand["show logging"];
            if (!string.IsNullOrEmpty(tmpResult))
            {
                // Logging checks: an ARP or DHCP address conflict message gives 41, the ARP attack
                // message gives 42, and the packet-sent-by-ourself message gives 43.
                if (tmpResult.Contains("%ARP-4-DUPADDR: Duplicate address") || tmpResult.Contains("%DHCPD-4-PING_CONFLICT: DHCP address conflict"))
                {
                    diagnosticsResult.addResult(41);
                }
                regex = "%ARP-4-ATTACK: The host whose mac is ";
                if (tmpResult.Contains(regex))
                {
                    diagnosticsResult.addResult(42);
                }
                regex = "%7: ARP: Received packet is sent out by ourself";
                if (tmpResult.Contains(regex))
                {
                    diagnosticsResult.addResult(43);
                }
            }
            List<string> naIp = new List<string>();
            // The ISP addresses read from the brief table at the start are tested with
            // IsPrivateIp, and any hits are reported together as finding 44.
            foreach (var tmp in ISPIPWan)
            {
                if (commonDiagnostics.IsPrivateIp(tmp))
                {
                    naIp.Add(tmp);
                }
            }
            if (naIp.Count > 0)
            {
                diagnosticsResult.addResult(44, new string[] { commonDiagnostics.listConverToString(naIp) });
            }
        }
        //判断网络是否存在up down现象
        public void hasDialerUpIsNoBranch()
        {
            string tmpResult = "";
            string regex = "";
            string interTmp = "";
            // Missing logging output becomes an empty string, so the Contains tests below find no
            // messages instead of throwing.
            string tmpResult1 = ListCommand["show logging"] ?? "";
            switch (CommonData.SELECT_DIAGNOSTICS_VERSION)
            {
                case CommonData.DIAGNOSTICS_VERSION.NBR10:
                    if (tmpResult1.Contains("%MULTI_LDP-5-STATE: Interface"))
                    {
                        tmpResult = ListCommand["show multi-ldp interface"];
                        if (!string.IsNullOrEmpty(tmpResult))
                        {
                            // Finding 1 needs a multi-ldp table without lower-case "up", with more
                            // than four non-empty lines when split on CRLF only, and no interface
                            // name directly followed by UP in any case. The DOWN interfaces are
                            // then joined with "、", for example "dialer 1、GigabitEthernet 0/1".
                            if (!tmpResult.Contains("up")
                                && tmpResult.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries).Length > 4)
                            {
                                // This is always true inside the NBR10 case.
                                if (CommonData.SELECT_DIAGNOSTICS_VERSION != CommonData.DIAGNOSTICS_VERSION.NBR11)
                                {
                                    regex = @"((?:GigabitEthernet \d+/\d+)|(?:dialer \d+)) *UP";
                                    Match m = Regex.Match(tmpResult, regex, RegexOptions.IgnoreCase);
                                    if (!m.Success)
                                    {
                                        regex = @"((?:GigabitEthernet \d+/\d+)|(?:dialer \d+)) *DOWN";
                                        var mks = Regex.Matches(tmpResult, regex, RegexOptions.IgnoreCase);
                                        List<string> liststr = new List<string>();
                                        foreach (Match item in mks)
                                        {
                                            liststr.Add(item.Groups[1].Value.Trim());
                                        }
                                        if (liststr.Count > 0)
                                        {
                                            diagnosticsResult.addResult(1, new string[] { string.Join("、", liststr.ToArray()) });
                                        }
                                    }
                                }
                            }
                        }
                    }
                    if (tmpResult1.Contains("%DLDP-5-STATECHANGE: Interface"))
                    {
                        tmpResult = ListCommand["show dldp interface"];
                        if (!string.IsNullOrEmpty(tmpResult))
                        {
                            // The DLDP table must lack lower-case "up" and have more than three
                            // non-empty CRLF-separated lines. Finding 2 then carries the text
                            // findMatches extracts from DOWN lines.
                            if (!tmpResult.Contains("up")
                                && tmpResult.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries).Length > 3)
                            {
                                string tmpinfo2 = diagnosticsResult.findMatches(tmpResult, ".+DOWN.+\\d+:\\d+:\\d+ (.+)");
                                diagnosticsResult.addResult(2, new string[] { tmpinfo2 });
                            }
                        }
                    }
                    break;
                default:
                    if (tmpResult1.Contains("%DLDP-5-STATECHANGE: Interface"))
                    {
                        // Other versions take each GigabitEthernet or dialer name from DLDP state
                        // messages once, case-sensitively, and read that interface's own DLDP
                        // table.
                        regex = @"%DLDP-5-STATECHANGE: Interface ((?:GigabitEthernet \d+/\d+)|(?:dialer \d+))";
                        var mcs = Regex.Matches(tmpResult1, regex);
                        List<string> listsInt = new List<string>();
                        foreach (Match item in mcs)
                        {
                            if (!listsInt.Contains(item.Groups[1].Value.Trim()))
                            {
                                listsInt.Add(item.Groups[1].Value.Trim());
                            }
                        }
                        foreach (var tmp in listsInt)
                        {
                            tmpResult = ListCommand["show dldp interface " + tmp];
                            if (!string.IsNullOrEmpty(tmpResult))
                            {
                                // The name is passed through Util.interfaceConvertToSimple before
                                // it becomes part of the findMatches pattern. Finding 2 is added
                                // for every non-empty table, whatever findMatches returns.
                                string tmpInt = Util.interfaceConvertToSimple(tmp);
                                string tmpstr2 = diagnosticsResult.findMatches(tmpResult, "(" + tmpInt + ").+DOWN");
                                diagnosticsResult.addResult(2, new string[] { tmpstr2 });
                            }
                        }
                    }
                    break;
            }
            //判断物理口启动
            tmpResult = ListCommand["show interface"];
            if (!string.IsNullOrEmpty(tmpResult))
            {
                // interTmp keeps its empty initial value, so the pattern is "() is up". Finding 3
                // is added only when no line of show interface contains "is up" in any case.
                regex = string.Format(@"({0}) is up", interTmp);
                if (!Regex.IsMatch(tmpResult, regex, RegexOptions.IgnoreCase))
                {
                    diagnosticsResult.addResult(3);
                }
            }
            //arp告知
            if (!string.IsNullOrEmpty(CommonData.TROUBLE_IP))
            {
                string tmpMac = "";
                tmpResult = ListCommand["show arp"];
                if (!string.IsNullOrEmpty(tmpResult))
                {
                    // The ARP line must start with "Internet", then the target address, then a MAC
                    // of three groups of four hex digits. Apart from the hex classes, the match is
                    // case-sensitive.
                    regex = "Internet  *" + CommonData.TROUBLE_IP + " .+ ([A-Fa-f0-9][A-Fa-f0-9][A-Fa-f0-9][A-Fa-f0-9].[A-Fa-f0-9][A-Fa-f0-9][A-Fa-f0-9][A-Fa-f0-9].[A-Fa-f0-9][A-Fa-f0-9][A-Fa-f0-9][A-Fa-f0-9])";
                    Match m = Regex.Match(tmpResult, regex);
                    if (m.Success)
                    {
                        tmpMac = m.Groups[1].Value.Trim();
                    }
                }
                tmpResult = ListCommand["show ip route " + CommonData.TROUBLE_IP];
                if (!string.IsNullOrEmpty(tmpResult))
                {
                    // Both a connected route to the target and a MAC from the ARP table are
                    // needed. The MAC comparison uses string.Equals, so it is case-sensitive.
                    if (tmpResult.Contains("generated by \"connected\"") && !string.IsNullOrEmpty(tmpMac))
                    {
                        // A directly connected target with an ARP entry is finding 6 when its MAC
                        // is unknown or the same. Otherwise finding 10 records both MACs.
                        if (string.IsNullOrEmpty(CommonData.TROUBLE_MAC) || CommonData.TROUBLE_MAC.Equals(tmpMac))
                        {
                            diagnosticsResult.addResult(6);
                        }
                        else
                        {
                            diagnosticsResult.addResult(10, new string[] { CommonData.TROUBLE_IP, tmpMac, CommonData.TROUBLE_MAC }, new string[] { CommonData.TROUBLE_IP });
                        }
                    }
                }
            }
            // show version is preferred, and show version detail is read only when the first key
            // is missing.
            if (ListCommand["show version"] != null)
            {
                tmpResult = ListCommand["show version"];
            }
            else if (ListCommand["show version detail"] != null)
            {
                tmpResult = ListCommand["show version detail"];
            }
            if (!string.IsNullOrEmpty(tmpResult))
            {
                // Group 1 is the model text inside the parentheses after "System description".
                // Only the two listed models go on to the software check.
                regex = "System description.+\\((\\S+)\\)";//机型名称
                Match m = Regex.Match(tmpResult, regex);
                if (m.Success)
                {
                    string machinetype = m.Groups[1].Value.Trim();
                    if (machinetype.Equals("NBR800G") || machinetype.Equals("NBR900G"))
                    {
                        // For these models, a software line with the fixed prefix in the pattern,
                        // followed by B and P numbers, gives finding 61 with the model and both
                        // numbers. For a line ending in "B3P2", version is "3" and patch is "2".
                        regex = "System software version : NBR_RGOS 11.1\\(6\\)B(\\d+)P(\\d+)";
                        Match m1 = Regex.Match(tmpResult, regex);
                        if (m1.Success)
                        {
                            string version = m1.Groups[1].Value.Trim();
                            string patch = m1.Groups[2].Value.Trim();
                            diagnosticsResult.addResult(61, new string[] { machinetype, version, patch });
                        }
                    }
                }
            }
        }
    }
}
