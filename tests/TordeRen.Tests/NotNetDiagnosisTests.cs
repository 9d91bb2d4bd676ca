/*
 * Runs the i19 log files from the Data folder through DiagnosisTests.diagnose with the NOT_NET
 * collection type, then checks which numbered findings come out. Each test picks findings by ID
 * and checks the Result text, or the evidence entries in InfomationList whose Key holds the
 * matching log or config text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DeviceCommon.Tools;
using dotNetBar;
using dotNetBar.Service;
using Xunit;

namespace TordeRen.Tests
{
    /// <summary>
    /// Hand-made no-internet logs (Data\i19_*.txt, software 11.x) through LogAnalyze and Diagnostics
    /// with the shipped rules.
    /// </summary>
    public class NotNetDiagnosisTests
    {
        /// <summary>
        /// Fixes the fault type to NOT_NET so each test only names a log file; the parsing and rule
        /// evaluation are done inside DiagnosisTests.diagnose.
        /// </summary>
        static List<DiagnosticsModel> diagnose(string file)
        {
            return DiagnosisTests.diagnose(file, CommonData.CollectFunctionType.NOT_NET);
        }

        [Theory]
        [InlineData("i19_arp.txt", 6, "网关ARP表中已学到终端192.168.1.66的MAC", "0c9d.92a1.5e33")]
        [InlineData("i19_arp_mac.txt", 10, "网关ARP表中终端192.168.1.66对应的MAC为0c9d.92a1.5e33，与终端实际MAC 0c9d.92a1.0001不一致", "0c9d.92a1.5e33")]
        [InlineData("i19_unreached.txt", 7, "网关ping不通终端192.168.1.66，ARP表中没有该终端，路由表中也没有", "% Network not in table")]
        public void TheRouteToTheTargetAndItsArpEntryGiveTheTargetFinding(string file, double id, string result, string evidence)
        {
            // Single fails if none or more than one of IDs 6, 7 and 10 appears, so each log must
            // give exactly one target finding; for example, i19_arp.txt must give ID 6 with no 7
            // or 10.
            DiagnosticsModel target = diagnose(file).Single(d => d.ID == 6 || d.ID == 7 || d.ID == 10);
            Assert.Equal(id, target.ID);
            Assert.StartsWith(result, target.Result);
            Assert.Contains(target.InfomationList, i => i.Key.Contains(evidence));
        }

        [Fact]
        public void FailedPingFromTheUpWanPortGivesTheStaticRouteFinding()
        {
            DiagnosticsModel sourced = diagnose("i19_wan.txt").Single(d => d.ID == 4);
            // Only the first evidence entry is checked, and the trailing space stops a longer port
            // name that begins with the same text from matching.
            Assert.Contains("GigabitEthernet 0/2 ", sourced.InfomationList[0].Key);
        }

        [Fact]
        public void EveryUpLanPortWithoutNatInsideIsListed()
        {
            DiagnosticsModel noNat = diagnose("i19_wan.txt").Single(d => d.ID == 13);
            // Both LAN ports must appear in the same first evidence entry, so the finding gathers
            // every such port into one Key.
            Assert.Contains("interface GigabitEthernet 0/0", noNat.InfomationList[0].Key);
            Assert.Contains("interface GigabitEthernet 0/1", noNat.InfomationList[0].Key);
        }

        [Fact]
        public void DisabledAppRouteRulesGiveNoApplicationExit()
        {
            List<DiagnosticsModel> exits = diagnose("i19_wan.txt").Where(d => d.ID == 78 || d.ID == 79).ToList();
            // Assert.Single returns the one finding, so ID 78 must be absent and 79 present;
            // exits[0] is then that same finding.
            Assert.Equal(79, Assert.Single(exits).ID);
            Assert.Contains("GigabitEthernet 0/2", exits[0].Result);
        }
    }
}
