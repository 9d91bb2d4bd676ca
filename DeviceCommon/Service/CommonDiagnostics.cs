/*
 * Pulls network facts out of a stored set of command outputs, keyed by the exact command text in
 * the model's CommandListQuery: router configuration, interface and route tables, and PC tools
 * such as route print and ipconfig/all. The extraction methods look up one output, run regular
 * expressions over it and append names, addresses or counters to lists the caller supplies, so
 * results build up across calls. A missing command makes the NameValueCollection indexer give
 * null, and these methods then leave their outputs alone or return an empty string. Some outputs
 * feed others: the address from localPCGate anchors localPCMac and pcDns, and interface names
 * gathered by interWan01 or interWan02 are what addWan searches for. The constructor reads the
 * variables block at once into static CommonData fields, and the remaining helpers turn results
 * into text fragments and checks used to build suggestions.
 */
using DeviceCommon.Model;
using DeviceCommon.Tools;
using dotNetBar;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text.RegularExpressions;

namespace DeviceCommon.Service
{
    /// <summary>
    /// Every method shares the fields below, and each call overwrites strcmd, patten, match and
    /// matches, so their contents reflect only the latest step of the latest call, and two calls on
    /// one instance must not run at the same time.
    /// </summary>
    public class CommonDiagnostics
    {
        #region 变量

        /// <summary>
        /// 匹配集合
        /// </summary>
        private MatchCollection matches;

        /// <summary>
        /// 单个匹配
        /// </summary>
        private Match match;

        /// <summary>
        /// hashtable-命令对应的文件
        /// </summary>
        private NameValueCollection ListCommand;

        /// <summary>
        /// 字符串缓冲区
        /// </summary>
        private string strcmd = "";

        /// <summary>
        /// 匹配模式
        /// </summary>
        private string patten = "";

        /// <summary>
        /// Kept for the instance's lifetime; ListCommand points at its CommandListQuery as read
        /// when the constructor ran. If a key was added to that NameValueCollection more than once,
        /// the indexer yields its values joined by commas.
        /// </summary>
        private dotNetBar.LogAnalyzeModel logAnalyzeModel;

        #endregion

        #region 第一部分 - 诊断模块函数

        /// <summary>
        /// 构造器-初始化-查找变量-DEFAULT_IP、OPPOSITE_IP
        /// </summary>
        public CommonDiagnostics(LogAnalyzeModel logAnalyzeModel)
        {
            // ListCommand must be set before findLogByVariable runs, because that method reads
            // commands through cmdList.
            this.logAnalyzeModel = logAnalyzeModel;



            ListCommand = logAnalyzeModel.CommandListQuery;
            // findLogByVariable writes static CommonData fields, so building a new instance over a
            // model with a variables section replaces whatever any earlier instance set.
            findLogByVariable();
        }

        /// <summary>
        /// 联系信息:二级里直连接口名称
        /// </summary>
        /// <param name="interWan01">存储联系信息:二级里直连接口名称</param>
        /// <returns>联系信息:二级里直连接口名称</returns>
        public void interWan01(List<string> interWan01)
        {
            //命令集-wan接口
            strcmd = ListCommand["show running-config"];
            if (!String.IsNullOrEmpty(strcmd))
            {
                // (.+) is greedy within one line, so on 'specify interface GigabitEthernet 0/1
                // wan' it captures 'GigabitEthernet 0/1', running up to the last ' wan' on that
                // line; a missing command leaves the list unchanged.
                patten = @"specify interface (.+) wan";
                matches = Regex.Matches(strcmd, patten, RegexOptions.IgnoreCase);
                foreach (Match m in matches)
                {
                    string result = m.Groups[1].Value.Trim();
                    // Contains is case-sensitive, so names differing only in case are both kept,
                    // while names already in the caller's list are skipped.
                    if (!interWan01.Contains(result))
                    {
                        interWan01.Add(result);
                    }
                }
            }
        }

        /// <summary>
        /// 联系信息:拨号接口名称
        /// </summary>
        /// <param name="interWan02">存储联系信息:拨号接口名称</param>
        /// <returns>联系信息:拨号接口名称</returns>
        public void interWan02(List<string> interWan02)
        {
            //命令集-wan接口-拨号接口
            strcmd = ListCommand["show ip interface brief"];
            if (!String.IsNullOrEmpty(strcmd))
            {
                // Every dialer name in the interface table is collected once, in order of first
                // appearance, for example 'dialer 1' then 'dialer 2'; one already in the list is
                // not added again.
                patten = @"(dialer \d+)";
                matches = Regex.Matches(strcmd, patten, RegexOptions.IgnoreCase);
                foreach (Match m in matches)
                {
                    string result = m.Groups[1].Value.Trim();
                    if (!interWan02.Contains(result))
                    {
                        interWan02.Add(result);
                    }
                }

                //NBR设备-拨号后接口
                if (DeviceCommon.Tools.CommonData.SELECT_DIAGNOSTICS_VERSION == DeviceCommon.Tools.CommonData.DIAGNOSTICS_VERSION.NBR11)
                {
                    // Only on NBR11: the leading greedy .* leaves each line's last GigabitEthernet
                    // x/y name (single digits only), and just the final such name in the whole
                    // output is appended, without the duplicate check used for dialers.
                    patten = @".*(GigabitEthernet \d/\d).*";
                    matches = Regex.Matches(strcmd, patten, RegexOptions.IgnoreCase);
                    if (matches.Count > 0)
                    {
                        string result = matches[matches.Count - 1].Groups[1].Value.Trim();
                        interWan02.Add(result);
                    }
                }
            }
        }

