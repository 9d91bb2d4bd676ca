using System.Collections.Generic;
using System.IO;
using System.Linq;
using dotNetBar;
using Xunit;

namespace TordeRen.Tests
{
    /// <summary>
    /// IPsec logs between the head office 1.1.1.1 and the branch 2.2.2.2, written from their command
    /// blocks ("command\noutput"; a command left out was not collected), imported as
    /// MainForm.loadLogAnalyze does: each log diagnosed, a head-office and a branch log jointly.
    /// </summary>
    public class IpsecDiagnosisTests
    {
        static string log(string type, string[] blocks)
        {
            bool hq = type == "IPSEC_HQ";
            List<string> lines = new List<string> { "***** START -数据信息- *****", "DEFAULT_IP::" + (hq ? "1.1.1.1" : "2.2.2.2"),
                "OPPOSITE_IP::" + (hq ? "2.2.2.2" : "1.1.1.1"), "FaultType::" + type, "***** END -数据信息- *****", "***** START -网络采集日志- *****" };
            lines.AddRange(blocks.Select(b => "R#" + b.Replace("\n", "\r\n")));
            lines.AddRange(new[] { "R#", "***** END -网络采集日志- *****" });
            string file = Path.GetTempFileName();
            File.WriteAllText(file, string.Join("\r\n", lines));
            return file;
        }

        static double[] diagnose(params string[] files)
        {
            using (MainForm form = new MainForm())
            {
                System.IntPtr handle = form.Handle;
                List<LogAnalyzeModel> logs = files.Select(form.fillLogModel).ToList();
                double[] ids = form.identifyIpsecUnion(files.ToList(), logs).DiagnostictsModelList.Select(d => d.ID).ToArray();
                foreach (string file in files)
                {
                    File.Delete(file);
                }
                return ids;
            }
        }

        const string HqUp = "sho ip int b | in 1.1.1.1\nGigabitEthernet 0/1              1.1.1.1/24           no address           up                     up";
        const string BranchUp = "sho ip int b | in 2.2.2.2\nGigabitEthernet 0/1              2.2.2.2/24           no address           up                     up";
        const string CryptoMap = "show crypto map | in GigabitEthernet 0/1\n  Interfaces using crypto map vpn: GigabitEthernet 0/1";

        [Theory]
        // phase 1 up, phase 2 not, none of the logs searched was collected
        [InlineData("IPSEC_HQ", new double[] { 100 }, new[] { "show crypto isakmp sa | in 2.2.2.2     1.1.1.1\n2.2.2.2     1.1.1.1     IKE_IDLE     1001     86400     " })]
        // no SA, the crypto map of the tunnel's interface was not collected
        [InlineData("IPSEC_HQ", new double[] { 2 }, new[] { HqUp })]
        [InlineData("IPSEC_BRANCH", new double[] { 2, 100 }, new[] { BranchUp })]
        // no SA, the only port 500 flow goes to another host
        [InlineData("IPSEC_HQ", new double[] { 5 }, new[] { HqUp, CryptoMap, "sho log | in Send out notify to 2.2.2.2:  no proposal chosen",
            "show ip fpm flow | include 500\nUDP  1.1.1.1      3.3.3.3      500    500    Gi0/1   Gi0/1   36    3    2448" })]
        // verification: no sanity-check log line, NAT-T counter of the pair (after another host's flow) above zero
        [InlineData("IPSEC_HQ", new double[] { 17 }, new[] { "show crypto isakmp sa | in 2.2.2.2     1.1.1.1\n2.2.2.2     1.1.1.1     MM_SI3_WR3, MM_VERIFY     1001     86400     ",
            "sho log | in IKE message from 2.2.2.2 failed its sanitP check or is malformed",
            "show ip fpm flow | in 4500\nUDP  1.1.1.1      3.3.3.3      4500   4500   Gi0/1   Gi0/1   0     0    0\nUDP  1.1.1.1      2.2.2.2      4500   4500   Gi0/1   Gi0/1   120   12   1536" })]
        public void OneEndsLogGivesItsFinding(string type, double[] ids, string[] blocks)
        {
            Assert.Equal(ids, diagnose(log(type, blocks)));
        }

        [Theory]
        // neither end has an SA; the branch's crypto map sits on its own interface, which is up
        [InlineData(new double[] { 3 }, new string[] { }, new[] { BranchUp, CryptoMap, "sho ip int b | in 1.1.1.1" })]
        // both in verification, no packet failure logged, the same key bound to the peer's host name
        [InlineData(new double[] { 13 }, new[] { "show crypto isakmp sa | in 2.2.2.2     1.1.1.1\n2.2.2.2     1.1.1.1     MM_SR2_WI3, MM_VERIFY     1001     86400     ",
            "sho log | in responder send out main mode fourth packet, wait fifth packet failed", "sho crypto isakmp key decrypt\ncrypto isakmp key 0 secret hostname branch" },
            new[] { "show crypto isakmp sa | in 1.1.1.1     2.2.2.2\n1.1.1.1     2.2.2.2     MM_SI3_WR3, MM_VERIFY     2001     86400     ",
            "sho log | in initiator send out main mode fifth packet, wait sixth packet failed", "sho crypto isakmp key decrypt\ncrypto isakmp key 0 secret hostname hq" })]
        public void HeadOfficeAndBranchLogsGiveTheJointFinding(double[] ids, string[] hq, string[] branch)
        {
            Assert.Equal(ids, diagnose(log("IPSEC_HQ", hq), log("IPSEC_BRANCH", branch)));
        }
    }
}
