using System;
using System.Collections.Generic;
using System.IO;
using DeviceCommon.Tools;
using dotNetBar;
using dotNetBar.Service;
using Xunit;

namespace TordeRen.Tests
{
    /// <summary>
    /// An EVDO-scene log (Data\i15_lmbas.txt) of a version 11 device, so the LMBAS rules apply:
    /// two up WAN ports, the PC behind a static route (no LAN port to check) and no default route,
    /// through LogAnalyze and Diagnostics with the shipped rules.
    /// </summary>
    public class EvdoDiagnosisTests
    {
        static List<DiagnosticsModel> diagnose()
        {
            return DiagnosisTests.diagnose("i15_lmbas.txt", CommonData.CollectFunctionType.EVDO);
        }

        [Theory]
        // the WAN ports are checked with no LAN port to check
        [InlineData(12, "WAN口GigabitEthernet 0/4状态异常：有4102个CRC报错,")]
        // the first WAN port near its flow-control bandwidth still gets its other flow-control checks
        [InlineData(39, "WAN口GigabitEthernet 0/3的流控中有动作为drop")]
        // the pass rule's subscribers are looked up in the running config
        [InlineData(38, "用户192.168.1.10在WAN口GigabitEthernet 0/4的流控白名单中")]
        [InlineData(38.1, "地址段192.168.1.20至192.168.1.30在WAN口GigabitEthernet 0/4")]
        // the outbound ranking shows upload rates
        [InlineData(36, "接口GigabitEthernet 0/3上行方向非关键应用可用带宽不低于关键应用，上行排名靠前的非关键应用：Thunder(12Kbps)。")]
        // the checks after the routing table run without a default route
        [InlineData(98, "设备日志中出现IP地址冲突")]
        // a memory use of 90%, after CPU lines that the CPU check does not read
        [InlineData(112, "设备内存使用率为90%，超过80%")]
        public void LmbasLogGivesTheFinding(double id, string result)
        {
            Assert.Contains(diagnose(), d => d.ID == id && d.Result.StartsWith(result));
        }

        [Theory]
        // line tuning is off ("no route-auto-choose enable")
        [InlineData(66, "")]
        // only the inbound p2p claim of GigabitEthernet 0/4 exceeds its key claim
        [InlineData(36, "接口GigabitEthernet 0/4")]
        // the application library is of 2024
        [InlineData(107, "")]
        public void LmbasLogGivesNoFinding(double id, string result)
        {
            Assert.DoesNotContain(diagnose(), d => d.ID == id && d.Result.StartsWith(result));
        }
    }
}