        /// <summary>
        /// 联系信息:拨号接口与soure接口对应关系
        /// </summary>
        /// <param name="dgInterWan02">存储联系信息:拨号接口与soure接口对应关系</param>
        /// <returns>联系信息:拨号接口与soure接口对应关系</returns>
        public void dgInterWan02(Dictionary<string, string> dgInterWan02)
        {
            // The local patten hides the field, so the field keeps what the previous method left.
            // (.+) takes the rest of the interface line, then the lazy gap runs to the nearest
            // later pppoe-client line; 'interface GigabitEthernet 0/1' followed by 'pppoe-client
            // dial-pool-number 1' gives key 'dialer 1', value 'GigabitEthernet 0/1'.
            string patten = "interface (.+)[\\s\\S]*?pppoe-client dial-pool-number (\\d+)";
            strcmd = ListCommand["show running-config"];
            if (String.IsNullOrEmpty(strcmd))
            {
                return;
            }
            matches = Regex.Matches(strcmd, patten, RegexOptions.IgnoreCase);
            string key = "";
            string value = "";
            foreach (Match m in matches)
            {
                value = m.Groups[1].Value.Trim(); //value
                key = "dialer " + m.Groups[2].Value.Trim(); //key
                //命令集-路由-拨号接口-source接口存储(有Value的拨号不重复，也不覆盖，有多个拨号可能对应一个backup)

                var exists = dgInterWan02.Keys.Contains(key, StringComparer.OrdinalIgnoreCase);
                // The key test ignores case whatever comparer the dictionary uses, so the first
                // interface seen for a dial pool wins and later ones for the same pool are
                // dropped; this also keeps Add from throwing on a repeated key.
                if (exists)
                {
                    //表示拨号序列已存在,不作相应的操作
                }
                else
                {
                    dgInterWan02.Add(key, value);
                }
            }
        }
        /// <summary>
        /// 联系信息:接口IP
        /// </summary>
        /// <param name="addWan">存储公网ip</param>
        /// <returns>存储公网ip</returns>
        public void addWan(List<string> interWan, List<string> addWan)
        {
            //命令集-接口IP
            strcmd = ListCommand["show ip interface brief"];
            if (!String.IsNullOrEmpty(strcmd))
            {
                foreach (string s in interWan)
                {
                    patten = @s + " *" + @"((?:(?:25[0-5]|2[0-4]\d|((1\d{2})|([1-9]?\d)))\.){3}(?:25[0-5]|2[0-4]\d|((1\d{2})|([1-9]?\d))))";
                    match = Regex.Match(strcmd, patten);
                    // Names with no address add nothing, so positions in addWan need not line up
                    // with positions in interWan.
                    if (match.Success)
                    {
                        //获取对应IP地址
                        addWan.Add(match.Groups[1].Value.Trim());
                    }
                }
            }
        }

        /// <summary>
        /// 联系信息:接口状态ip状态up
        /// </summary>
        /// <param name="interUp">存储接口状态up</param>
        /// <param name="addUp">存储ip状态up</param>
        /// <returns>存储接口状态up和ip状态up</returns>
        public void interUpAndAddUp(List<string> interUp, List<string> addUp, bool status = true)
        {
            //命令集-接口状态up
            strcmd = ListCommand["show ip interface brief"];
            if (!String.IsNullOrEmpty(strcmd))
            {
                // With status false the pattern accepts up or down in both state columns. The
                // default pattern needs "up" somewhere after the yes/no column.
                if (!status)
                {
                    patten = @"(.+)  .+(\d+\.\d+\.\d+\.\d+)/\d+ *(?:yes|no) .+(?:up|down) +(?:up|down) *";
                }
                else
                {
                    patten = @"(.+)  .+ (\d+\.\d+\.\d+\.\d+)/\d+ +(?:yes|no) .+up";
                }
                matches = Regex.Matches(strcmd, patten, RegexOptions.IgnoreCase);
                foreach (Match m in matches)
                {
                    string result1 = m.Groups[1].Value.Trim();
                    if (!interUp.Contains(result1))
                    {
                        interUp.Add(result1);
                    }
                    string result2 = m.Groups[2].Value.Trim();
                    if (!addUp.Contains(result2))
                    {
                        addUp.Add(result2);
                    }
                }
            }
        }

        /// <summary>
        /// 联系信息:LAN
        /// </summary>
        /// <param name="interLanSys">存储L接口</param>
        /// <returns>存储L接口</returns>
        public void interLanSys(List<string> interLanSys)
        {
            //命令集-LAN口-查找L和WAN对应关系
            strcmd = ListCommand["show sys-mode"];
            if (!String.IsNullOrEmpty(strcmd))
            {
                patten = @"LAN:(.+)";
                matches = Regex.Matches(strcmd, patten, RegexOptions.IgnoreCase);
                foreach (Match m in matches)
                {
                    // Each LAN: line yields every GigabitEthernet or dialer name on it,
                    // subinterface numbers after a dot included, and all are appended without a
                    // duplicate check.
                    patten = @"(GigabitEthernet \d+\.*/\d+\.*\d*|dialer \d+)";
                    MatchCollection m1 = Regex.Matches(m.Value, patten, RegexOptions.IgnoreCase);
                    foreach (Match m2 in m1)
                    {
                        interLanSys.Add(m2.Groups[1].Value.Trim());
                    }
                }
            }
        }

        /// <summary>
        /// 本机IP
        /// </summary>
        /// <returns>计算机IP</returns>
        public string localPCGate()
        {
            //命令集-计算机IP与计算机Mac
            strcmd = ListCommand["route print"];
            string PCGate = "";//局域网网关地址
            if (!String.IsNullOrEmpty(strcmd))
            {
                // Anchored on the Chinese section heading, the pattern skips the next line and
                // takes the third dotted value on the first row below it; the dots are unescaped,
                // so they match any character. Returns "" when the command or section is absent.
                patten = @"永久路由: *\r?\n.+\r?\n *\d+.\d+.\d+.\d+ *\d+.\d+.\d+.\d+ *(\d+.\d+.\d+.\d+)";
                match = Regex.Match(strcmd, patten);
                if (match.Success)
                {
                    PCGate = match.Groups[1].Value.Trim();
                }
            }
            return PCGate;
        }

