/*
 * Diagnoses an IPsec tunnel between CommonData.DEFAULT_IP and CommonData.OPPOSITE_IP from command
 * outputs that have already been gathered, and records what it finds as numeric codes. The
 * constructor takes both the output collection and the result sink from one DiagnosticsResult, so
 * outputs must be stored there, keyed by the exact command text, before ipsecHQDiagnostics runs.
 * That method reads the ISAKMP exchange state of the address pair and follows the decision chain
 * for that state through logs, crypto statistics, interface listings and flow tables. When no
 * state can be read, it checks the local interface, its crypto map and the interface status
 * instead. Each call adds at most one code.
 */
using System;
using System.Collections.Specialized;
using dotNetBar;
using System.Text.RegularExpressions;
using DeviceCommon.Service;
using DeviceCommon.Tools;

namespace IPSEC.Service
{
    public class IPSECHQDiagnostics
    {
        #region ...变量...
        /// <summary>
        /// Command outputs indexed by the full command string. A missing key reads as null, which
        /// each lookup below turns into empty text, either with ?? or by appending a line break.
        /// </summary>
        NameValueCollection ListCommand;
        CommonDiagnostics commonDiagnostics;
        /// <summary>
        /// Receives the findings through addResult, whose first argument is the diagnostic code.
        /// </summary>
        DiagnosticsResult diagnosticsResult;
        #endregion
        #region ...构造函数...
        /// <summary>
        /// Both references come from the same result object, so findings are recorded beside the
        /// outputs they were drawn from.
        /// </summary>
        public IPSECHQDiagnostics(DiagnosticsResult diagnosticsResult)
        {
            this.ListCommand = diagnosticsResult.ListCommand;
            this.commonDiagnostics = diagnosticsResult.commonDiagnostics;
            this.diagnosticsResult = diagnosticsResult;
        }
        #endregion
        #region ...公共方法...
        // IPSEC华为总部端诊断
        public void ipsecHQDiagnostics()
        {
            MatchCollection match;
            Match match2;
            string result = "";
            string pattern = "";
            string exchangestate = "";
            string tempcryptomap;
            string realCryptomap;
            string[] strResult;

            #region 异常phase1状态的解决
            pattern = "";

            // The key joins the command, the peer address, five spaces and the local address, and
            // it must equal the stored key character for character.
            if (!string.IsNullOrEmpty(ListCommand["show crypto isakmp sa | in " + CommonData.OPPOSITE_IP 
                + "     " + CommonData.DEFAULT_IP]))
            {
                // Appending a line break gives at least two entries. A reply with no row after its
                // first line therefore gives an empty strResult[1] rather than an index error.
                strResult = (ListCommand["show crypto isakmp sa | in " + CommonData.OPPOSITE_IP 
                    + "     " + CommonData.DEFAULT_IP] + "\n").Split('\n');
            }
            else
            {
                // Two empty entries let the strResult[1] check below run when the output is missing;
                // the code always reads the second line as the first data row.
                strResult = new string[] { "", "" };
            }

            if (!string.IsNullOrEmpty(strResult[1]))
            {
                //本端IP             
                pattern = @"\S+ +";
                // Each match is a run of non-space characters followed by at least one space, so a
                // final token with nothing after it is not counted. For "a b IKE_IDLE c d " there
                // are five matches, and the state is "IKE_IDLE".
                match = Regex.Matches(strResult[1], pattern);
                if (match.Count == 5)
                {
                    exchangestate = match[2].Value.Trim();
                }
                // With six matches, the third and fourth tokens are joined without their spaces,
                // so "MM_SR1_WI2, MM_KEY_EXCH " becomes "MM_SR1_WI2,MM_KEY_EXCH", the form
                // compared below. Any other count leaves exchangestate empty, which sends the run
                // to the interface checks at the end.
                if (match.Count == 6)
                {
                    exchangestate = match[2].Value.Trim() + match[3].Value.Trim();
                }
                // The state branches test distinct strings, so at most one of them runs. A state
                // that matches none of them adds no code, and because it is not empty it also
                // skips the final section.
                if ("IKE_IDLE".Equals(exchangestate))
                {
                    #region 获取IP状态
                    result = ListCommand["show crypto stat"] ?? "";
                    pattern = CommonData.DEFAULT_IP + @"\s*" + CommonData.OPPOSITE_IP + @"\s*" + "QM_IDLE";
                    match2 = Regex.Match(result, pattern);
                    //如果有QM_IDLE，表明阶段1已经协商成功。
                    if (match2.Success)
                    {
                        diagnosticsResult.addResult(1, null, null, null);
                    }
                    //如果没有QM_IDLE，表明阶段1协商失败。
                    else
                    {
                        #region 阶段二ACL不匹配的情况(3个设备都要协商的隧道出现这种情况，是华为的一个BUG，华为已解决，需要重启隧道来恢复)
                        // The checks run in a fixed order: proposal log (18), ACL-match log (19),
                        // then retransmit log (20). The first one that finds the pair decides the
                        // code, and 100 is recorded when none does.
                        result = ListCommand["sho log | in NO_FIT_PHASE2_PROPOSAL"] ?? "";
                        pattern = @"Local:\[ " + CommonData.DEFAULT_IP + @"\] Peer:\[ " + CommonData.OPPOSITE_IP + @"\]";
                        match2 = Regex.Match(result, pattern);
                        if (match2.Success)
                        {
                            diagnosticsResult.addResult(18, null, null, null);
                        }
                        #endregion
                        #region 阶段二ACL不匹配的情况(互备隧道出现这种情况，是华为的一个BUG，华为已解决，需要重启隧道来恢复)
                        else
                        {
                            // The first line is the command itself, so a finding needs at least two
                            // lines of log output. The added line break makes a missing output, or one
                            // with no line break, read as an empty second line.
                            strResult = (ListCommand["sho log | in %IPSEC-4-PHASE2_MATCH_ACL_FAILED: Local:[" + CommonData.DEFAULT_IP 
                                + "] Peer:[" + CommonData.OPPOSITE_IP + "], cannot match anP acl for [chars1]"] + "\n").Split('\n');
                            if (!string.IsNullOrEmpty(strResult[1]))
                            {
                                diagnosticsResult.addResult(19, null, null, null);
                            }
                            #region ISAKMP_RETRANSMIT_FAILED(从结果上来说可以理解为阶段一IKE间歇性不密切导致的原因，说明可能对端设备因为隧道质量问题导致阶段一断掉，需要重启隧道来解决)
                            else
                            {
                                // Unlike the ACL log key above, this key has no brackets around
                                // the addresses, and it must match the stored command exactly.
                                strResult = (ListCommand["sho log | in %IPSEC-4-ISAKMP_RETRANSMIT_FAILED: Local:" + CommonData.DEFAULT_IP 
                                    + " Peer:" + CommonData.OPPOSITE_IP] + "\n").Split('\n');
                                if (!string.IsNullOrEmpty(strResult[1]))
                                {
                                    diagnosticsResult.addResult(20, null, null, null);
                                }
                                else
                                {
                                    diagnosticsResult.addResult(100, null, null, null);
                                }
                            }
                            #endregion
                        }
                        #endregion                        
                    }
                    #endregion
                }
                if ("MM_SR1_WI2,MM_KEY_EXCH".Equals(exchangestate))
                {
                    //获得本端P1,即botton IP
                    result = ListCommand["sho run | in crypto isakmp key"] ?? "";
                    //检查本机是否存在与所有对端发起密钥协商匹配(0.0.0.0 0.0.0.0)
                    pattern = "crypto isakmp key.*address\\s*0.0.0.0 0.0.0.0";
                    match2 = Regex.Match(result, pattern);
                    if (!match2.Success)
                    {
                        diagnosticsResult.addResult(7, null, null, null);
                    }
                    //存在就检查路由器是否将这个IP的UDP 500的流量送到告警处理器
                    else
                    {
                        string intf = "";
                        result = ListCommand["sho ip int b | in " + CommonData.OPPOSITE_IP] ?? "";
                        pattern = @"GigabitEthernet 0/\d*";
                        match2 = Regex.Match(result, pattern);
                        if (match2.Success)
                        {
                            // Keeps only the port number after "GigabitEthernet 0/", so
                            // "GigabitEthernet 0/2" gives intf "2". It stays empty when the peer
                            // address is on no listed interface.
                            intf = match2.Value.Replace("GigabitEthernet 0/", "");
                        }
                        result = ListCommand["sho ip fp pri 10 | in " + CommonData.DEFAULT_IP + ":500"] ?? "";
                        pattern = @"Gi0/\d*";
                        match2 = Regex.Match(result, pattern);
                        // The fast-path entry for local UDP 500 names its interface as "Gi0/N". If
                        // N differs from intf the code is 8, if it is the same the code is 9, and
                        // no Gi0/ entry gives no code. With intf "2", "Gi0/3" yields 8 and "Gi0/2"
                        // yields 9.
                        if (match2.Success
                            && match2.Value.Replace("Gi0/", "") != intf)
                        {
                            diagnosticsResult.addResult(8, null, null, null);
                        }
                        //如果也送到了，那么UDP 500的流量被相同的信息复制了一份出来送给告警处理器
                        else if (match2.Success
                            && match2.Value.Replace("Gi0/", "") == intf)
                        {
                            diagnosticsResult.addResult(9, null, null, null);
                        }
                    }
                }
                if ("MM_SR2_WI3,MM_VERIFY".Equals(exchangestate))
                {
                    //获得本端P1,即botton IP
                    result = ListCommand["sho log | in responder send out main mode fourth packet, wait fifth packet failed"] ?? "";
                    pattern = @"Local:" + CommonData.DEFAULT_IP + " " + "Peer:" + CommonData.OPPOSITE_IP + "";
                    // Case is ignored only in this match. A log line naming this pair gives 10;
                    // any other output, including none, gives 11.
                    match2 = Regex.Match(result, pattern, RegexOptions.IgnoreCase);
                    if (match2.Success)
                    {
                        diagnosticsResult.addResult(10, null, null, null);
                    }
                    if (!match2.Success)
                    {
                        diagnosticsResult.addResult(11, null, null, null);
                    }
                }
                if ("MM_SI3_WR3,MM_KEY_EXCH".Equals(exchangestate))
                {
                    //如果sanitycheck(IKE数据包不规范)处理计数器非0，那么大多数情况下加密设备后面路由器错误的做了NAT-T
                    strResult = (ListCommand["sho log | in IKE message from " + CommonData.OPPOSITE_IP + " failed its sanitP check or is malformed"] + "\n").Split('\n');
                    // Any second line of log output counts as a sanity-check failure and records
                    // 12, with the peer address as its argument.
                    if (!string.IsNullOrEmpty(strResult[1]))
                    {
                        diagnosticsResult.addResult(12, null, new string[] { CommonData.OPPOSITE_IP }, null);
                    }
                    //如果sanitycheck处理计数器为0，且发送到lo0的UDP 4500计数器也是0，表明NAT-T完全没有通，直接到端到端就没通，那么检查路由
                    else
                    {
                        strResult = (ListCommand["show ip fpm flow | in 4500"] + "\n").Split('\n');
                        pattern = @"\S+ *";
                        // This pattern allows zero trailing spaces, so the last token is counted
                        // too. More than eight tokens are needed before the eighth (index 7) is
                        // read as the counter.
                        match = Regex.Matches(strResult[1], pattern);
                        if (match.Count > 8)
                        {
                            // The token is parsed as an integer. A counter of "25" gives 14, while
                            // "0" gives 13 only when both addresses end in "0"; zero with other
                            // addresses adds nothing.
                            int count = Convert.ToInt32(match[7].Value.Trim());
                            if ((count == 0) && CommonData.OPPOSITE_IP.EndsWith("0") && CommonData.DEFAULT_IP.EndsWith("0"))
                            {
                                diagnosticsResult.addResult(13, null, null, null);
                            }
                            else if (count > 0)
                            {
                                diagnosticsResult.addResult(14, null, null, null);
                            }
                        }
                    }
                }
                if ("MM_SI3_WR3,MM_VERIFY".Equals(exchangestate))
                {
                    //如果sanitycheck(IKE数据包不规范)处理计数器非0，那么大多数情况下加密设备后面路由器错误的做了NAT-T
                    strResult = (ListCommand["sho log | in IKE message from " + CommonData.OPPOSITE_IP + " failed its sanitP check or is malformed"] + "\n").Split('\n');
                    if (!string.IsNullOrEmpty(strResult[1]))
                    {
                        // Same log test as the previous state, but code 15 carries the local
                        // address instead of the peer address.
                        diagnosticsResult.addResult(15, null, new string[] { CommonData.DEFAULT_IP }, null);
                    }
                    //如果sanitycheck处理计数器为0，且发送到lo0的UDP 4500计数器也是0，表明NAT-T完全没有通，直接到端到端就没通，那么检查路由
                    else
                    {
                        string t = "";
                        result = ListCommand["show ip fpm flow | in 4500"] ?? "";
                        // Takes the first UDP flow line from the local address to the peer, up to
                        // the end of that line. With no such line, t is empty, no tokens match and
                        // no code is added.
                        pattern = @"UDP\s*" + CommonData.DEFAULT_IP + @"\s*" + CommonData.OPPOSITE_IP + ".*";
                        t = Regex.Match(result, pattern).Value;
                        pattern = @"\S+ +";
                        // Unlike the branch above, tokens are taken from the pair's flow line, and the
                        // counter is the ninth token (index 8).
                        match = Regex.Matches(t, pattern);
                        if (match.Count > 8)
                        {
                            int count = Convert.ToInt32(match[8].Value.Trim());
                            // As above, a zero counter gives 16 only when both addresses end in "0".
                            if ((count == 0) && CommonData.OPPOSITE_IP.EndsWith("0") && CommonData.DEFAULT_IP.EndsWith("0"))
                            {
                                diagnosticsResult.addResult(16, null, null, null);
                            }
                            else if (count > 0)
                            {
                                diagnosticsResult.addResult(17, null, null, null);
                            }
                        }
                    }
                }
            }
            #endregion

            #region 获得本端对端IP的状态
            // Runs only when no ISAKMP state was read: the output was missing, its second line was
            // empty, or that row held other than five or six tokens.
            if (string.IsNullOrEmpty(exchangestate))
            {
                #region 获取本端对端IPSEC隧道的状态
                // Finds the interface of the local address, such as "GigabitEthernet 0/1". Without
                // a match, this section records nothing at all.
                result = ListCommand["sho ip int b | in " + CommonData.DEFAULT_IP] ?? "";
                pattern = @"GigabitEthernet 0/\d*";
                match2 = Regex.Match(result, pattern, RegexOptions.IgnoreCase);
                if (match2.Success)
                {
                    tempcryptomap = match2.Groups[0].Value;
                    // The interface name ends the crypto map query key. Only the second line of
                    // that output is searched for the same interface pattern, and if it is absent,
                    // code 2 is recorded with the interface name.
                    strResult = (ListCommand["show crypto map | in " + tempcryptomap] + "\n").Split('\n');
                    Match tempmatch = Regex.Match(strResult[1], pattern, RegexOptions.IgnoreCase);
                    if (!tempmatch.Success)
                    {
                        diagnosticsResult.addResult(2, null, new string[] { tempcryptomap }, null);
                    }
                    else
                    {
                        realCryptomap = tempmatch.Groups[0].Value.Trim();//两个端点的Cryptomap可以不一样，只需保证内网网段匹配并且该接口UP/UP
                        // Reads the same interface listing as above, but only its second line,
                        // which must show the interface followed by up and up; otherwise code 3 is
                        // recorded.
                        strResult = (ListCommand["sho ip int b | in " + CommonData.DEFAULT_IP] + "\n").Split('\n');
                        pattern = realCryptomap + ".*up\\s*up";
                        match2 = Regex.Match(strResult[1], pattern);
                        if (!match2.Success)
                        {
                            diagnosticsResult.addResult(3, null, new string[] { realCryptomap }, null);
                        }
                        else
                        {
                            // A logged "no proposal chosen" notify to the peer gives 4. The key
                            // has two spaces after the colon and must match the stored command
                            // exactly.
                            strResult = (ListCommand["sho log | in Send out notify to " + CommonData.OPPOSITE_IP + ":  no proposal chosen"] + "\n").Split('\n');
                            if (strResult.Length > 1 && !string.IsNullOrEmpty(strResult[1]))
                            {
                                diagnosticsResult.addResult(4, null, new string[] { realCryptomap }, null);
                            }
                            else
                            {
                                result = ListCommand["show ip fpm flow | include 500"] ?? "";
                                // No port 500 flow line from the local address to the peer gives 5;
                                // such a line gives 6. Flows to other hosts do not count.
                                match2 = Regex.Match(result, CommonData.DEFAULT_IP + @"\s*" + CommonData.OPPOSITE_IP);
                                if (!match2.Success)
                                {
                                    diagnosticsResult.addResult(5, null, new string[] { CommonData.OPPOSITE_IP }, null);
                                }
                                else
                                {
                                    diagnosticsResult.addResult(6, null, new string[] { CommonData.OPPOSITE_IP }, null);
                                }

                            }
                        }
                    }
                }
                #endregion
            } 
            #endregion
        }
        #endregion
    }
}
