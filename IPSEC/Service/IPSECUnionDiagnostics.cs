/*
 * Classifies the IKE negotiation seen from both ends, an HQ device and the opposite device, using
 * command outputs collected on each (HQListCommand and OppositeListCommand). Findings are reported
 * as numbered codes through DiagnosticsResult.addResult. Whether each end shows an ISAKMP SA line
 * for the other selects one of three mutually exclusive regions: both lines present, only the
 * opposite line present, or neither. Within a region, the pair of states or the interface setup
 * picks a chain of log, configuration and fast-path checks. When only the HQ line is present, no
 * region runs and nothing is added; no closing code is appended on any path.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Specialized;
using dotNetBar;
using DeviceCommon.Service;
using DeviceCommon.Tools;

namespace IPSEC.Service
{
    /// <summary>
    /// Needs a DiagnosticsResult whose logModel holds both command collections. The constructor
    /// dereferences logModel, so a null one throws NullReferenceException.
    /// </summary>
    public class IPSECUnionDiagnostics
    {
        private NameValueCollection ListCommand;

        /// <summary>
        /// Outputs collected on the HQ end, keyed by exact command text; a missing key reads as
        /// null.
        /// </summary>
        private NameValueCollection HQListCommand;

        /// <summary>
        /// Outputs collected on the opposite end. Where a command names both ends, it is looked up
        /// with the two addresses in reverse order from the HQ key.
        /// </summary>
        private NameValueCollection OppositeListCommand;

        private CommonDiagnostics commonDiagnostics;

        private DiagnosticsResult diagnosticsResult;

        #region Constructor
        /// <summary>
        /// Builds its own CommonDiagnostics from the log model rather than taking one from the
        /// result object.
        /// </summary>
        public IPSECUnionDiagnostics(DiagnosticsResult diagnosticsResult)
        {
            this.ListCommand = diagnosticsResult.ListCommand;
            this.commonDiagnostics = new CommonDiagnostics(diagnosticsResult.logModel);
            this.diagnosticsResult = diagnosticsResult;
            this.HQListCommand = diagnosticsResult.logModel.CommandListQuery;
            this.OppositeListCommand = diagnosticsResult.logModel.OppositeCommandListQuery;
        }
        #endregion

        public void ipsecUnionDiagnostics()
        {
            MatchCollection mc;
            Match regex;

            string result = "";
            string pattern = "";
            string[] strResult;
            string strHQ = "";
            string strOpposite = "";
            string interfaceStr = "";
            // Two empty strings stand for an end without SA output and keep index 1 readable in
            // the region tests below.
            string[] hqResult = { "", "" };
            string[] oppositeResult = { "", "" };

            // The opposite end lists the local address first and the peer second. Both keys must
            // match the collected text exactly, including the five spaces.
            if (!string.IsNullOrEmpty(OppositeListCommand["show crypto isakmp sa | in " + CommonData.DEFAULT_IP + "     " + CommonData.OPPOSITE_IP]))
            {
                // Index 0 holds the first line of the output and index 1 the first line after it.
                // The checks below read only index 1; the added line break makes an output with no
                // line break, or a missing one, read as an empty index 1.
                oppositeResult = (OppositeListCommand["show crypto isakmp sa | in " + CommonData.DEFAULT_IP + "     " + CommonData.OPPOSITE_IP] + "\n").Split('\n');
            }

            if (!string.IsNullOrEmpty(HQListCommand["show crypto isakmp sa | in " + CommonData.OPPOSITE_IP + "     " + CommonData.DEFAULT_IP]))
            {
                hqResult = (HQListCommand["show crypto isakmp sa | in " + CommonData.OPPOSITE_IP + "     " + CommonData.DEFAULT_IP] + "\n").Split('\n');
            }

            #region Auxiliary positioning link 1

            // "\S+ +" counts a field only when spaces follow it, so a last field at line end is
            // not counted. With five counted fields the state is the third. With six, the state
            // spans two fields, which are joined without a space into strings such as
            // "MM_SI2_WR2,MM_KEY_EXCH". Any other count leaves the state empty, and then no block
            // below matches.
            if (!string.IsNullOrEmpty(hqResult[1]) && !string.IsNullOrEmpty(oppositeResult[1]))
            {
                pattern = "\\S+ +";

                mc = Regex.Matches(hqResult[1], pattern);
                if (mc.Count == 5)
                {
                    strHQ = mc[2].Value.Trim();
                }
                else if (mc.Count == 6)
                {
                    strHQ = mc[2].Value.Trim() + mc[3].Value.Trim();
                }

                mc = Regex.Matches(oppositeResult[1], pattern);
                if (mc.Count == 5)
                {
                    strOpposite = mc[2].Value.Trim();
                }
                else if (mc.Count == 6)
                {
                    strOpposite = mc[2].Value.Trim() + mc[3].Value.Trim();
                }

                // A QM_IDLE entry for peer-then-local in the HQ crypto statistics gives 1.
                // Otherwise three HQ log texts are searched in order, giving 14, 15 or 16 for the
                // first found; if none is found, the result is 20.
                if ("IKE_IDLE".Equals(strHQ) && "IKE_IDLE".Equals(strOpposite))
                {
                    result = HQListCommand["show crypto stat"] ?? "";
                    pattern = CommonData.OPPOSITE_IP + "\\s*" + CommonData.DEFAULT_IP + "\\s*QM_IDLE";
                    regex = Regex.Match(result, pattern);
                    if (regex.Success)
                    {
                        diagnosticsResult.addResult(1);
                    }
                    else
                    {
                        strResult = (HQListCommand["sho log | in NO_FIT_PHASE2_PROPOSAL: Local:[" + CommonData.DEFAULT_IP + "] Peer:[" + CommonData.OPPOSITE_IP + "]"] + "\n").Split('\n');
                        if (!string.IsNullOrEmpty(strResult[1]))
                        {
                            diagnosticsResult.addResult(14);
                        }
                        else
                        {
                            strResult = (HQListCommand["sho log | in %IPSEC-4-PHASE2_MATCH_ACL_FAILED: Local:[" + CommonData.DEFAULT_IP + "] Peer:[" + CommonData.OPPOSITE_IP + "], cannot match anP acl for [chars1]"] + "\n").Split('\n');
                            if (!string.IsNullOrEmpty(strResult[1]))
                            {
                                diagnosticsResult.addResult(15);
                            }
                            else
                            {
                                strResult = (HQListCommand["sho log | in %IPSEC-4-ISAKMP_RETRANSMIT_FAILED: Local:" + CommonData.DEFAULT_IP + " Peer:" + CommonData.OPPOSITE_IP] + "\n").Split('\n');
                                if (!string.IsNullOrEmpty(strResult[1]))
                                {
                                    diagnosticsResult.addResult(16);
                                }
                                else
                                {
                                    diagnosticsResult.addResult(20);
                                }
                            }
                        }
                    }
                }

                // Three accepted pairings: both ends in MM_SR1_WI2, or one end in MM_SR1_WI2 and
                // the other in MM_SI2_WR2. Both ends in MM_SI2_WR2 is not one of them.
                bool hai1 = "MM_SR1_WI2,MM_KEY_EXCH".Equals(strHQ) && "MM_SR1_WI2,MM_KEY_EXCH".Equals(strOpposite);
                bool hai2 = "MM_SI2_WR2,MM_KEY_EXCH".Equals(strHQ) && "MM_SR1_WI2,MM_KEY_EXCH".Equals(strOpposite);
                bool hai3 = "MM_SR1_WI2,MM_KEY_EXCH".Equals(strHQ) && "MM_SI2_WR2,MM_KEY_EXCH".Equals(strOpposite);

                if (hai1 || hai2 || hai3)
                {
                    strResult = (HQListCommand["sho log | in GET_PRE_SHARED_KEY_FAILED"] + "\n").Split('\n');
                    if (!string.IsNullOrEmpty(strResult[1]))
                    {
                        diagnosticsResult.addResult(10);
                    }
                    else
                    {
                        result = HQListCommand["sho run | in crypto isakmp key"] ?? "";
                        pattern = "address\\s*0.0.0.0\\s*0.0.0.0";
                        regex = Regex.Match(result, pattern);
                        if (regex.Success)
                        {
                            strResult = (OppositeListCommand["sho log | in responder send out main mode second packet, wait third packet failed"] + "\n").Split('\n');
                            if (!string.IsNullOrEmpty(strResult[1]))
                            {
                                diagnosticsResult.addResult(10);
                            }
                            else
                            {
                                diagnosticsResult.addResult(11);
                            }
                        }
                        else
                        {
                            diagnosticsResult.addResult(10);
                        }
                    }
                }

                // Covers HQ in MM_SR2_WI3,MM_VERIFY with the opposite end in
                // MM_SI2_WR2,MM_KEY_EXCH. A fourth-packet failure log on HQ for this local/peer
                // pair gives 11. A pre-shared key failure on the opposite end naming the local
                // address in exactly this state gives 12, and so does an opposite end with no key
                // line.
                if ("MM_SR2_WI3,MM_VERIFY".Equals(strHQ) && "MM_SI2_WR2,MM_KEY_EXCH".Equals(strOpposite))
                {
                    result = HQListCommand["sho log | in responder send out main mode fourth packet, wait fifth packet failed"] ?? "";
                    pattern = "Local:" + CommonData.DEFAULT_IP + " Peer:" + CommonData.OPPOSITE_IP;
                    regex = Regex.Match(result, pattern);
                    if (regex.Success)
                    {
                        diagnosticsResult.addResult(11);
                    }
                    else
                    {
                        result = OppositeListCommand["sho log | in Cannot get pre-shared keys for peer"] ?? "";
                        pattern = "Cannot get pre-shared keys for peer " + CommonData.DEFAULT_IP + ", current state:MM_SI2_WR2,MM_KEY_EXCH";
                        regex = Regex.Match(result, pattern);
                        if (regex.Success)
                        {
                            diagnosticsResult.addResult(12);
                        }
                        else
                        {
                            strResult = (OppositeListCommand["sho run | in crypto isakmp key"] + "\n").Split('\n');
                            if (string.IsNullOrEmpty(strResult[1]))
                            {
                                diagnosticsResult.addResult(12);
                            }
                            else
                            {
                                // A key line for the local address gives 13; a key line for
                                // another address adds nothing.
                                pattern = "address\\s*" + CommonData.DEFAULT_IP;
                                regex = Regex.Match(strResult[1], pattern);
                                if (regex.Success)
                                {
                                    diagnosticsResult.addResult(13);
                                }
                            }
                        }
                    }
                }

                // With the opposite end in MM_SI3_WR3,MM_VERIFY, either a fourth-packet failure
                // log on HQ or a fifth-packet failure log on the opposite end gives 17. Failing
                // both, the key parts of the two ends' decrypted key lines are compared.
                if ("MM_SR2_WI3,MM_VERIFY".Equals(strHQ) && "MM_SI3_WR3,MM_VERIFY".Equals(strOpposite))
                {
                    result = HQListCommand["sho log | in responder send out main mode fourth packet, wait fifth packet failed"] ?? "";
                    pattern = "Local:" + CommonData.DEFAULT_IP + " Peer:" + CommonData.OPPOSITE_IP;
                    regex = Regex.Match(result, pattern);
                    if (regex.Success)
                    {
                        diagnosticsResult.addResult(17);
                    }
                    else
                    {
                        result = OppositeListCommand["sho log | in initiator send out main mode fifth packet, wait sixth packet failed"] ?? "";
                        pattern = "Local:" + CommonData.DEFAULT_IP + " Peer:" + CommonData.OPPOSITE_IP;
                        regex = Regex.Match(result, pattern);
                        if (regex.Success)
                        {
                            diagnosticsResult.addResult(17);
                        }
                        else
                        {
                            // Both outputs get an added line break, so an end whose output is
                            // missing yields an empty key part. Two missing outputs compare equal
                            // and give 13.
                            string[] hqCryptoResult = (HQListCommand["sho crypto isakmp key decrypt"] + "\n").Split('\n');
                            string[] oppositeCryptoResult = (OppositeListCommand["sho crypto isakmp key decrypt"] + "\n").Split('\n');
                            // Keeps only the text before "address" (or "hostname") on the first key
                            // line, so the two ends are compared on the key part alone and the peer
                            // addresses are ignored. A missing line compares as empty.
                            string tmpStr1 = string.IsNullOrEmpty(hqCryptoResult[1]) ? "" : Regex.Split(hqCryptoResult[1], "address|hostname")[0];
                            string tmpStr2 = string.IsNullOrEmpty(oppositeCryptoResult[1]) ? "" : Regex.Split(oppositeCryptoResult[1], "address|hostname")[0];
                            // Different key text gives 17, and equal text gives 13.
                            if (!tmpStr1.Equals(tmpStr2))
                            {
                                diagnosticsResult.addResult(17);
                            }
                            else
                            {
                                diagnosticsResult.addResult(13);
                            }
                        }
                    }
                }
            }
            #endregion

            #region Auxiliary positioning link 2

            // Only the opposite end has an SA line, and its state is parsed as in the first
            // region. strOpposite is still empty on entry, because the first region cannot have
            // run.
            if (string.IsNullOrEmpty(hqResult[1]) && !string.IsNullOrEmpty(oppositeResult[1]))
            {
                pattern = "\\S+ +";

                mc = Regex.Matches(oppositeResult[1], pattern);
                if (mc.Count == 5)
                {
                    strOpposite = mc[2].Value.Trim();
                }
                else if (mc.Count == 6)
                {
                    strOpposite = mc[2].Value.Trim() + mc[3].Value.Trim();
                }
                // Only MM_SI1_WR1,MM_SA_SETUP is handled here. The HQ interface holding the local
                // address must carry a crypto map; otherwise 5 is added with the interface name.
                if ("MM_SI1_WR1,MM_SA_SETUP".Equals(strOpposite))
                {
                    strResult = (HQListCommand["sho ip int b | in " + CommonData.DEFAULT_IP] + "\n").Split('\n');
                    if (!string.IsNullOrEmpty(strResult[1]))
                    {
                        pattern = "GigabitEthernet 0/\\d*";
                        regex = Regex.Match(strResult[1], pattern);
                        if (regex.Success)
                        {
                            interfaceStr = regex.Value;
                            strResult = (HQListCommand["show crypto map | in " + interfaceStr] + "\n").Split('\n');
                            if (string.IsNullOrEmpty(strResult[1]))
                            {
                                diagnosticsResult.addResult(5, null, new string[] { interfaceStr });
                            }
                            else
                            {
                                // pattern still holds the "\d*" interface pattern. The interface
                                // on the crypto map line must therefore equal the HQ interface
                                // name exactly, or nothing is added.
                                regex = Regex.Match(strResult[1], pattern);
                                if (interfaceStr.Equals(regex.Value))
                                {
                                    // The index stays in range without an added line break: the
                                    // same output gave a non-empty second element above, so it
                                    // contains a line break. The up/up test is tied to this
                                    // interface name, and failing it gives 6.
                                    strResult = HQListCommand["sho ip int b | in " + CommonData.DEFAULT_IP].Split('\n');
                                    pattern = interfaceStr + ".*up\\s*up";
                                    regex = Regex.Match(strResult[1], pattern);
                                    if (!regex.Success)
                                    {
                                        diagnosticsResult.addResult(6, null, new string[] { interfaceStr });
                                    }
                                    else
                                    {
                                        // Takes the opposite end's interface for the peer address
                                        // and the Gi0/ interface on its first fast-path line for
                                        // port 500, and reduces both to port numbers before
                                        // comparing. For example, "GigabitEthernet 0/2" and
                                        // "Gi0/2" both give "2". A mismatch gives 7 with the
                                        // opposite interface, and no fast-path match adds nothing.
                                        strResult = (OppositeListCommand["sho ip int b | in " + CommonData.OPPOSITE_IP] + "\n").Split('\n');
                                        pattern = "GigabitEthernet 0/\\d*";
                                        regex = Regex.Match(strResult[1], pattern);
                                        if (regex.Success)
                                        {
                                            interfaceStr = regex.Value;
                                            strResult = (OppositeListCommand["sho ip fp pri 10 | in " + CommonData.OPPOSITE_IP + ":500"] + "\n").Split('\n');
                                            pattern = "Gi0/\\d*";
                                            regex = Regex.Match(strResult[1], pattern);
                                            if (regex.Success)
                                            {
                                                if (interfaceStr.Replace("GigabitEthernet 0/", "").Equals(regex.Value.Replace("Gi0/", "")))
                                                {
                                                    result = OppositeListCommand["sho log | in " + CommonData.OPPOSITE_IP + "-->" + CommonData.DEFAULT_IP + " : no proposal chosen"] ?? "";
                                                    // The command text is removed before the emptiness
                                                    // test, so an output holding only that text counts
                                                    // as no log line. A remaining line gives 8, and none
                                                    // gives 9.
                                                    result = result.Replace("sho log | in " + CommonData.OPPOSITE_IP + "-->" + CommonData.DEFAULT_IP + " : no proposal chosen", "");
                                                    if (!string.IsNullOrEmpty(result))
                                                    {
                                                        diagnosticsResult.addResult(8);
                                                    }
                                                    else
                                                    {
                                                        diagnosticsResult.addResult(9);
                                                    }
                                                }
                                                else
                                                {
                                                    diagnosticsResult.addResult(7, null, new string[] { interfaceStr });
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
            #endregion

            #region Auxiliary positioning link 3

            // Neither end has an SA line. The opposite end's interface for the peer address is
            // found, and if no crypto map line names it, 2 is added.
            if (string.IsNullOrEmpty(hqResult[1]) && string.IsNullOrEmpty(oppositeResult[1]))
            {
                strResult = (OppositeListCommand["sho ip int b | in " + CommonData.OPPOSITE_IP] + "\n").Split('\n');
                pattern = "GigabitEthernet 0/\\d*";
                regex = Regex.Match(strResult[1], pattern);
                if (regex.Success)
                {
                    interfaceStr = regex.Value;
                    strResult = (OppositeListCommand["show crypto map | in " + interfaceStr] + "\n").Split('\n');
                    if (string.IsNullOrEmpty(strResult[1]))
                    {
                        diagnosticsResult.addResult(2, null, new string[] { interfaceStr });
                    }
                    else
                    {
                        // "\d+" needs a port digit. When the matched interface differs from the
                        // one found above, nothing is added.
                        pattern = "GigabitEthernet 0/\\d+";
                        regex = Regex.Match(strResult[1], pattern);
                        if (interfaceStr.Equals(regex.Value))
                        {
                            // Searches the whole output for the opposite end's own address, not
                            // only its first line, for an "up up" status.
                            result = OppositeListCommand["sho ip int b | in " + CommonData.OPPOSITE_IP];
                            // This output matched the interface pattern above, so it is not null.
                            // Finding "up up" gives 3 with the interface and the local address;
                            // otherwise the result is 4 with the interface passed twice.
                            pattern = "up\\s*up";
                            regex = Regex.Match(result, pattern);
                            if (regex.Success)
                            {
                                diagnosticsResult.addResult(3, null, new string[] { interfaceStr, CommonData.DEFAULT_IP });
                            }
                            else
                            {
                                diagnosticsResult.addResult(4, null, new string[] { interfaceStr, interfaceStr });
                            }
                        }
                    }
                }
            }
            #endregion
        }
    }
}