        /// <summary>
        /// 本机Mac
        /// </summary>
        /// <param name="PCGate">计算机IP</param>
        /// <returns>计算机Mac</returns>
        public string localPCMac(string PCGate)
        {
            //命令集-计算机IP与计算机Mac
            strcmd = ListCommand["ipconfig/all"];
            string PCMac = "";//物理地址
            if (!String.IsNullOrEmpty(strcmd))
            {
                // The greedy prefix pushes the capture to the last hyphenated MAC that still has
                // PCGate somewhere after it, so with one occurrence of the address it is the MAC
                // nearest before it. PCGate is inserted as regex text, and an empty PCGate lets
                // the last MAC in the whole output win.
                patten = @"[\s\S]*(" + @"[A-Fa-f0-9][A-Fa-f0-9]-[A-Fa-f0-9][A-Fa-f0-9]-[A-Fa-f0-9][A-Fa-f0-9]-[A-Fa-f0-9][A-Fa-f0-9]-[A-Fa-f0-9][A-Fa-f0-9]-[A-Fa-f0-9][A-Fa-f0-9]" + @")[\s\S]*?" + PCGate;
                match = Regex.Match(strcmd, patten);
                if (match.Success)
                {
                    PCMac = match.Groups[1].Value.Trim();
                    // Only the form converted by dotNetBar.Util.macXToMacH is returned; without a
                    // match the result stays "".
                    PCMac = dotNetBar.Util.macXToMacH(PCMac);
                }
            }
            return PCMac;
        }

        /// <summary>
        /// 路由下一跳地址
        /// </summary>
        /// <param name="routeGate">存储下一跳地址</param>
        /// <returns>下一跳地址</returns>
        public void routeGate(List<string> routeGate)
        {
            //命令集-路由下一跳地址
            strcmd = ListCommand["show ip route"];
            if (!String.IsNullOrEmpty(strcmd))
            {
                //匹配路由的Gateway
                patten = @"S* 0.0.0.0/0[\s\S]*?\r?\n[\w\W] ";
                match = Regex.Match(strcmd, patten);
                if (match.Success)
                {
                    patten = @"via (\d+\.\d+\.\d+\.\d+)";
                    matches = Regex.Matches(match.Value, patten);
                    foreach (Match m in matches)
                    {
                        routeGate.Add(m.Groups[1].Value.Trim());
                    }
                }
            }
        }

        /// <summary>
        /// 查找PC本地的DNS地址
        /// </summary>
        /// <param name="PCGate">计算机IP</param>
        /// <param name="pcDns1">PC本地的DNS地址1</param>
        /// <param name="pcDns2">PC本地的DNS地址2</param>
        /// <param name="pcDns3">PC本地的DNS地址3-默认114</param>
        /// <returns>PC本地的DNS地址</returns>
        public void pcDns(string PCGate, ref string pcDns1, ref string pcDns2, ref string pcDns3)
        {
            //ipconfig /all-PC本地的DNS地址1，PC本地的DNS地址2，PC本地的DNS地址3-默认114
            strcmd = ListCommand["ipconfig/all"];
            if (!String.IsNullOrEmpty(strcmd))
            {
                // The greedy gap runs from PCGate to the last DNS label in the output, and the
                // lazy group stops at the next ' :', so the span ends with the address list under
                // that label.
                patten = PCGate + @"[\s\S]*DNS 服务器.*?:([\s\S]*?) :";
                match = Regex.Match(strcmd, patten);
                if (match.Success)
                {
                    patten = @"(" + @"((?:(?:25[0-5]|2[0-4]\d|((1\d{2})|([1-9]?\d)))\.){3}(?:25[0-5]|2[0-4]\d|((1\d{2})|([1-9]?\d))))" + @")";
                    matches = Regex.Matches(match.Value, patten);
                    // The span starts with PCGate, which is itself found as address 0 when it is a
                    // dotted address; only matches 1 and 2 are kept, in pcDns1 and pcDns2, and any
                    // further ones are ignored.
                    for (int g = 0; g < matches.Count; g++)
                    {
                        if (g == 1)
                        {
                            pcDns1 = matches[g].Value;
                        }
                        if (g == 2)
                        {
                            pcDns2 = matches[g].Value;
                        }
                    }
                    // pcDns1 and pcDns2 must not be null here, since Equals is called on them;
                    // pcDns3 receives the fallback only when neither already holds it, and
                    // otherwise keeps the caller's value.
                    if (!pcDns1.Equals("114.114.114.114") && !pcDns2.Equals("114.114.114.114"))
                    {
                        pcDns3 = "114.114.114.114";
                    }
                }
            }
        }

        /// <summary>
        /// 匹配Ping统计包丢包率
        /// </summary>
        /// <param name="pcm">模型</param>
        /// <param name="logText">匹配的文本</param>
        public void pingCount(ref PingCountModel pcm, string logText)
        {
            //命令集-'ping 网关 -n 10'内容-匹配ping统计包
            //命令集-'ping 114.114.114.114 -n 10'内容-匹配ping统计包
            if (!String.IsNullOrEmpty(pcm.pingIP))
            {
                // pingIP goes in as regex text and the Chinese labels must match the ping output
                // exactly. The groups are the loss text (rest of that line), then minimum, maximum
                // and average times without 'ms'.
                patten = pcm.pingIP + @" *的 Ping 统计信息:\r?\n    *数据包: 已发送 = \d+，已接收 = \d+，丢失 = (.+)[\s\S]*?最短 = (.+?) *ms，最长 = *(.+?) *ms，平均 = (.+?) *ms";
                match = Regex.Match(logText, patten);
                if (match.Success)
                {
                    pcm.pcGatewayLost = match.Groups[1].Value.Trim();
                    pcm.pcGatewayMin = match.Groups[2].Value.Trim();
                    pcm.pcGatewayMax = match.Groups[3].Value.Trim();
                    pcm.pcGatewayAverage = match.Groups[4].Value.Trim();
                    return;
                }
            }
            // Reached when pingIP is empty or the statistics block is absent: the caller's
            // reference is cleared, so callers must check pcm for null afterwards. A null pcm on
            // entry throws before this point.
            pcm = null;
        }

