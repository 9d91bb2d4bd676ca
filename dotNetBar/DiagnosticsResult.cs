/*
 * Builds diagnostic entries from XML rule definitions and the captured output of device commands,
 * and appends them to a result list shared with the caller. GetResult finds a Rule by id, fills in
 * its result text, pulls the output of each command the rule names, and adds its suggestion text,
 * passing each text through replaceParam on the way. GetShowInfoList reads one command's output
 * from ListCommand, removes repeated captures for some commands, and keeps the lines that match
 * the rule's pattern. The addResult methods drop any entry whose result text is already in the
 * list, and the class also has helpers for IPv4 address ranges.
 */
using DeviceCommon.Model;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Xml;
using System.Text.RegularExpressions;
using DeviceCommon.Tools;
using DeviceCommon.Service;

namespace dotNetBar
{
    public class DiagnosticsResult
    {
        /// <summary>
        /// Maps the text of each captured command to its output, and is taken from the log model
        /// when the object is built.
        /// </summary>
        public NameValueCollection ListCommand = null;
        public LogAnalyzeModel logModel = null;
        public CommonDiagnostics commonDiagnostics = null;

        /// <summary>
        /// Passed in by the caller and filled in place, so entries added here show up in the
        /// caller's list.
        /// </summary>
        public List<DiagnosticsModel> listResult { get; set; }
        /// <summary>
        /// The parent element whose Rule children are searched by their id attribute.
        /// </summary>
        private XmlNode xmlNode;

        /// <summary>
        /// Commands whose output needs extra cleanup before it is matched; the number chooses the
        /// cleanup mode, and 0 removes repeated captures.
        /// </summary>
        private Dictionary<String, int> dictMultiContentCmd = new Dictionary<String, int> { { "show arp", 0 } };


        private List<String> listGateIP = new List<string>();

        public DiagnosticsResult(LogAnalyzeModel logModel, XmlNode xmlNode, List<DiagnosticsModel> listResult)
        {
            ListCommand = logModel.CommandListQuery;
            this.logModel = logModel;
            this.xmlNode = xmlNode;
            this.listResult = listResult;

            commonDiagnostics = new CommonDiagnostics(logModel);
        }

        /// <summary>
        /// Joins the first capture group of each match with "、". For example, the pattern "vlan
        /// (\d+)" on "vlan 10 vlan 20" gives "10、20", and no match gives an empty string.
        /// </summary>
        public string findMatches(string strcmd,string patten)
        {
            MatchCollection mc = Regex.Matches(strcmd, patten,RegexOptions.IgnoreCase);
            string matches = "";
            foreach (Match m in mc)
            {
                matches += m.Groups[1].Value.Trim() + "、";
            }

            return matches.TrimEnd('、');
        }

        /// <summary>
        /// 添加诊断项到列表 无表格
        /// </summary>
        /// <param name="id">对应的规则项</param>
        /// <param name="rParams">结果参数替换</param>
        /// <param name="iParams">命令参数替换</param>
        /// <param name="sParams">处理建议参数替换</param>
        public void addResult(double id, string[] rParams = null, string[] iParams = null, string[] sParams = null)
        {
            // A null result means the rule id was not found or the same result text is already
            // listed, and in both cases nothing is added.
            DiagnosticsModel dm = GetResult(id, rParams, iParams, sParams);
            if (dm != null)
            {
                listResult.Add(dm);
            }
        }

        /// <summary>
        /// 添加有表格诊断信息
        /// </summary>
        /// <param name="id">对应规则项</param>
        /// <param name="rParams">结果参数替换</param>
        /// <param name="iParams">命令参数替换</param>
        /// <param name="sParams">处理建议参数替换</param>
        /// <param name="ruleA">表格数据值</param>
        public void addResultByTable(int id, string[] rParams = null, string[] iParams = null, string[] sParams = null, Dictionary<string,PingCountModel> ruleA = null)
        {
            // The int id widens to a double for the rule lookup, and the table data is attached
            // only when an entry was actually built.
            DiagnosticsModel dm = GetResult(id, rParams, iParams, sParams);
            if (dm != null)
            {
                dm.ruleA = ruleA;
                listResult.Add(dm);
            }
        }

