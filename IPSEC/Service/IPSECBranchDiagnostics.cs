/*
 * Classifies the IKE negotiation between the local address (CommonData.DEFAULT_IP) and the peer
 * (CommonData.OPPOSITE_IP), reading only command outputs already collected into a
 * NameValueCollection keyed by the exact command text. The ISAKMP SA line for the pair gives a
 * state string, and that state selects one chain of log, flow-counter and configuration lookups.
 * When no state is found, the interface and crypto map holding the local address are checked
 * instead. Each finding is reported as a numbered code through DiagnosticsResult.addResult, and
 * code 100 is added after every path.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Specialized;
using dotNetBar;
using DeviceCommon.Tools;
using DeviceCommon.Service;

namespace IPSEC.Service
{
    /// <summary>
    /// Keeps only references taken from the DiagnosticsResult passed in. One call to
    /// ipsecBranchDiagnostics does the whole analysis and can add several codes.
    /// </summary>
    public class IPSECBranchDiagnostics
    {
        /// <summary>
        /// Maps full command text to its output. A key that was not collected reads as null, and
        /// null + "\n" splits into two empty strings, so such lookups fall into the not-found
        /// branches.
        /// </summary>
        private NameValueCollection ListCommand;

        private CommonDiagnostics commonDiagnostics;

        private DiagnosticsResult diagnosticsResult;

        #region Constructor
        /// <summary>
        /// Takes the command outputs and the shared CommonDiagnostics from the result object, so
        /// every code added later goes to that same object.
        /// </summary>
        public IPSECBranchDiagnostics(DiagnosticsResult diagnosticsResult)
        {
            this.ListCommand = diagnosticsResult.ListCommand;
            this.commonDiagnostics = diagnosticsResult.commonDiagnostics;
            this.diagnosticsResult = diagnosticsResult;
        }
        #endregion

        /// <summary>
        /// Only the element after index 0 of each split output is examined. The state checks are
        /// separate ifs, but they compare one fixed string, so at most one of them runs. A status
        /// left empty, whether from no SA line or from a line with a field count other than five or
        /// six, sends control to the interface checks instead.
        /// </summary>
        public void ipsecBranchDiagnostics()
        {
            MatchCollection mc;
            Match regex;

            string result = "";
            string pattern = "";
            string status = "";
            string interfaceStr = "";
            // Defaults keep index 1 empty when the SA command returned nothing, which leaves
            // status empty and leads to the interface checks at the end. Below, the added line
            // break does the same for an output with no line break or one not collected.
            string[] strResult = { "", "" };

            // The key must match the collected command text exactly, including the five spaces
            // between the two addresses.
            if (!string.IsNullOrEmpty(ListCommand["show crypto isakmp sa | in " + CommonData.OPPOSITE_IP + "     " + CommonData.DEFAULT_IP]))
            {
                strResult = (ListCommand["show crypto isakmp sa | in " + CommonData.OPPOSITE_IP + "     " + CommonData.DEFAULT_IP] + "\n").Split('\n');
            }
            if (!string.IsNullOrEmpty(strResult[1]))
            {
                // Each field is taken with its trailing spaces. With five fields the state is the
                // third. With six, the state was printed as two fields, and these are joined
                // without a space: "MM_SI1_WR1," and "MM_SA_SETUP" become
                // "MM_SI1_WR1,MM_SA_SETUP", the form compared below.
                pattern = "\\S+ *";
                mc = Regex.Matches(strResult[1], pattern);
                if (mc.Count == 5)
                {
                    status = mc[2].Value.Trim();
                }
                else if (mc.Count == 6)
                {
                    status = mc[2].Value.Trim() + mc[3].Value.Trim();
                }

                // A QM_IDLE entry for local-then-peer in the crypto statistics gives 1. Otherwise
                // three log searches run in order, and the first that finds a line gives 17, 18 or
                // 19; if none does, the result is 20.
                if ("IKE_IDLE".Equals(status))
                {
                    // The ?? "" keeps Regex.Match from receiving null when the statistics output
                    // was not collected.
                    result = ListCommand["show crypto stat"] ?? "";
                    pattern = CommonData.DEFAULT_IP + "\\s*" + CommonData.OPPOSITE_IP + "\\s*QM_IDLE";
                    regex = Regex.Match(result, pattern);
                    if (regex.Success)
                    {
                        diagnosticsResult.addResult(1);
                    }
                    else
                    {
                        strResult = (ListCommand["sho log | in IPSEC-5-RECV_NOTICE: Local:" + CommonData.OPPOSITE_IP + " Peer:" + CommonData.DEFAULT_IP + ", no proposal chosen"] + "\n").Split('\n');
                        if (!string.IsNullOrEmpty(strResult[1]))
                        {
                            diagnosticsResult.addResult(17);
                        }
                        else
                        {
                            strResult = (ListCommand["sho log | in %IPSEC-4-PHASE2_MATCH_ACL_FAILED: Local:[" + CommonData.DEFAULT_IP + "] Peer:[" + CommonData.OPPOSITE_IP + "], cannot match anP acl for [chars1]"] + "\n").Split('\n');
                            if (!string.IsNullOrEmpty(strResult[1]))
                            {
                                diagnosticsResult.addResult(18);
                            }
                            else
                            {
                                strResult = (ListCommand["sho log | in %IPSEC-4-ISAKMP_RETRANSMIT_FAILED: Local:" + CommonData.DEFAULT_IP + " Peer:" + CommonData.OPPOSITE_IP] + "\n").Split('\n');
                                if (!string.IsNullOrEmpty(strResult[1]))
                                {
                                    diagnosticsResult.addResult(19);
                                }
                                else
                                {
                                    diagnosticsResult.addResult(20);
                                }
                            }
                        }
                    }
                }

                if ("MM_SI1_WR1,MM_SA_SETUP".Equals(status))
                {
                    // Looks for the port-500 flow line between the two addresses and splits it on
                    // "\S+ +", which counts a field only when spaces follow it. The eighth field
                    // is parsed as an integer; Convert.ToInt32 accepts its trailing spaces but
                    // throws FormatException on non-numeric text. A positive count gives 5, and
                    // zero leads to the interface checks.
                    result = ListCommand["show ip fpm flow | in 500"] ?? "";
                    pattern = ".*" + CommonData.DEFAULT_IP + "\\s*" + CommonData.OPPOSITE_IP + "\\s*\\d*\\s*500.*";
                    regex = Regex.Match(result, pattern);
                    if (regex.Success)
                    {
                        pattern = "\\S+ +";
                        mc = Regex.Matches(regex.Value, pattern);
                        if (mc.Count > 7)
                        {
                            int count = Convert.ToInt32(mc[7].Value);
                            if (count > 0)
                            {
                                diagnosticsResult.addResult(5, null, new string[] { });
                            }
                            else if (count == 0)
                            {
                                // Finds the GigabitEthernet interface holding the local address.
                                // It then looks for a fast-path entry from local port 500 to peer
                                // port 500 on a Gi0/ interface; no such entry gives 6 with the
                                // interface name.
                                strResult = (ListCommand["sho ip int b | in " + CommonData.DEFAULT_IP] + "\n").Split('\n');
                                pattern = "GigabitEthernet 0/\\d*";
                                regex = Regex.Match(strResult[1], pattern);
                                if (regex.Success)
                                {
                                    interfaceStr = regex.Value;
                                    result = ListCommand["sho ip fp pri 10 | in " + CommonData.DEFAULT_IP + ":500"] ?? "";
                                    pattern = ".*" + CommonData.DEFAULT_IP + ":500\\s*" + CommonData.OPPOSITE_IP + ":500" + ".*Gi0/\\d*" + ".*";
                                    regex = Regex.Match(result, pattern);
                                    if (regex.Success)
                                    {
                                        pattern = "\\S+ +";
                                        mc = Regex.Matches(regex.Value, pattern);
                                        // Compares port numbers across the two spellings: "-Gi0/"
                                        // is removed from the sixth field and "GigabitEthernet 0/"
                                        // from the interface name, so a field "-Gi0/1" and
                                        // "GigabitEthernet 0/1" both reduce to "1". Only on
                                        // agreement is the log searched: a "no proposal chosen"
                                        // line gives 7 and none gives 8. A mismatch adds nothing.
                                        if (mc[5].Value.Replace("-Gi0/", "") != null && mc[5].Value.Replace("-Gi0/", "").Trim().Equals(interfaceStr.Replace("GigabitEthernet 0/", "").Trim()))
                                        {
                                            strResult = (ListCommand["sho log | in no proposal chosen"] + "\n").Split('\n');
                                            if (strResult.Length >= 2 && !string.IsNullOrEmpty(strResult[1]))
                                            {
                                                diagnosticsResult.addResult(7);
                                            }
                                            else
                                            {
                                                diagnosticsResult.addResult(8);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        diagnosticsResult.addResult(6, null, new string[] { interfaceStr });
                                    }
                                }
                            }
                        }
                    }
                }

                // Reads only the second element of the pre-shared key configuration. A key line
                // naming the peer address gives 10; otherwise the result is 9.
                if ("MM_SI2_WR2,MM_KEY_EXCH".Equals(status))
                {
                    strResult = (ListCommand["sho run | in crypto isakmp key"] + "\n").Split('\n');
                    pattern = "address\\s*" + CommonData.OPPOSITE_IP;
                    regex = Regex.Match(strResult[1], pattern);
                    if (regex.Success)
                    {
                        diagnosticsResult.addResult(10);
                    }
                    else
                    {
                        diagnosticsResult.addResult(9);
                    }
                }

                // A malformed-message log from the peer gives 11. Otherwise each UDP flow line
                // from local to peer in the port-4500 output is checked separately, so this branch
                // can add several codes.
                if ("MM_SI3_WR3,MM_KEY_EXCH".Equals(status))
                {
                    strResult = (ListCommand["sho log | in IKE message from " + CommonData.OPPOSITE_IP + " failed its sanity check or is malformed"] + "\n").Split('\n');
                    if (!string.IsNullOrEmpty(strResult[1]))
                    {
                        diagnosticsResult.addResult(11, null, new string[] { CommonData.DEFAULT_IP });
                    }
                    else
                    {
                        result = ListCommand["show ip fpm flow | in 4500"] ?? "";
                        pattern = "UDP\\s*" + CommonData.DEFAULT_IP + "\\s*" + CommonData.OPPOSITE_IP + ".*";
                        mc = Regex.Matches(result, pattern);

                        // Reassigning mc inside the loop leaves the iteration intact, because
                        // foreach already holds the enumerator of the collection it started with.
                        foreach (Match _regex in mc)
                        {
                            pattern = "\\S+ +";
                            mc = Regex.Matches(_regex.Value, pattern);
                            if (mc.Count > 8)
                            {
                                // The ninth field is the count. Zero adds 12 only when both
                                // addresses end in "0", and a positive count adds 13. Zero with
                                // other addresses adds nothing.
                                int count = Convert.ToInt32(mc[8].Value.Trim());
                                if (count == 0 && CommonData.DEFAULT_IP.EndsWith("0") && CommonData.OPPOSITE_IP.EndsWith("0"))
                                {
                                    diagnosticsResult.addResult(12);
                                }
                                else if (count > 0)
                                {
                                    diagnosticsResult.addResult(13, null, new string[] { CommonData.DEFAULT_IP });
                                }
                            }
                        }
                    }
                }

                // Same scheme with codes 14, 15 and 16. The flow output here is read under the key
                // spelled with "include", which is a separate entry from the "in" key above.
                if ("MM_SI3_WR3,MM_VERIFY".Equals(status))
                {
                    strResult = (ListCommand["sho log | in IKE message from " + CommonData.OPPOSITE_IP + " failed its sanity check or is malformed"] + "\n").Split('\n');
                    if (!string.IsNullOrEmpty(strResult[1]))
                    {
                        diagnosticsResult.addResult(14, null, new string[] { CommonData.DEFAULT_IP });
                    }
                    else
                    {
                        result = ListCommand["show ip fpm flow | include 4500"] ?? "";
                        pattern = "UDP\\s*" + CommonData.DEFAULT_IP + "\\s*" + CommonData.OPPOSITE_IP + ".*";
                        mc = Regex.Matches(result, pattern);

                        foreach (Match _regex in mc)
                        {
                            pattern = "\\S+ +";
                            mc = Regex.Matches(_regex.Value, pattern);
                            if (mc.Count > 8)
                            {
                                int count = Convert.ToInt32(mc[8].Value.Trim());
                                if (count == 0 && CommonData.DEFAULT_IP.EndsWith("0") && CommonData.OPPOSITE_IP.EndsWith("0"))
                                {
                                    diagnosticsResult.addResult(15);
                                }
                                else if (count > 0)
                                {
                                    diagnosticsResult.addResult(16);
                                }
                            }
                        }
                    }
                }
            }

            // Also runs when an SA line was present but had neither five nor six fields. Finds the
            // local interface; if no crypto map line mentions it, 2 is added.
            if (string.IsNullOrEmpty(status))
            {
                strResult = (ListCommand["sho ip int b | in " + CommonData.DEFAULT_IP] + "\n").Split('\n');
                pattern = "GigabitEthernet 0/\\d*";
                regex = Regex.Match(strResult[1], pattern);
                if (regex.Success)
                {
                    interfaceStr = regex.Value;
                    strResult = (ListCommand["show crypto map | in " + interfaceStr] + "\n").Split('\n');
                    if (string.IsNullOrEmpty(strResult[1]))
                    {
                        diagnosticsResult.addResult(2, null, new string[] { interfaceStr });
                    }
                    else
                    {
                        // "\d+" needs at least one digit, so an interface name without a port
                        // number never equals the match and nothing is added.
                        pattern = "GigabitEthernet 0/\\d+";
                        regex = Regex.Match(strResult[1], pattern);
                        if (interfaceStr.Equals(regex.Value))
                        {
                            // This output matched the interface pattern above, so it is not null
                            // here. The whole output is searched for "up up": a match gives 3 with
                            // the interface and local address, and no match gives 4.
                            result = ListCommand["sho ip int b | in " + CommonData.DEFAULT_IP];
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
            diagnosticsResult.addResult(100);
        }
    }
}