        /// <summary>
        /// 根据简称或全称获取InterfaceModel
        /// </summary>
        /// <param name="list">集合</param>
        /// <param name="strname">简称或全称</param>
        /// <param name="isFullname">true全称(默认) false简称</param>
        /// <returns>相应接口的模型实体</returns>
        private static InterfaceModel HasThisSimpleName(List<InterfaceModel> list, string strname, bool isFullname = true)
        {
            // Linear search where the first entry whose chosen name equals strname, ignoring case
            // under the current culture, wins; null comes back when none does or the list is
            // empty.
            InterfaceModel interfaceModel = null;
            foreach (InterfaceModel item in list)
            {
                string temstr = "";
                //接口的全称
                if (isFullname)
                {
                    temstr = item.InterfaceName;
                }
                //接口的简称
                else
                {
                    temstr = item.SimpleName;
                }

                if (String.Equals(temstr, strname, StringComparison.CurrentCultureIgnoreCase))
                {
                    interfaceModel = item;
                    break;
                }
            }
            return interfaceModel;
        }

        /// <summary>
        /// 0-根据日志类型内容筛选-单独出现
        /// </summary>
        /// <param name="strcmd">内容</param>
        /// <param name="applicationType">筛选</param>
        /// <param name="application">应用内容-数字</param>
        /// <param name="Upload">上传频率</param>
        /// <param name="Download">下载频率</param>
        public void appByType(string strcmd, string[] applicationType, List<string> application, List<string> Upload, List<string> Download)
        {
            //匹配分流统计-7个一组 Application-type Application-name Service-type Uplink-rate Downlink-rate Uplink-bytes Downlink-bytes
            patten = @"Application-type.*\r?\n.+\r?\n.+(\r?\n.+\r?\n.+\r?\n.+)(\r?\n.+\r?\n.+\r?\n.+)(\r?\n.+\r?\n.+\r?\n.+)";
            // The header line is followed by two skipped lines, then three groups of three lines
            // each; with fewer than eleven lines after the header nothing is added, and records
            // beyond the third are never read.
            Match match1 = Regex.Match(strcmd, patten);
            if (match1.Success)
            {
                //匹配分流统计-Application-type Application-name Service-type Uplink-rate Downlink-rate
                patten = @"(\S+)   +(\S+)  +(\S+) *\r?\n(\S+)   +(\S+)  +(\S+)  +(\S+) *\r?\n(\S+)   +(\S+)  +(\S+)  +(\S+)";
                for (int m1i = 1; m1i <= 3; m1i++)
                {
                    // In a record, line one gives groups 1 to 3 and line two gives 4 and 5: group
                    // 3 is tested against the filter, while groups 1, 4 and 5 are appended.
                    // Columns need three or more spaces after the first token and two or more
                    // after later ones.
                    Match match2 = Regex.Match(match1.Groups[m1i].Value, patten);
                    if (match2.Success)
                    {
                        // The loop does not stop at the first hit, so a type listed twice in
                        // applicationType adds the record twice; any null output list is just
                        // skipped.
                        for (int i = 0; i < applicationType.Length; i++)
                        {
                            if (match2.Groups[3].Value.Trim().Equals(applicationType[i]))
                            {
                                if (application != null)
                                {
                                    //获取应用类型筛选后的应用
                                    application.Add(match2.Groups[1].Value.Trim());
                                }
                                if (Upload != null)
                                {
                                    //获取应用类型筛选后的上传
                                    Upload.Add(match2.Groups[4].Value.Trim());
                                }
                                if (Download != null)
                                {
                                    //获取应用类型筛选后的下载
                                    Download.Add(match2.Groups[5].Value.Trim());
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 0-根据日志类型内容筛选-单独出现-排除
        /// </summary>
        /// <param name="strcmd">内容</param>
        /// <param name="applicationType">筛选</param>
        /// <param name="application">应用内容-数字</param>
        /// <param name="Upload">上传频率</param>
        /// <param name="Download">下载频率</param>
        public void appByTypeIsNot(string strcmd, string[] applicationType, List<string> application, List<string> Upload, List<string> Download)
        {
            //匹配分流统计-7个一组 Application-type Application-name Service-type Uplink-rate Downlink-rate Uplink-bytes Downlink-bytes
            patten = @"Application-type.*\r?\n.+\r?\n.+(\r?\n.+\r?\n.+\r?\n.+)(\r?\n.+\r?\n.+\r?\n.+)(\r?\n.+\r?\n.+\r?\n.+)";
            Match match1 = Regex.Match(strcmd, patten);
            if (match1.Success)
            {
                //匹配分流统计-Application-type Application-name Service-type Uplink-rate Downlink-rate
                patten = @"(\S+)   +(\S+)  +(\S+) *\r?\n(\S+)   +(\S+)  +(\S+)  +(\S+) *\r?\n(\S+)   +(\S+)  +(\S+)  +(\S+)";
                for (int m1i = 1; m1i <= 3; m1i++)
                {
                    Match match2 = Regex.Match(match1.Groups[m1i].Value, patten);
                    if (match2.Success)
                    {
                        //不存在
                        bool isExist = false;
                        for (int i = 0; i < applicationType.Length; i++)
                        {
                            // Unlike appByType, the exclusion tests group 2, the second token of
                            // the record's first line, and a record is appended only when it
                            // equals none of the listed values; an empty applicationType lets
                            // every record through.
                            if (match2.Groups[2].Value.Trim().Equals(applicationType[i]))
                            {
                                //表示内容中是包含的
                                isExist = true;
                            }
                        }
                        //防止判定相同
                        if (!isExist)
                        {
                            //表示内容中是不包含的
                            if (application != null)
                            {
                                application.Add(match2.Groups[1].Value.Trim());
                            }
                            if (Upload != null)
                            {
                                Upload.Add(match2.Groups[4].Value.Trim());
                            }
                            if (Download != null)
                            {
                                Download.Add(match2.Groups[5].Value.Trim());
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 根据列名获取该列的值，存入列表
        /// </summary>
        /// <param name="tableText">表文本</param>
        /// <param name="colNum">列数</param>
        /// <param name="colName">列名</param>
        /// <param name="colList">列值</param>
        public void tableColByColName(string tableText, int colNum, string colName, List<string> colList)
        {
            patten = @"(\S+)";
            // For colNum 3 the pattern is (\S+) then two column groups, each one or more spaces
            // and a token not starting with '(' plus any attached '(...)' parts, so a cell like
            // 'up (admin)' stays one column. The trailing * makes the last group optional, and no
            // part matches a line break, so each match stays on one line.
            for (int i = 0; i < colNum - 1; i++)
            {
                patten += @"  *((?!\()\S+ *(?:\(\S+\))*)";
            }
            patten += @"*";
            matches = Regex.Matches(tableText, patten);
            int indexCol = 0;//列坐标
            for (int i = 0; i < matches.Count; i++)
            {
                Match m = matches[i];
                //列名
                if (i == 0)
                {
                    // The first match is taken as the header row, so tableText must begin at the
                    // header. If colName is not found, indexCol stays 0 and every later row
                    // contributes its whole matched text.
                    for (int j = 1; j <= m.Groups.Count; j++)
                    {
                        if (m.Groups[j].Value.Trim().Equals(colName))
                        {
                            indexCol = j;
                            break;
                        }
                    }
                }
                else
                {
                    colList.Add(m.Groups[indexCol].Value.Trim());
                }
            }
        }

        /// <summary>
        /// 根据列坐标获取该列的值，存入列表
        /// </summary>
        /// <param name="tableText">表文本</param>
        /// <param name="colNum">列数</param>
        /// <param name="colIndex">列坐标</param>
        /// <param name="colList">列值</param>
        public void tableColByColIndex(string tableText, int colNum, int colIndex, List<string> colList)
        {
            patten = @"(\S+)";
            for (int i = 0; i < colNum - 1; i++)
            {
                patten += @"  *((?!\()\S+ *(?:\(\S+\))*)";
            }
            patten += @"*";
            matches = Regex.Matches(tableText, patten);
            for (int i = 0; i < matches.Count; i++)
            {
                Match m = matches[i];
                // colIndex counts from 1, since group 0 is the whole row; every match, header
                // included, is appended, and an index above colNum adds empty strings.
                colList.Add(m.Groups[colIndex].Value.Trim());
            }
        }

        /// <summary>
        /// 从起始文本开始按列拆分表格
        /// </summary>
        /// <param name="startStr">起始文本</param>
        /// <param name="tableText">表文本</param>
        /// <param name="colNum">列数</param>
        /// <returns>n*colNum数组集合</returns>
        public List<string[]> tableOperate(string startStr, string tableText, int colNum)
        {
            List<string[]> listStr = new List<string[]>();
            // startStr is used as regex text; the table runs from its first occurrence to the end
            // of the text, and an empty list comes back when it is absent.
            patten = startStr + @"[\s\S]*";
            match = Regex.Match(tableText, patten);
            if (match.Success)
            {
                patten = @"(\S+)";
                for (int i = 0; i < colNum - 1; i++)
                {
                    patten += @" +(\S+)";
                }
                // Matches cannot cross line breaks, because neither " +" nor \S+ matches one, so
                // tokens are taken in runs of colNum on each line. Fewer tokens on a line can
                // leave a short run unmatched.
                matches = Regex.Matches(match.Value, patten);
                for (int i = 0; i < matches.Count; i++)
                {
                    Match m = matches[i];
                    // Each row array holds exactly colNum tokens; 'Gi0/1 up 100' with colNum 3
                    // gives ['Gi0/1', 'up', '100'].
                    string[] eachColStr = new string[colNum];
                    for (int j = 0; j < colNum; j++)
                    {
                        eachColStr[j] = m.Groups[j + 1].Value.Trim();
                    }
                    listStr.Add(eachColStr);
                }
            }
            return listStr;
        }

        /// <summary>
        /// 查找宽带账号在RouteOS中的IP MAC绑定情况
        /// </summary>
        /// <param name="userName">宽带账号</param>
        /// <returns>宽带账号在RouteOS中的IP MAC绑定情况</returns>
        public string ipHostMac(string userName)
        {
            string ipHostMac = "";
            strcmd = ListCommand["show running-config"];
            if (String.IsNullOrEmpty(strcmd))
            {
                return ipHostMac;
            }
            // userName goes in as regex text with optional double quotes on either side, followed
            // by one token and a '/' that may also be quoted; this form needs the line to end
            // right after the ip-host value.
            patten = @"subscriber static name ((?:" + @"""" + @")*" + userName + @"(?:" + @"""" + @")*) \S+ (?:" + @"""" + @")*/(?:" + @"""" + @")* ip-host (\S+) *\r?\n";
            Match match = Regex.Match(strcmd, patten);
            if (match.Success)
            {
                ipHostMac = match.Groups[2].Value;
            }
            // Matches only when mac follows the '/' directly; a hit here replaces whatever the
            // first pattern stored.
            patten = @"subscriber static name ((?:" + @"""" + @")*" + userName + @"(?:" + @"""" + @")*) \S+ (?:" + @"""" + @")*/(?:" + @"""" + @")* mac (\S+)";
            match = Regex.Match(strcmd, patten);
            if (match.Success)
            {
                ipHostMac = match.Groups[2].Value;
            }
            patten = @"subscriber static name ((?:" + @"""" + @")*" + userName + @"(?:" + @"""" + @")*) \S+ (?:" + @"""" + @")*/(?:" + @"""" + @")* ip-host (\S+) mac (\S+)";
            match = Regex.Match(strcmd, patten);
            if (match.Success)
            {
                // When both ip-host and mac appear on one line, the first pattern has not stored
                // the host: it ended with \r?\n, so it only matches when mac is absent. This makes
                // the two forms exclusive.
                ipHostMac += match.Groups[2].Value;
                ipHostMac += "、" + match.Groups[3].Value;
            }
            if (!String.IsNullOrEmpty(ipHostMac))
            {
                ipHostMac = "(" + ipHostMac + ")";
            }
            return ipHostMac;
        }





        /// <summary>
        /// 将IP地址装换成为数字
        /// </summary>
        /// <param name="ip">IP字符串</param>
        /// <returns>数字</returns>
        public long IpToNumber(string ip)
        {
            string[] arr = ip.Split('.');
            return 16777216L * long.Parse(arr[0]) + 65536L * long.Parse(arr[1]) + 256L * long.Parse(arr[2]) + long.Parse(arr[3]);
        }



        /// <summary>
        /// 判断是否是内网IP
        /// </summary>
        /// <param name="ip">IP</param>
        /// <returns>true内网IP</returns>
        public bool IsPrivateIp(string ip)
        {
            long ipNumber = IpToNumber(ip);//所所查ＩＰ

            long classAMin = IpToNumber("10.0.0.0");//A类开始
            long classAMax = IpToNumber("10.255.255.255");//A类结束
            long classBMin = IpToNumber("172.16.0.0");//B类开始
            long classBMax = IpToNumber("172.31.255.255");//B类结束
            long classCMin = IpToNumber("192.168.0.0");//C类开始
            long classCMax = IpToNumber("192.168.255.255");//C类结束

            long classDMin = IpToNumber("100.0.0.0");//D类开始
            long classDMax = IpToNumber("100.255.255.255");//D类结束
            long classEMin = IpToNumber("232.0.0.0");//E类开始
            long classEMax = IpToNumber("233.255.255.255");//E类结束

            return (classAMin <= ipNumber && ipNumber <= classAMax)
                || (classBMin <= ipNumber && ipNumber <= classBMax)
                || (classCMin <= ipNumber && ipNumber <= classCMax)
                || (classDMin <= ipNumber && ipNumber <= classDMax)
                || (classEMin <= ipNumber && ipNumber <= classEMax);
        }

        /// <summary>
        /// 根据isp编码获取ISP名称(电信 联通 移动 教育网)
        /// </summary>
        /// <param name="p_ispCode">isp编码</param>
        /// <returns>ISP名称</returns>
        public string GetISPName(string p_ispCode)
        {
            // Unknown codes, differently cased ones included, come back unchanged; ispConvert
            // below maps the same codes but returns "" for anything else.
            string ispName = p_ispCode;
            switch (p_ispCode)
            {
                case "cnii": ispName = "电信"; break;
                case "cnc": ispName = "联通"; break;
                case "cmcc": ispName = "移动"; break;
                case "cernet": ispName = "教育网"; break;
            }
            return ispName;
        }

        #endregion

        #region 第二部分 - 特殊处理

        /// <summary>
        /// 0-列表转字符串
        /// </summary>
        /// <param name="list">列表</param>
        /// <returns>字符串</returns>
        public string listConverToString(List<string> list)
        {
            // An empty list gives ""; TrimEnd also strips separators that ended the last element,
            // and a null list throws.
            return string.Join("、", list.ToArray()).TrimEnd('、');
        }

        /// <summary>
        /// 0-LIST转成匹配Regex格式
        /// </summary>
        /// <param name="list">LIST列表</param>
        /// <returns>(?:内容)的正则表达式</returns>
        public string listConverToRegex(List<string> list, List<string> list2 = null)
        {
            string result = "NoData";
            if (list != null)
            {
                if (list2 != null)
                {
                    // AddRange changes the caller's list, so list2's items remain in list after
                    // the call.
                    list.AddRange(list2);
                }
                if (list.Count > 0)
                {
                    // Trace: ['a', 'b'] becomes '(?:a)|(?:b)'. Items are not escaped, so they act
                    // as regex; a null or empty list yields the literal 'NoData', which matches
                    // only text containing that word.
                    result = string.Join(@")|(?:", list.ToArray());
                    result = @"(?:" + result + @")";
                }
            }
            return result;
        }

        /// <summary>-码流转换Kbps
        /// 
        /// </summary>
        /// <param name="appDownFlowInterUnKey">名称列表</param>
        /// <param name="numAppDownFlowInterUnKey">码流数值列表</param>
        /// <returns>码流Kbps字符串</returns>
        public string listKbps(List<string> appDownFlowInterUnKey, List<string> numAppDownFlowInterUnKey)
        {
            string result = "";
            for (int i = 0; i < appDownFlowInterUnKey.Count; i++)
            {
                //换整个建议为汉字，值为英文
                result += appDownFlowInterUnKey[i] + "(" + (float.Parse(numAppDownFlowInterUnKey[i])) / 1000 + "Kbps)" + "、";
            }
            result = result.TrimEnd('、');
            return result;
        }

        /// <summary>-流量转换MB
        /// 
        /// </summary>
        /// <param name="appDownFlowInterUnKey">名称列表</param>
        /// <param name="numAppDownFlowInterUnKey">流量数值列表</param>
        /// <returns>流量MB字符串</returns>
        public string listMB(List<string> appDownFlowInterUnKey, List<string> numAppDownFlowInterUnKey)
        {
            string result = "";
            for (int i = 0; i < appDownFlowInterUnKey.Count; i++)
            {
                //换整个建议为汉字，值为英文
                result += appDownFlowInterUnKey[i] + "(" + (float.Parse(numAppDownFlowInterUnKey[i])) / 1000000 + "Mb)" + "、";
            }
            result = result.TrimEnd('、');
            return result;
        }

        /// <summary>-括号内容转换(当需要建议用到括号里的内容时，用List<List<string>>,)
        /// 
        /// </summary>
        /// <param name="list">名称列表</param>
        /// <param name="bracketList">括号内容列表</param>
        /// <returns>括号内容转换字符串</returns>
        public string listBracket(List<string> list, List<string> bracketList)
        {
            string result = "";
            for (int i = 0; i < list.Count; i++)
            {
                //换整个建议为汉字，值为英文
                result += list[i] + "(" + bracketList[i] + ")" + "、";
            }
            result = result.TrimEnd('、');
            return result;
        }

        #endregion

        #region 第三部分 - 获取变量

        /// <summary>
        /// 获取最后一个wan接口
        /// </summary>
        /// <returns>最后一个wan接口</returns>
        public string showZ()
        {
            string z = "";
            strcmd = ListCommand["show ip interface brief"];
            if (!string.IsNullOrEmpty(strcmd))
            {
                // The leading greedy .* leaves each line's last GigabitEthernet name,
                // subinterfaces included, and the final line's hit is returned; with rows for 0/0
                // then 0/1 the result is 'GigabitEthernet 0/1'.
                patten = @".*((?:GigabitEthernet \d+/\d+\.*\d*)).*";
                matches = Regex.Matches(strcmd, patten, RegexOptions.IgnoreCase);
                if (matches.Count > 0)
                {
                    z = matches[matches.Count - 1].Groups[1].Value.Trim();
                }
            }
            return z;
        }

        #endregion

        #region 第四部分 - 建议模块函数

        /// <summary>
        /// 1-获取P包与丢包信息
        /// </summary>
        /// <param name="m">表格的内容</param>
        /// <param name="rowName">表头名称</param>
        /// <returns>
        /// P包=0065(0 dropped)
        /// rateP=存储值65
        /// rateD=存储值0</returns>
        public void ratePAndRateD(Match m, string rowName, ref int rateP, ref int rateD)
        {
            // rowName must start a line after a line break, so it cannot sit on the first line of
            // m, and is inserted as regex text. For rowName 'Rx' and a row 'Rx 12(3 dropped)',
            // rateP becomes 12 and rateD 3; with no match both keep the caller's values, and
            // numbers beyond int range throw OverflowException.
            patten = @"\r?\n" + rowName + " +(\\d+)\\((\\d+) dropped\\)";
            match = Regex.Match(m.Value, patten);
            if (match.Success)
            {
                rateP = Convert.ToInt32(match.Groups[1].Value.Trim());
                rateD = Convert.ToInt32(match.Groups[2].Value.Trim());
            }
        }

        /// <summary>
        /// 2-获取Wan、LanSpeed,Duplex,noBuffer,crc
        /// </summary>
        /// <param name="wanSpeed">wan口速率</param>
        /// <param name="wanDuplex">wan口全双工</param>
        /// <param name="wanNoBuffer">wan口buffer</param>
        /// <param name="wanCrc">wan口crc</param>  
        /// <param name="lanNumber">lan口数字</param>
        /// <returns>拼接好的字符串</returns>
        public string LanSpeedAndLanDuplexAndLanNobufferAndLancrc(int lanSpeed, string lanDuplex, int lanNoBuffer, int LanCrc, int lanNumber = -1)
        {
            string result = "";
            // -1 marks an unknown value in every check. Speed 100, duplex 'half', noBuffer 0, CRC
            // 5 and lanNumber 2 give the speed phrase prefixed by 'LAN2', then the half-duplex and
            // CRC phrases; the LAN prefix appears only with the speed part, and the trailing comma
            // is left for the caller.
            if (lanSpeed != -1 && lanSpeed != 1000)
            {
                if (lanNumber != -1)
                {
                    result += "LAN" + lanNumber;
                }
                result += "当前速率为" + lanSpeed + "M,";
            }
            if (!String.IsNullOrEmpty(lanDuplex) && !lanDuplex.ToLower().Equals("full"))
            {
                result += "半双工,";
            }
            if (lanNoBuffer != -1 && lanNoBuffer != 0)
            {
                result += "有" + lanNoBuffer + "个no buffer,";
            }
            if (LanCrc != -1 && LanCrc != 0)
            {
                result += "有" + LanCrc + "个CRC报错,";
            }
            return result;
        }

        /// <summary>
        /// 将流模板转换成中文名称
        /// </summary>
        /// <param name="flowTemplate">流模板</param>
        /// <returns>中文</returns>
        public string flowTemplateConvert(List<string> flowTemplate)
        {
            string result = "";
            foreach (string item in flowTemplate)
            {
                // Matching is exact and case-sensitive; codes outside the five known templates add
                // nothing, so a list of only unknown codes returns "".
                switch (item)
                {
                    case "tpl-ibar": result += "游戏优先（网吧）、"; break;
                    case "tpl-SMEs": result += "保证办公应用（企业）、"; break;
                    case "tpl-hotel": result += "保证上网和游戏（酒店）、"; break;
                    case "tpl-school": result += "扼制P2P/视频（普教）、"; break;
                    case "tpl-college": result += "基于用户分配带宽（高校）、"; break;
                }
            }
            result = result.TrimEnd('、');
            return result;
        }

        /// <summary>
        /// 将ISP转换成中文名称
        /// </summary>
        /// <param name="isp">isp</param>
        /// <returns>中文</returns>
        public string ispConvert(string isp)
        {
            // Null or unknown input returns "", unlike GetISPName, which echoes the code.
            switch (isp)
            {
                case "cnii": return "电信";
                case "cnc": return "联通";
                case "cmcc": return "移动";
                case "cernet": return "教育网";
                default: return "";
            }
        }

        /// <summary>
        /// 故障时段：前端PC机访问DNS服务器的LAN口
        /// </summary>
        /// <param name="PCIP">计算机IP</param>
        /// <param name="troubleLAN">故障时的LAN口</param>
        /// <returns>故障时的LAN口</returns>
        public void troubleLAN(string PCIP, List<string> troubleLAN)
        {
            //命令集-故障时段-前端PC机访问DNS服务器的LAN口
            strcmd = ListCommand["show ip route " + PCIP];
            // The entry is read under the exact key 'show ip route ' plus PCIP; interfaces of
            // connected routes are added directly.
            if (!String.IsNullOrEmpty(strcmd))
            {
                patten = @"via (GigabitEthernet \d+\.*/\d+\.*\d*|dialer \d+), generated by ""connected""";
                matches = Regex.Matches(strcmd, patten);
                foreach (Match m in matches)
                {
                    troubleLAN.Add(m.Groups[1].Value.Trim());//获取接口
                }
                // strcmd and matches are reassigned inside this loop while it runs.
                patten = @"\*(\d+\.\d+\.\d+\.\d+), generated by ""static""";
                matches = Regex.Matches(strcmd, patten);
                // Each static next hop marked with '*' is resolved through its own 'show ip route'
                // entry; foreach keeps the collection it started with, so reassigning matches
                // inside does not change which next hops are visited. Nothing is deduplicated
                // across the two passes.
                foreach (Match m in matches)
                {
                    strcmd = ListCommand["show ip route " + m.Groups[1].Value.Trim()];//获取接口
                    if (!String.IsNullOrEmpty(strcmd))
                    {
                        patten = @"via (GigabitEthernet \d+\.*/\d+\.*\d*|dialer \d+)";
                        matches = Regex.Matches(strcmd, patten);
                        foreach (Match m2 in matches)
                        {
                            troubleLAN.Add(m2.Groups[1].Value.Trim());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 判断是否递增
        /// </summary>
        /// <param name="list">列表</param>
        /// <returns>true表示非全零且递增</returns>
        public bool incList(List<int> list)
        {
            // An empty list also counts as all zeros, so both cases return false. Equal neighbours
            // pass: [0, 3, 3, 7] gives true, [5, 2] gives false.
            bool isZero = list.Where(t => t == 0).Select(t => t).Count() == list.Count;
            if (list.Count > 0 && !isZero)
            {
                for (int i = 0; i < list.Count - 1; i++)
                {
                    if (list[i] > list[i + 1])
                    {
                        return false;
                    }
                }
            }
            else
            {
                return false;
            }
            return true;

        }

        #endregion

        #region 第六部分 - 简单判断和共用

        /// <summary>
        /// 批量简单判断命令集是否存在
        /// </summary>
        public void findLogByVariable()
        {
            //查找变量
            string logText = cmdList("-数据信息-");
            if (!String.IsNullOrEmpty(logText))
            {
                // VARIABLE_SEPARATOR sits between name and value as regex text; (.+) stops at the
                // line end and Trim drops a trailing \r. A missing variable resets its field to
                // "", but when the whole section is absent every field keeps its earlier value.
                string patten = "DEFAULT_IP" + CommonData.VARIABLE_SEPARATOR + @"(.+)";
                match = Regex.Match(logText, patten);
                if (match.Success)
                {
                    CommonData.DEFAULT_IP = match.Groups[1].Value.Trim();
                }
                else
                {
                    CommonData.DEFAULT_IP = "";
                }

                patten = "OPPOSITE_IP" + CommonData.VARIABLE_SEPARATOR + @"(.+)";
                match = Regex.Match(logText, patten);
                if (match.Success)
                {
                    CommonData.OPPOSITE_IP = match.Groups[1].Value.Trim();
                }
                else
                {
                    CommonData.OPPOSITE_IP = "";
                }

                patten = "TROUBLE_IP" + CommonData.VARIABLE_SEPARATOR + @"(.+)";
                match = Regex.Match(logText, patten);
                if (match.Success)
                {
                    CommonData.TROUBLE_IP = match.Groups[1].Value.Trim();
                }
                else
                {
                    CommonData.TROUBLE_IP = "";
                    // Fallback for TROUBLE_IP, read only when it is missing: a 'PCIP' label
                    // followed by a single space; if neither exists the field stays "".
                    patten = "PCIP" + @" (.+)";
                    match = Regex.Match(logText, patten);
                    if (match.Success)
                    {
                        CommonData.TROUBLE_IP = match.Groups[1].Value.Trim();
                    }
                }

                patten = "TROUBLE_MAC" + CommonData.VARIABLE_SEPARATOR + @"(.+)";
                match = Regex.Match(logText, patten);
                if (match.Success)
                {
                    CommonData.TROUBLE_MAC = match.Groups[1].Value.Trim();
                }
                else
                {
                    CommonData.TROUBLE_MAC = "";
                }
            }
        }

        /// <summary>
        /// 批量处理命令集
        /// </summary>
        /// <param name="cmd">查找的命令</param>
        /// <returns>结果</returns>
        public string cmdList(string cmd)
        {
            // Turns the null a NameValueCollection returns for a missing key into "", so callers
            // need no null check.
            string result = ListCommand[cmd];
            if (!String.IsNullOrEmpty(result))
            {
                return result;
            }
            else
            {
                return "";
            }
        }

        #endregion
    }
}