        /// <summary>
        /// 查询代码
        /// 一列只显示一行时 displayrow 为1，只有max的为返回列最多行数
        /// 一列中有可能会出现多行信息时 displayrow 为max
        /// 根据不同的displayrow 达到显示信息在结果表格中的合适位置
        /// </summary>
        /// <param name="id"></param>
        /// <param name="rParams"></param>
        /// <param name="iParams"></param>
        /// <param name="sParams"></param>
        /// <returns></returns>
        public DiagnosticsModel GetResult(double id, string[] rParams = null, string[] iParams = null, string[] sParams = null)
        {
            DiagnosticsModel dm = null;
                // The rule is looked up by its id attribute. A double such as 3.5 is written with
                // a point whatever the culture, so it must match the id text exactly.
                XmlNode xmlIdNode = xmlNode.SelectSingleNode("Rule[@id='" + id.ToString(System.Globalization.CultureInfo.InvariantCulture) + "']");
                if (xmlIdNode != null)
                {
                    dm = new DiagnosticsModel();
                    var gradeAttr = xmlIdNode.Attributes["grade"];
                    // If a rule has no grade attribute, the model's default grade is kept.
                    if (gradeAttr != null) dm.grade = Int32.Parse(gradeAttr.InnerText);

                    // The rule's first child holds the result text and must carry a merge
                    // attribute of "true" or "false", or parsing throws.
                    dm.Merge = Boolean.Parse(xmlIdNode.ChildNodes[0].Attributes["merge"].InnerText);
                    dm.Result = xmlIdNode.ChildNodes[0].InnerText;
                    dm.Result = replaceParam(dm.Result, rParams);

                    //检查诊断结果是否存在重复涉及同一个故障
                    if (listResult.Count() > 0)
                    {
                        // The duplicate check compares result text after the parameters are filled
                        // in, so the same rule with different parameters still gives separate
                        // entries.
                        var q = listResult.Where(t => t.Result.Equals(dm.Result)).Select(t => t.Result).ToList();
                        if (q.Count() > 0)
                        {
                            return null;
                        }
                    }

                    var infomationList = new List<KeyValuePair<String, int>>();
                    var infomation = xmlIdNode.SelectSingleNode("Infomation");
                    // The Infomation element is cloned, so filling in parameters never changes the
                    // shared rule XML. Its whole InnerXml is passed in, and placeholders inside
                    // the children's cmd attributes count toward the parameter positions too.
                    var infomationClone = infomation.CloneNode(true);
                    infomationClone.InnerXml = replaceParam(infomationClone.InnerXml, iParams);
                    var listinfo = infomationClone.ChildNodes;
                    if (listinfo != null && listinfo.Count > 0)
                    {
                        foreach (XmlNode item in listinfo)
                        {
                            var cmdinfo = item.Attributes["cmd"].Value;
                            // An item with output="true" is shown as its literal text and does not
                            // look up any command output.
                            if (item.Attributes["output"] != null && item.Attributes["output"].Value.Equals("true"))
                            {
                                var showInfo2 = new KeyValuePair<String, int>(item.InnerText, int.Parse(item.Attributes["displayrows"].Value));
                                infomationList.Add(showInfo2);
                            }
                            else
                            {
                                // A {GateIP} command gives one entry for each gateway address in
                                // listGateIP, so an empty list gives no entries.
                                if (cmdinfo.Contains("{GateIP}"))
                                {
                                    foreach (var gateIp in listGateIP)
                                    {
                                        var sInfo = GetShowInfoList(item, cmdinfo, gateIp);
                                        if (!string.IsNullOrEmpty(sInfo.Key))
                                        {
                                            infomationList.Add(sInfo);
                                        }
                                    }
                                }
                                else if (item.Attributes["regex"] != null && item.Attributes["regex"].Value.Equals("true"))
                                {
                                    // Enumerating a NameValueCollection yields its keys, so here
                                    // the cmd attribute is a regular expression tested against
                                    // every captured command text.
                                    foreach (string cmd in ListCommand)
                                    {
                                        if (Regex.IsMatch(cmd, cmdinfo))
                                        {
                                            var sInfo = GetShowInfoList(item, cmd);
                                            if (!string.IsNullOrEmpty(sInfo.Key))
                                            {
                                                infomationList.Add(sInfo);
                                            }

                                        }
                                    }
                                }
                                else
                                {
                                    var sInfo = GetShowInfoList(item, cmdinfo);
                                    if (!string.IsNullOrEmpty(sInfo.Key))
                                    {
                                        infomationList.Add(sInfo);
                                    }
                                }

                            }

                        }
                    }
                    // The placeholder "无" with one row keeps the information column from being
                    // empty when nothing was collected.
                    if (infomationList.Count == 0)
                    {
                        KeyValuePair<String, int> noInfo = new KeyValuePair<String, int>("无", 1);
                        infomationList.Add(noInfo);
                    }

                    dm.InfomationList = infomationList;
                    dm.Suggest = xmlIdNode.SelectSingleNode("Suggest").InnerText;
                    dm.Suggest = replaceParam(dm.Suggest, sParams);
                    dm.ID = id;
                }
            
            return dm;
        }

