/*
 * Turns a decoded device log into report data. GetLogAnalyzeModelByPath reads and decodes the
 * file. GetLogAnalyzeModelByText then learns the prompt heads, cuts the log into a
 * command-to-output collection with ListAllCommand, and feeds that collection to
 * GetInterfaceReport and GetLogDetail. Most reads of command output go back through
 * GetCommandReturn, which finds an entry by exact or partial command name. Interface work runs in
 * a fixed order: rows from the brief table, then bandwidth, then per-interface counters averaged
 * over samples, and last the PPPoE merge, which copies values the earlier steps filled. The prompt
 * list lives in the static CommonData.CMD_HEAD_LIST and grows with each log read.
 */
using DeviceCommon;
using DeviceCommon.Tools;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace dotNetBar
{
    /// <summary>
    /// 解析路由器日志，生成报表数据结构
    /// </summary>
    public class LogAnalyze
    {
        /// <summary>
        /// 根据解码后的日志文本拆分将指令集中显示
        /// </summary>
        /// <returns></returns>
        static private NameValueCollection ListAllCommand(string logText, List<string> listhead)
        {
            //根据行分割文本
            string[] txtlines = logText.Split(new string[] { "\r\n" }, StringSplitOptions.None);
            // The first entry, under the key "-全部命令-", holds the whole log joined again with CRLF.
            // It is added before anything else, so it sits at index 0 of AllKeys, which
            // GetCommandReturn's exact-match test passes over.
            NameValueCollection nvc = new NameValueCollection();
            System.Text.StringBuilder sb = new System.Text.StringBuilder();//每一个结尾
            nvc.Add("-全部命令-", string.Join("\r\n", txtlines));

            DeviceCommon.LogDeal.findLogModule(logText,nvc);//调用公共指令提取
            // name stays empty until the first command line. Lines before it are collected into sb
            // but never stored, because addCmdToNvc ignores an empty key.
            string name = "";//每一个开始
            string head = "";//文件类型头
            // Each line either opens a new block, storing the previous block under its name, or is
            // added to the block that is open.
            foreach (string ln in txtlines)
            {
                // The order of listhead decides which head wins when a line contains several of
                // them.
                foreach (string hd in listhead)
                {
                    if (ln.Contains(hd))
                    {
                        head = hd;
                        break;
                    }
                }

                // head is not reset between lines and can still hold the value from an earlier
                // line, so Contains is checked again here. A line with no known head just joins
                // the current block.
                if (!string.IsNullOrEmpty(head) && ln.Contains(head))//发现命令
                {
                    if (head.Equals(">"))  //简单处理命令行提示符
                    {
                        // Needs two backslashes, some text, then '>'. The greedy .+ stops at the
                        // last '>', so a line like \\pc\share>ipconfig /all opens a block named
                        // "ipconfig /all". Lines with '>' but no such prefix stay inside the
                        // current block.
                        string pattern = @"\\\\.+>(.+)";
                        Match mt = Regex.Match(ln, pattern);
                        if (mt.Success)
                        {
                            addCmdToNvc(name, sb, nvc); //添加上一条命令到nvc中
                            name = mt.Groups[1].Value.Trim();
                            sb.Remove(0, sb.Length);
                        }
                    }
                    else if (head.Equals("正在 Ping "))  //处理电脑Ping的输出
                    {
                        string pattern = @"正在 Ping (\d+\.\d+\.\d+\.\d+)";
                        Match mt = Regex.Match(ln, pattern);
                        if (mt.Success)
                        {
                            addCmdToNvc(name, sb, nvc); //添加上一条命令到nvc中
                            name = "电脑Ping " + mt.Groups[1].Value.Trim();
                            sb.Remove(0, sb.Length);
                        }
                    }
                    else
                    {
                        addCmdToNvc(name, sb, nvc); //添加上一条命令到nvc中
                        // Substring(head.Length) drops as many characters as the head has,
                        // counting from the start of the line. It gives the bare command only when
                        // the prompt begins the line, e.g. "R1#show version" with head "R1#" gives
                        // "show version".
                        name = ln.Substring(head.Length).Trim();
                        sb.Remove(0, sb.Length);
                    }

                }
                // The line is appended after the check, so a freshly opened block begins with its
                // own command line.
                sb.Append(ln).Append("\r\n");
            }
            return nvc;
        }

        /// <summary>
        /// Skips an empty key, which drops text seen before the first recognised command.
        /// NameValueCollection.Add keeps a repeated key as one entry with several values, and
        /// reading that key returns them joined by commas. Later parsing reads repeated runs of a
        /// command, such as several show interface outputs, out of that one string.
        /// </summary>
        public static void addCmdToNvc(string key, StringBuilder sb, NameValueCollection nvc)
        {
            if (!string.IsNullOrEmpty(key))
            {
                nvc.Add(key, sb.ToString());
            }
        }

        /// <summary>
        /// Folds each PPPoE dialer into its physical interface. For each running-config interface
        /// section with "pppoe-client dial-pool-number N", it looks for a "dialer N ... UP" row in
        /// the brief table. When both interfaces are in the list, the physical one takes the
        /// dialer's address, band text and drop and no-buffer values, and its short name becomes
        /// e.g. "Gi0/1(Di1)". The dialer row is then removed; CRCError is not copied.
        /// </summary>
        public static void interMerge(NameValueCollection nvc, List<InterfaceModel> interList)
        {
            string retStr = GetCommandReturn(nvc, "show running-config");
            if (!string.IsNullOrEmpty(retStr))
            {
                // Each match runs from "interface <type> <n/n or a single digit>" lazily to the
                // first following line that starts with '!', so one match covers one interface
                // section. Group 1 is the name later looked up by full name.
                string pattern = @"interface ([a-zA-Z]+ (?:(?:\d+/\d+)|(?:\d)))[\s\S]*?\r?\n!";
                MatchCollection mc = Regex.Matches(retStr, pattern, RegexOptions.IgnoreCase);
                foreach (Match m in mc)
                {
                    pattern = @"pppoe-client dial-pool-number (\d+)";
                    Match m1 = Regex.Match(m.Value, pattern, RegexOptions.IgnoreCase);
                    if (m1.Success)
                    {
                        string str2 = GetCommandReturn(nvc, "show ip interface brief");
                        if (!string.IsNullOrEmpty(str2))
                        {
                            // The pool number forms the dialer name. IgnoreCase lets "Dialer 1 ...
                            // up" match as well as "dialer 1 ... UP".
                            pattern = @"(dialer " + m1.Groups[1].Value.Trim() + @") .+ UP";
                            m1 = Regex.Match(str2, pattern, RegexOptions.IgnoreCase);
                            if (m1.Success)
                            {
                                InterfaceModel dialersInter = HasThisSimpleName(interList, m1.Groups[1].Value.Trim());
                                // HasThisSimpleName compares full names here, ignoring case, so
                                // "dialer 1" from the pattern finds a row named "Dialer 1".
                                InterfaceModel pppoeInter = HasThisSimpleName(interList, m.Groups[1].Value.Trim());
                                if (dialersInter!=null&&pppoeInter!=null)
                                {
                                    pppoeInter.IPandMask = dialersInter.IPandMask;
                                    pppoeInter.currentDownBand = dialersInter.currentDownBand;
                                    pppoeInter.currentUpBand = dialersInter.currentUpBand;
                                    pppoeInter.DropReport = dialersInter.DropReport;
                                    pppoeInter.NoBuffer = dialersInter.NoBuffer;

                                    pppoeInter.SimpleName = pppoeInter.SimpleName + "("+ dialersInter.SimpleName + ")";
                                    // After this, the dialer no longer appears as its own row in
                                    // the report.
                                    interList.Remove(dialersInter);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 计算当前流量和流量带宽占比
        /// </summary>
        /// <param name="interfaceModel"></param>
        /// <param name="nvc"></param>
        public static void bandwidth(List<InterfaceModel> interfaceModel, NameValueCollection nvc)
        {
            // When show interface was logged more than once, this text holds every run, and each
            // section found below becomes one sample for its interface.
            string retStr = GetCommandReturn(nvc, "show interface");
            //解析统计命令
            string pattern = @"=.+= (.+) ==.+\r?\n[\s\S]*?resets";
            // Each match starts at a header such as "===== Name ====" and ends at the first
            // "resets" after it. Group 1 is the interface name, and sections with the same name
            // from different runs are grouped under one dictionary key.
            MatchCollection matColInter = Regex.Matches(retStr, pattern, RegexOptions.IgnoreCase);
            Dictionary<string, List<string>> dictInterFlow = new Dictionary<string, List<string>>();
            foreach (Match m in matColInter)
            {
                string infName = m.Groups[1].Value.Trim();
                if (!dictInterFlow.ContainsKey(infName))
                {
                    List<string> tmpList = new List<string>();
                    tmpList.Add(m.Value);
                    dictInterFlow.Add(infName, tmpList);
                }
                else
                {
                    dictInterFlow[infName].Add(m.Value);
                }
            }

            //解析带宽设置
            retStr = GetCommandReturn(nvc, "show flow-control");
            // Each "flow-control <name>" line names one policed interface. Its position i is also
            // used to pick the i-th inbound and outbound pir below, pairing them purely by order.
            pattern = @"flow-control (.+)\r?";
            MatchCollection matIndex = Regex.Matches(retStr, pattern, RegexOptions.IgnoreCase);
            int iMaxi = matIndex.Count;
            for (int i = 0; i < iMaxi; i++)
            {
                // Looked up by SimpleName, so only short names like "Gi0/1" match. Interfaces
                // absent from the brief table are skipped.
                InterfaceModel infM = HasThisSimpleName(interfaceModel, matIndex[i].Groups[1].Value.Trim(), false);
                if (infM == null)
                {
                    continue;
                }

                int downPir = 0;
                int upPir = 0;
                int downMaxFlow = 0;
                int upMaxFlow = 0;
                // Finds each inbound section's root channel-group pir. When there are fewer
                // inbound sections than flow-control lines, the count check leaves downPir at 0,
                // which the N/A branch then shows.
                pattern = @"inbound[\s\S]*?(?: *channel-group root.+?pir (\d+))";
                MatchCollection m = Regex.Matches(retStr, pattern, RegexOptions.IgnoreCase);
                if (m.Count - 1 >= i)
                {

                    downPir = Convert.ToInt32(m[i].Groups[1].Value.Trim());
                }
                // Same pairing by position for the outbound side; a missing entry leaves upPir at
                // 0.
                pattern = @"outbound[\s\S]*?(?: *channel-group root.+?pir (\d+))";
                m = Regex.Matches(retStr, pattern, RegexOptions.IgnoreCase);
                if (m.Count - 1 >= i)
                {

                    upPir = Convert.ToInt32(m[i].Groups[1].Value.Trim());
                }

                // The dictionary key must equal a header name from show interface after
                // Util.interfaceConvertToStandard. When it does not, no band text is set for this
                // interface.
                string inf = Util.interfaceConvertToStandard(matIndex[i].Groups[1].Value.Trim());
                if (dictInterFlow.ContainsKey(inf))
                {
                    List<string> listIntfBw;
                    dictInterFlow.TryGetValue(inf, out listIntfBw);
                    // The highest input and output rates over all samples are kept, so the report
                    // shows the peak rate, not the latest. A sample without a rate line leaves the
                    // maxima as they were.
                    for (int k = 0; k < listIntfBw.Count; k++)
                    {
                        int maxFlow = 0;
                        pattern = @"\d+ seconds input rate (\d+) bits/sec";
                        Match mc = Regex.Match(listIntfBw[k], pattern, RegexOptions.IgnoreCase);
                        if (mc.Success)
                        {
                            maxFlow = Convert.ToInt32(mc.Groups[1].Value.Trim());
                            if (maxFlow > downMaxFlow)
                            {
                                downMaxFlow = maxFlow;
                            }
                        }

                        pattern = @"\d+ seconds output rate (\d+) bits/sec";
                        mc = Regex.Match(listIntfBw[k], pattern, RegexOptions.IgnoreCase);
                        if (mc.Success)
                        {
                            maxFlow = Convert.ToInt32(mc.Groups[1].Value.Trim());
                            if (maxFlow > upMaxFlow)
                            {
                                upMaxFlow = maxFlow;
                            }
                        }
                    }

                    // Example: downMaxFlow 2500000 bps and downPir 10000 give
                    // "2.50M/10.00M=25.00%". The rate is in bits/sec, so dividing by 1000 twice
                    // gives M. The pir is divided by 1000 once, so it is treated as kilo units. If
                    // the pir is 0, the share is shown as N/A.
                    infM.currentDownBand = ((float)downMaxFlow / 1000 / 1000).ToString("#0.00") + "M/" + ((float)downPir / 1000).ToString("#0.00") + "M=" + (downPir == 0 ? "N/A" : ((float)downMaxFlow / 10000 / ((float)downPir / 1000)).ToString("#0.00") + "%");
                    // Same formula for the outbound side, using upMaxFlow and upPir.
                    infM.currentUpBand = ((float)upMaxFlow / 1000 / 1000).ToString("#0.00") + "M/" + ((float)upPir / 1000).ToString("#0.00") + "M=" + (upPir == 0 ? "N/A" : ((float)upMaxFlow / 10000 / ((float)upPir / 1000)).ToString("#0.00") + "%");
                }
            }
        }

        /// <summary>
        /// 获取接口报表
        /// </summary>
        /// <param name="nvc"></param>
        /// <param name="listHead"></param>
        /// <returns></returns>
        private static List<InterfaceModel> GetInterfaceReport(NameValueCollection nvc, List<string> listHead)
        {
            //show ip interface brief
            //show interface的一部分
            string cmd = "show ip interface brief";
            // This one builder is reused by both passes over show interface below; each pass
            // clears it before use.
            StringBuilder sb = new StringBuilder();
            string strRet = GetCommandReturn(nvc, cmd);
            if (string.IsNullOrEmpty(strRet))
            {
                // Without a brief table there is no interface list at all, so the report gets null
                // and no bandwidth or counter parsing happens.
                return null;
            }
            string[] txtlines = strRet.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);//所有行
            int iMax = txtlines.Length;
            List<InterfaceModel> listInterface = new List<InterfaceModel>();
            bool bl1 = false;
            for (int i = 0; i < iMax; i++)
            {
                bl1 = false;
                string stmp = txtlines[i];
                foreach (string hd in listHead)
                {
                    if (stmp.Contains(hd))
                    {
                        bl1 = true;
                        break;
                    }
                }
                // Prompt lines and the table header, which contains "Interface", are skipped.
                // Every other line is treated as a table row.
                if (bl1 || stmp.Contains("Interface"))
                {
                    //剔除命令头，一个TEXT一个头   or  //剔除show ip interface brief 表头
                }
                else
                {
                    string[] txtlinecol = stmp.Split(new string[] { "  " }, StringSplitOptions.RemoveEmptyEntries);
                    if (txtlinecol.Length >= 4)
                    {
                        InterfaceModel infModel = new InterfaceModel();
                        infModel.InterfaceName = txtlinecol[0].Trim();
                        string[] vs = infModel.InterfaceName.Split(' ');
                        if (vs.Length >= 2)
                        {
                            // The short name is the first two letters of the type plus the number,
                            // e.g. "Gi0/1". Names without a space leave SimpleName unset.
                            infModel.SimpleName = vs[0].Substring(0, 2) + vs[1];
                        }
                        infModel.IPandMask = txtlinecol[1].Trim();
                        infModel.Status = txtlinecol[3].Trim();

                        listInterface.Add(infModel);
                    }
                }
            }

            // bandwidth runs on the fresh list before the merge, so every row can still be found
            // by its own short name.
            bandwidth(listInterface, nvc);

            Dictionary<string, string> dictAllIntfRet;
#region 获取连接速度、丢包、缓冲不足
            dictAllIntfRet = new Dictionary<string, string>();//接口字典
            string tmpInfr = "";//当前接口
            bool bl = false;
            cmd = "show interface";
            List<string> cmdRetList = new List<string>();
            // Reads the exact key directly rather than through GetCommandReturn. When the command
            // was logged more than once, the text holds every run joined by commas.
            if (!string.IsNullOrEmpty(nvc[cmd]))
            {
                // Splitting on the characters '\r' and '\n' one at a time leaves an empty string
                // between each pair of lines. These are appended like any other line and dropped
                // later by the split with RemoveEmptyEntries.
                string[] allLines = nvc[cmd].Split("\r\n".ToCharArray());
                iMax = allLines.Length;
                for (int i = 0; i < iMax; i++)//接口的特征
                {
                    string strHead = "";
                    foreach (string hd in listHead)
                    {
                        if (allLines[i].Contains(hd))
                        {
                            strHead = hd;
                            break;
                        }
                    }
                    int j = i;
                    if (!string.IsNullOrEmpty(strHead))
                    {
                        // A block opens at a prompt line containing "show interface" and closes at
                        // the next prompt line. i-- makes the loop look at that closing prompt
                        // again so it can open the next block.
                        if ((!bl) && (allLines[i].Contains(strHead + cmd)))
                        {
                            bl = true;
                            sb.Remove(0, sb.Length);
                        }
                        else if (bl && allLines[i].Contains(strHead))
                        {
                            cmdRetList.Add(sb.ToString());
                            bl = false;
                            i--;
                        }
                    }
                    // j keeps the index from before i--, so the closing prompt is appended only
                    // once. sb is cleared when the next block opens, so that line never reaches a
                    // saved block.
                    sb.Append(allLines[j]).Append("\r\n");
                }
                // The last block has no prompt after it to close it, so it is saved here.
                if (bl)
                {
                    cmdRetList.Add(sb.ToString());
                }
            }
            // Each saved block is one run of show interface and is cut into per-interface
            // sections.
            iMax = cmdRetList.Count;
            for (int x = 0; x < iMax; x++)
            {
                string[] txtlinepro = cmdRetList[x].Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                Dictionary<string, string> tmpD = new Dictionary<string, string>();
                sb.Remove(0, sb.Length);
                tmpInfr = "";
                // Because the line is appended before the header test, each interface's text runs
                // up to and including the next header line. The first section also carries the
                // lines before its header, such as the command line.
                foreach (string strs in txtlinepro)
                {
                    sb.AppendLine(strs);
                    //=================   Vlanif1500 ==================出现一次接口名就+1
                    string pattern = @"==========================(.+)========================";
                    Match m = Regex.Match(strs, pattern);
                    if (Regex.IsMatch(strs, pattern))
                    {
                        if (!string.IsNullOrEmpty(tmpInfr) && tmpD.ContainsKey(tmpInfr))
                        {
                            tmpD[tmpInfr] = sb.ToString();
                            sb.Remove(0, sb.Length);
                        }
                        // The key starts with empty text and is filled when the next header or the
                        // end of the block is reached.
                        tmpD.Add(m.Groups[1].Value.Trim(), "");
                        tmpInfr = m.Groups[1].Value.Trim();
                    }
                }

                //保存最后一次的区域
                if (!string.IsNullOrEmpty(tmpInfr) && tmpD.ContainsKey(tmpInfr))
                {
                    tmpD[tmpInfr] = sb.ToString();
                    sb.Remove(0, sb.Length);
                }

                // Section names that match no row's full name are skipped.
                foreach (string s in tmpD.Keys)
                {
                    InterfaceModel inf = HasThisSimpleName(listInterface, s);
                    if (inf == null)
                    {
                        continue;
                    }

                    // Handles two output layouts. "oper duplex is X ... oper speed is Y" fills
                    // groups 1 and 2 and yields "X/Y"; "Speed S, Duplex D," fills groups 3 and 4
                    // and yields "S/D". An empty group 1 tells which one matched.
                    string pattern = @"oper duplex is([\s\S]+)Admin speed[\s\S]+oper speed is(.+)|Speed(.+), Duplex(.+),";
                    Match m = Regex.Match(tmpD[s], pattern);
                    if (m.Success)
                    {
                        if (string.IsNullOrEmpty(m.Groups[1].Value.Trim()))
                        {
                            inf.DoubleRate = string.Format("{0}/{1}", m.Groups[3].Value.Trim(), m.Groups[4].Value.Trim());
                        }
                        else
                        {
                            inf.DoubleRate = string.Format("{0}/{1}", m.Groups[1].Value.Trim(), m.Groups[2].Value.Trim());
                        }

                    }
                    // One match per section gives one sample each of the no-buffer, dropped and
                    // CRC counters, so repeated runs of show interface build a series per
                    // interface.
                    pattern = @"input,[\s\S]+,([\s\d]+)no buffer,([\s\d]+)dropped[\s\S]+input errors,([\s\d]+)CRC";
                    m = Regex.Match(tmpD[s], pattern);
                    if (m.Success)
                    {
                        inf.ListNoBuffer.Add(float.Parse(m.Groups[1].Value.Trim()));
                        inf.ListDropReport.Add(float.Parse(m.Groups[2].Value.Trim()));
                        inf.ListCRCError.Add(float.Parse(m.Groups[3].Value.Trim()));
                    }
                }
            }

            iMax = listInterface.Count;
            for (int i = 0; i < iMax; i++)
            {
                // Each counter becomes the mean change between consecutive samples, as computed by
                // GetStepAverage.
                listInterface[i].CRCError = GetStepAverage(listInterface[i].ListCRCError);
                listInterface[i].DropReport = GetStepAverage(listInterface[i].ListDropReport);
                listInterface[i].NoBuffer = GetStepAverage(listInterface[i].ListNoBuffer);
            }
            #endregion

            // The merge comes last because it copies the band, drop and no-buffer text computed
            // above from the dialer row.
            interMerge(nvc, listInterface);

            return listInterface;
        }

        /// <summary>
        /// 判断名称是否存在于集合中，默认按完整名对比，否则按简称与传入参数做对比
        /// </summary>
        /// <param name="list"></param>
        /// <param name="strname"></param>
        /// <param name="isFullname"></param>
        /// <returns></returns>
        private static InterfaceModel HasThisSimpleName(List<InterfaceModel> list, string strname, bool isFullname = true)
        {
            // Returns the first row whose full name, or short name when isFullname is false,
            // equals strname under a case-insensitive current-culture comparison. Returns null
            // when no row matches.
            InterfaceModel infModel = null;
            foreach (var item in list)
            {
                string tmp = "";
                if (isFullname)
                {
                    tmp = item.InterfaceName;
                }
                else
                {
                    tmp = item.SimpleName;
                }
                if (string.Equals(tmp, strname, StringComparison.CurrentCultureIgnoreCase))
                {
                    infModel = item;
                    break;
                }
            }
            return infModel;
        }
        private static string GetStepAverage(List<float> list)
        {
            // Averages the absolute change between consecutive samples: for 10, 14, 11 the steps
            // are 4 and 3, giving "3.50". No samples give "0", and one sample gives its value
            // followed by "仅1次", since no step can be taken.
            int iMax = list.Count;
            if (iMax == 0)
            {
                return "0";
            }
            else if (iMax == 1)
            {
                return list[0] + "仅1次";
            }
            float tmpSum = 0.0f;

            for (int i = 1; i < iMax; i++)
            {
                tmpSum += Math.Abs(list[i] - list[i - 1]);
            }
            return (tmpSum / (iMax - 1)).ToString("f2");
        }

        /// <summary>
        /// 获取指定指令的返回语句
        /// </summary>
        /// <param name="txtlines"></param>
        /// <param name="strhead"></param>
        /// <param name="strcmd"></param>
        /// <returns></returns>
        private static string GetCommandListReturn(string[] txtlines, string strhead, string strcmd)
        {
            //以命令列表返回
            StringBuilder sb = new StringBuilder();
            // cmdkey is the prompt plus the command, e.g. "R1#show cpu".
            string cmdkey = strhead + strcmd;
            bool bl = false;
            foreach (string tmpStr in txtlines)
            {
                // Collecting starts at the first line containing cmdkey and stops at a line
                // containing the prompt but not cmdkey. A line with cmdkey seen while already
                // collecting keeps collection going, so back-to-back runs merge into one result.
                if ((!bl) && (tmpStr.Contains(cmdkey)))
                {
                    bl = true;
                }
                else if ((!tmpStr.Contains(cmdkey)) && tmpStr.Contains(strhead))
                {
                    //解析到处理下一条
                    bl = false;
                }
                if (bl)
                {
                    // Windows banner lines containing these two texts are left out of the returned
                    // text.
                    if (!tmpStr.Contains("Microsoft Windows") && !tmpStr.Contains("Microsoft Corporation"))//重启设备的输出头
                    {
                        sb.AppendLine(tmpStr);
                    }
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// 获取每行命令头
        /// </summary>
        /// <param name="txtFile"></param>
        /// <returns></returns>
        private static List<string> GetCommandHead(string txtFile)
        {
            // Captures text at the start of a line that holds no space, backslash or '#' and ends
            // in '#', e.g. "R1#". A newline must come before it, so a prompt on the very first
            // line of the text is not found.
            string pattern = @"\r?\n([^# \\\n]+#)"; //锐捷是==，思科就是#
            MatchCollection cmf = Regex.Matches(txtFile, pattern, RegexOptions.Multiline);
            if (cmf.Count > 0)
            {
                //增加已知域名列表
                foreach (Match m in cmf)
                {
                    string d = m.Groups[1].Value;
                    // Heads go into the static CommonData.CMD_HEAD_LIST, together with the head
                    // followed by "(config)". The list is shared by every log analysed in the
                    // process, and the list itself is returned.
                    if(!CommonData.CMD_HEAD_LIST.Contains(d))
                    {
                        CommonData.CMD_HEAD_LIST.Add(d);
                        CommonData.CMD_HEAD_LIST.Add(d + "(config)");
                    }
                }
            }
            return CommonData.CMD_HEAD_LIST;
        }

        /// <summary>
        /// 根据日志路径获取报表数据结构
        /// </summary>
        /// <returns></returns>
        public static LogAnalyzeModel GetLogAnalyzeModelByPath(LogAnalyzeModel logModel)
        {
            // A missing file gives null rather than a model.
            if (!File.Exists(logModel.FullPath))
            {
                return null;
            }
            //解码
            string temp = File.ReadAllText(logModel.FullPath);
            // The decoded text is stored first because GetLogAnalyzeModelByText reads everything
            // from LogText.
            logModel.LogText = Encryption.Decode(temp);
            logModel = GetLogAnalyzeModelByText(logModel);
            logModel.LogName = Path.GetFileName(logModel.FullPath).TrimEnd(".txt".ToCharArray());
            return logModel;
        }

        /// <summary>
        /// 根据日志文本获取报表数据结构
        /// </summary>
        /// <returns></returns>
        private static LogAnalyzeModel GetLogAnalyzeModelByText(LogAnalyzeModel logModel)
        {
            #region 获取指令头
            // Heads are learnt first because both the command split and the interface parsing use
            // them to recognise prompt lines.
            List<string> listHead = GetCommandHead(logModel.LogText);
            #endregion

            // Only parts that are still empty are built, so a model that already has them keeps
            // its values. The command collection comes first because the other two read from it.
            if (logModel.CommandListQuery.Count == 0)
            {
                logModel.CommandListQuery = ListAllCommand(logModel.LogText, listHead);
            }
            if (logModel.ListInterface == null)
            {
                logModel.ListInterface = GetInterfaceReport(logModel.CommandListQuery, listHead);
            }
            if (logModel.LogDetail == null)
            {
                logModel.LogDetail = GetLogDetail(logModel.CommandListQuery);
            }
            return logModel;
        }

        /// <summary>
        /// 获取指令迭代返回字符串
        /// </summary>
        /// <param name="nvc"></param>
        /// <param name="strcmd"></param>
        /// <returns></returns>
        private static string GetCommandReturn(NameValueCollection nvc, string strcmd)
        {
            string key = "";
            // An exact key is used when it is found past index 0. Otherwise the first key
            // containing strcmd is taken, so a request for "show cpu" can also return the output
            // of a longer command that contains it.
            if (Array.IndexOf(nvc.AllKeys, strcmd) > 0)
            {
                key = strcmd;
            }
            else
            {
                key = Array.Find(nvc.AllKeys, name => name.Contains(strcmd));
            }
            // When nothing matches, the lookup result becomes an empty string, so callers can run
            // their regexes on it without checking for null.
            string ret = nvc[key] ?? "";

            return ret;
        }

        /// <summary>
        /// 获取报表详情
        /// </summary>
        /// <param name="nvc"></param>
        /// <returns></returns>
        private static LogDetailModel GetLogDetail(NameValueCollection nvc)
        {


            // Text fields start as empty strings, so an item whose command is missing from the log
            // shows blank instead of null.
            LogDetailModel logDetail = new LogDetailModel();
            logDetail.StartTime = "";
            logDetail.RunTime = "";
            logDetail.Software = "";
            logDetail.SerialNumber = "";
            logDetail.UsedFlowCount = "";
            logDetail.UserOnlineCount = "";
            logDetail.MemoryUseScale = "";
            logDetail.Cpu5SecScale = "";
            logDetail.Cpu1MinScale = "";
            logDetail.Cpu5MinScale = "";
            logDetail.ListCpu5SecOver5pct = new List<LogCpuProcessRate>();

            #region 系统启动时间、运营时间、系统软件版本、序列号
            string pattern = "";
            // With repeated runs the joined text is searched from its start, so the first run's
            // values win for single matches.
            string retStr = GetCommandReturn(nvc, "show version");
            pattern = @"System start time *:(.+)";
            Match m = Regex.Match(retStr, pattern, RegexOptions.IgnoreCase);
            if (m.Success)
            {
                logDetail.StartTime = m.Groups[1].Value.Trim();
            }
            pattern = @"System uptime *:(.+)";
            m = Regex.Match(retStr, pattern, RegexOptions.IgnoreCase);
            if (m.Success)
            {
                // Four colon-separated parts are read as days, hours, minutes and seconds, e.g.
                // "3:04:05:06" gives "3天04小时05分06秒". Any other form is shown as logged.
                string[] time = m.Groups[1].Value.Trim().Split(':');
                if (time.Length == 4)
                {
                    logDetail.RunTime = string.Format("{0}天{1}小时{2}分{3}秒", time);
                }
                else
                {
                    logDetail.RunTime = m.Groups[1].Value.Trim();
                }
            }
            pattern = @"System software version *:(.+)";
            m = Regex.Match(retStr, pattern, RegexOptions.IgnoreCase);
            if (m.Success)
            {
                logDetail.Software = m.Groups[1].Value.Trim();
            }
            pattern = @"System serial number *:(.+)";
            m = Regex.Match(retStr, pattern, RegexOptions.IgnoreCase);
            if (m.Success)
            {
                logDetail.SerialNumber = m.Groups[1].Value.Trim();
            }
            #endregion

            #region 已占流表数/流表总数，内存占用，在线用户数，CPU利用率
            //已占流表数/流表总数
            retStr = GetCommandReturn(nvc, "show ip fpm statistics");
            // Group 1 is the flow table size and group 2 the active flow count, written as
            // active/total, e.g. "1200/65536".
            pattern = @"the flow table:([\d\s]+)[\s\S]*active flows[\snum]*:(\d+)";
            m = Regex.Match(retStr, pattern, RegexOptions.IgnoreCase);
            if (m.Success)
            {
                logDetail.UsedFlowCount = string.Format("{0}/{1}", m.Groups[2].Value.Trim(), m.Groups[1].Value.Trim());
            }

            //内存占用
            retStr = GetCommandReturn(nvc, "show memory");
            // Covers two memory formats: "... free, 35.2% used rate" fills group 1 and "used rate
            // : 35%" fills group 2. Whichever group is non-empty is used.
            pattern = @"free, ([\d\.]+%) used rate|used rate\s*:([\s\d]+%)";
            m = Regex.Match(retStr, pattern, RegexOptions.IgnoreCase);
            if (m.Success)
            {
                if (string.IsNullOrEmpty(m.Groups[1].Value.Trim()))
                {
                    logDetail.MemoryUseScale = m.Groups[2].Value.Trim();
                }
                else
                {
                    logDetail.MemoryUseScale = m.Groups[1].Value.Trim();
                }
            }

            //最大在线用户数
            if (!string.IsNullOrEmpty(logDetail.Software) && logDetail.Software.Contains("AC"))
            {
                retStr = GetCommandReturn(nvc, "show ac-config client by-ap-name");
                pattern = @"Total Sta Num : (\d+)";
            }
            else
            {
                retStr = GetCommandReturn(nvc, "show online statistics global");
                pattern = @"online ip count:([\s\d]+)";
            }
            m = Regex.Match(retStr, pattern, RegexOptions.IgnoreCase);
            if (m.Success)
            {
                logDetail.UserOnlineCount = m.Groups[1].Value.Trim();
            }

            retStr = GetCommandReturn(nvc, "show cpu");
            // The captured percentages keep their "%" sign, which the process filter below strips
            // before parsing.
            pattern = @"CPU utilization in five seconds *:([\d\.\s]+%)";
            m = Regex.Match(retStr, pattern, RegexOptions.IgnoreCase);
            if (m.Success)
            {
                logDetail.Cpu5SecScale = m.Groups[1].Value.Trim();
            }
            pattern = @"CPU utilization in one minute *:([\d\.\s]+%)";
            m = Regex.Match(retStr, pattern, RegexOptions.IgnoreCase);
            if (m.Success)
            {
                logDetail.Cpu1MinScale = m.Groups[1].Value.Trim();
            }

            pattern = @"CPU utilization in five minutes *:([\d\.\s]+%)";
            m = Regex.Match(retStr, pattern, RegexOptions.IgnoreCase);
            if (m.Success)
            {
                logDetail.Cpu5MinScale = m.Groups[1].Value.Trim();
            }

            //解析出CPU占用5秒大于5%的进程排序输出
            pattern = @"(\d+)\s+([\d\.]+%)\s*([\d\.]+%)\s*([\d\.]+%)\s*(\S+)";
            MatchCollection mc = Regex.Matches(retStr, pattern, RegexOptions.Multiline);
            List<LogCpuProcessRate> listperc = new List<LogCpuProcessRate>();
            if (mc.Count > 0)
            {
                foreach (Match mm in mc)
                {
                    //剔除idle进程
                    if (!mm.Groups[5].Value.Trim().ToLower().Equals("idle".ToLower()))
                    {
                        LogCpuProcessRate cpuModel = new LogCpuProcessRate();
                        cpuModel.ID = int.Parse(mm.Groups[1].Value.Trim());
                        cpuModel.FiveSecRate = mm.Groups[2].Value.Trim();
                        cpuModel.OneMinRate = mm.Groups[3].Value.Trim();
                        cpuModel.FiveMinRate = mm.Groups[4].Value.Trim();
                        cpuModel.ProcessName = mm.Groups[5].Value.Trim();

                        listperc.Add(cpuModel);
                    }
                }
                //根据CPU占用进行排序
                List<LogCpuProcessRate> listGreater5Rata = listperc.FindAll(x => float.Parse(x.FiveSecRate.Substring(0, x.FiveSecRate.Length - 1)) - 5.0f > 0.001);
                listGreater5Rata.Sort(delegate (LogCpuProcessRate x, LogCpuProcessRate y)
                {
                    return (float.Parse(y.FiveSecRate.Substring(0, y.FiveSecRate.Length - 1))).CompareTo((float.Parse(x.FiveSecRate.Substring(0, x.FiveSecRate.Length - 1))));
                });
                // When no row matches the process pattern, the empty list set at the start stays
                // in place.
                logDetail.ListCpu5SecOver5pct = listGreater5Rata;
            }
            #endregion

            //识别软件版本
            retStr = GetCommandReturn(nvc, "show identify-application version");
            pattern = @"Version:(.+)";
            m = Regex.Match(retStr, pattern, RegexOptions.IgnoreCase);
            if (m.Success)
            {
                logDetail.versionRepository = m.Groups[1].Value.Trim();
            }

            #region 瘦胖AP
            // show version may hold several runs joined by commas. More than one version line, or
            // a version line containing "AP", marks the log as coming from an AP setup.
            retStr = GetCommandReturn(nvc, "show version");
            if (!string.IsNullOrEmpty(retStr))
            {
                pattern = @"System software version *:(.+)";
                MatchCollection mcolVer = Regex.Matches(retStr, pattern, RegexOptions.IgnoreCase);
                bool blAP = false;
                foreach (Match mver in mcolVer)
                {
                    // Groups[0] is the whole matched text, label included, so "AP" is searched
                    // across the entire version line.
                    if (mver.Groups[0].Value.Trim().Contains("AP"))
                    {
                        blAP = true;
                    }
                }
                // With an "AP" version line the first version is taken as the AP's. Otherwise the
                // second run's version is used.
                if (mcolVer.Count > 1 | blAP)
                {
                    //瘦AP或胖AP的软件版本
                    if (blAP)
                    {
                        logDetail.APSoftware = mcolVer[0].Groups[1].Value.Trim();
                    }
                    else
                    {
                        logDetail.APSoftware = mcolVer[1].Groups[1].Value.Trim();
                    }

                    LogWlanInfoModel wlanInfo = new LogWlanInfoModel();

                    //瘦AP或胖AP的名称
                    pattern = @"(.+)#";
                    mcolVer = Regex.Matches(retStr, pattern, RegexOptions.IgnoreCase);
                    if (mcolVer.Count > 1)
                    {
                        // The second prompt line found is taken as the AP name. TrimStart(',')
                        // removes the comma left where repeated entries were joined.
                        wlanInfo.APName = mcolVer[1].Groups[1].Value.Trim().TrimStart(',');
                    }

                    //瘦AP的在线数量
                    retStr = GetCommandReturn(nvc, "show ap-config summary");
                    // Online and offline AP counts are shown as online/offline, e.g. "3/1". When
                    // they are absent, APCount is "0".
                    pattern = @"online ap number *:(.+)[\s\S]+offline ap number *:(.+)";
                    m = Regex.Match(retStr, pattern, RegexOptions.IgnoreCase);
                    if (m.Success)
                    {
                        logDetail.APCount = m.Groups[1].Value.Trim() + "/" + m.Groups[2].Value.Trim();
                    }
                    else
                    {
                        logDetail.APCount = "0";
                    }

                    //胖AP的在线用户数
                    retStr = GetCommandReturn(nvc, "show dot11 associations all-client");
                    string[] tmpAss = retStr.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                    int iAssLines = tmpAss.Length;
                    // The user count comes from the line count: every three non-empty lines count
                    // as one, minus two. For example, 15 lines give 5 and then "3"; with fewer
                    // than 9 lines APUserCount is left unset.
                    iAssLines /= 3;
                    if (iAssLines > 2)
                    {
                        logDetail.APUserCount = (iAssLines - 2).ToString();
                    }

                    //无线信息
                    retStr = GetCommandReturn(nvc, "netsh wlan sh i");
                    //SSID、协议类型、物理地址
                    pattern = @"物理地址 *:(.+)[\s\S]+?SSID *:(.+)[\s\S]+无线电类型 *:(.+)";
                    // When no adapter info is found, mac stays "无地址", and the association-row
                    // lookup below then looks for that text instead of an address.
                    string mac = @"无地址";
                    m = Regex.Match(retStr, pattern, RegexOptions.IgnoreCase);
                    if (m.Success)
                    {
                        // The association table writes the address in dotted groups, e.g.
                        // 9c:b6:d0:12:34:56 there is 9cb6.d012.3456.
                        mac = Regex.Replace(m.Groups[1].Value.Trim(), @"^(\w\w)[:-](\w\w)[:-](\w\w)[:-](\w\w)[:-](\w\w)[:-](\w\w)$", "$1$2.$3$4.$5$6");
                        wlanInfo.SSID = m.Groups[2].Value.Trim();
                        wlanInfo.Protocol = m.Groups[3].Value.Trim();
                    }

                    retStr = GetCommandReturn(nvc, "show dot11 associations all-client");
                    //: 0000.0000.0000  1    5     5         255      00:00:00
                    pattern = mac + @" +\d+ +(\d+) +(\S+) +(\S+) +(\d+) +(\d+:\d+:\d+)";
                    m = Regex.Match(retStr, pattern, RegexOptions.IgnoreCase);
                    if (m.Success)
                    {
                        wlanInfo.Channel = m.Groups[1].Value.Trim();
                        wlanInfo.RateDown = m.Groups[2].Value.Trim();
                        wlanInfo.RateUp = m.Groups[3].Value.Trim();
                        wlanInfo.RSSI = m.Groups[4].Value.Trim();
                        wlanInfo.AssocTime = m.Groups[5].Value.Trim();
                    }

                    //胖AP的IP
                    retStr = GetCommandReturn(nvc, "show ip interface brief");
                    pattern = "show ip interface brief";
                    MatchCollection mcolIp = Regex.Matches(retStr, pattern, RegexOptions.IgnoreCase);
                    // Counts how often the command text appears to tell whether the brief table
                    // was logged more than once. With several runs, or an AP version, only the
                    // text after the last occurrence is parsed.
                    if (mcolIp.Count > 1|blAP)
                    {
                        string[] tmpStr1 = retStr.Split(new string[] { "show ip interface brief" }, StringSplitOptions.RemoveEmptyEntries);
                        retStr = tmpStr1.Length > 0 ? tmpStr1[tmpStr1.Length - 1] : "";
                        // The first row with both address columns filled and status up up gives
                        // the AP address. Group 1 keeps the first address without its mask length.
                        pattern = @"(no address|\d+\.\d+\.\d+\.\d+)/\d+ +(no address|\d+\.\d+\.\d+\.\d+/\d+) +up +up";
                        m = Regex.Match(retStr, pattern, RegexOptions.IgnoreCase);
                        if (m.Success)
                        {
                            wlanInfo.APAddr = m.Groups[1].Value.Trim();
                        }

                        // WlanInfo is set only on this path, so the wireless values parsed above
                        // are dropped when the log shows neither repeated brief tables nor an AP
                        // version.
                        logDetail.WlanInfo = wlanInfo;
                    }
                }

            }
            #endregion

            return logDetail;
        }
    }
}