        /// <summary>
        /// 变量替换，可以替换指定类型回掉的属性
        /// </summary>
        /// <param name="input"></param>
        /// <param name="paramStrs"></param>
        /// <returns></returns>
        public string replaceParam(string input, string[] paramStrs)
        {
            if (paramStrs != null)
            {
                // Matches brace placeholders, but skips those starting with "all" or digits, such
                // as {all}, {3} or {2,5}, so regex quantifiers and the {all} marker survive.
                string patten = @"(\{(?!all|\d+|\d+,|\d+,\d+).*?\})";
                var mc = Regex.Matches(input, patten);
                // Parameters are used only when there are at least as many placeholders as
                // parameters; otherwise the text is returned with only {PCIP} filled in.
                if (mc.Count >= paramStrs.Length)
                {
                    for (int i = 0; i < paramStrs.Length; i++)
                    {
                        // Each step replaces every copy of the first remaining placeholder and
                        // then matches again. For example, "{port} on {dev}" with ["Gi0/1","SW1"]
                        // becomes "Gi0/1 on SW1". {PCIP} also fits the pattern, so it takes a
                        // parameter if it comes before the others.
                        input = input.Replace(mc[0].Value, paramStrs[i]);
                        mc = Regex.Matches(input, patten);

                    }

                }
            }


            return input.Replace("{PCIP}", CommonData.TROUBLE_IP);
        }

        /// <summary>
        /// 根据一个命令的配置返回一个显示列表
        /// </summary>
        /// <param name="n">信息列表</param>
        /// <param name="strcmd">规则要抓取的指令</param>
        /// <param name="gateIp">网关ip 比较特殊的处理</param>
        /// <returns></returns>
        private KeyValuePair<String, int> GetShowInfoList(XmlNode n, string strcmd, string gateIp = "")
        {
            KeyValuePair<String, int> showInfo;
            showInfo = new KeyValuePair<String, int>();
            var regex = n.InnerText;
            if (!String.IsNullOrEmpty(gateIp))
            {
                regex = regex.Replace("{GateIP}", gateIp);
                strcmd = strcmd.Replace("{GateIP}", gateIp);
            }
            // The key must equal the captured command text exactly, and a command that was never
            // captured gives an empty result, which the callers then drop.
            var dictvalue = ListCommand[strcmd];
            var showvalue = "";
            if (dictvalue != null)
            {
                /// 根据不同的命令类型处理这个命令获得的返回信息，处理以后返回指定的命令信息用于传递给前台渲染
                ///多个命令集中显示有些时候需要进行特殊处理
                if (dictMultiContentCmd.ContainsKey(strcmd))
                {
                    var mcType = dictMultiContentCmd[strcmd];
                    // The NameValueCollection indexer joins repeated values for one key with
                    // commas. This pattern removes text running from a comma up to a prompt that
                    // ends in the command.
                    var strRe = @",.+#" + strcmd;
                    //删除重复数据取唯一值
                    if (mcType == 0)
                    {
                        dictvalue = Regex.Replace(dictvalue, strRe, "", RegexOptions.IgnoreCase);
                        // Splitting on the characters '\r' and '\n' separately leaves blank
                        // entries between lines. These and the repeated lines are then dropped
                        // using a comparer built on each line's trimmed text.
                        dictvalue = string.Join(Environment.NewLine, dictvalue.Split(Environment.NewLine.ToCharArray()).Distinct(new CommonEqualityComparer<string, string>((a => (a.Trim())))).ToArray());

                    }
                    //处理删除掉arp信息 用于抓取 arp vlan 800 信息
                    else if (mcType == 1)
                    {
                        var matchArp = Regex.Match(dictvalue, strRe, RegexOptions.IgnoreCase);
                        if (matchArp.Success)
                        {
                            strRe = matchArp.Value.Trim();
                            dictvalue = dictvalue.Split(strRe.ToCharArray())[0];
                        }
                    }
                }

                // The literal pattern {all} shows the command's whole output without filtering.
                if (String.Equals(regex, "{all}"))
                {
                    showvalue = dictvalue;
                }
                else
                {
                    MatchCollection mc = Regex.Matches(dictvalue, regex, RegexOptions.IgnoreCase);
                    foreach (Match m in mc)
                    {
                        showvalue += m.Value.TrimEnd() + "\r\n";
                    }

                    // The first line of the output is put in front of the matching lines. For that
                    // reason the result keeps that line even when nothing matches, and is empty
                    // only if that line is blank.
                    showvalue = dictvalue.Split(Environment.NewLine.ToCharArray())[0] + Environment.NewLine + showvalue;
                }
            }
            showvalue = showvalue.Trim();
            // Every Infomation item must have an integer displayrows attribute, or int.Parse
            // throws.
            showInfo = new KeyValuePair<String, int>(showvalue, int.Parse(n.Attributes["displayrows"].Value));

            return showInfo;
        }


        public static long IpToNumber(string ip)
        {
            string[] ipParts = ip.Split(new char[] { '.' });
            return 16777216L * long.Parse(ipParts[0]) + 65536L * long.Parse(ipParts[1]) + 256L * long.Parse(ipParts[2]) + long.Parse(ipParts[3]);
        }

        public static bool IsPrivateIp(string ip)
        {
            long ipLongStart = IpToNumber("10.0.0.0");
            long ipLongEnd = IpToNumber("10.255.255.255");
            long ipLongStart2 = IpToNumber("172.16.0.0");
            long ipLongEnd2 = IpToNumber("172.31.255.255");
            long ipLongStart3 = IpToNumber("192.168.0.0");
            long ipLongEnd3 = IpToNumber("192.168.255.255");
            long ipLongStart4 = IpToNumber("100.0.0.0");
            long ipLongEnd4 = IpToNumber("100.255.255.255");
            long ipLongStart5 = IpToNumber("232.0.0.0");
            long ipLongEnd5 = IpToNumber("233.255.255.255");
            long ipLong = IpToNumber(ip);
            return (ipLongStart <= ipLong && ipLong <= ipLongEnd) || (ipLongStart2 <= ipLong && ipLong <= ipLongEnd2) || (ipLongStart3 <= ipLong && ipLong <= ipLongEnd3) || (ipLongStart4 <= ipLong && ipLong <= ipLongEnd4) || (ipLongStart5 <= ipLong && ipLong <= ipLongEnd5);
        }
    }
}
