using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DeviceCommon.Service;
using DeviceCommon.Tools;
using dotNetBar;
using dotNetBar.Service;
using Xunit;

namespace TordeRen.Tests
{
    /// <summary>
    /// A port-mapping log (Data\i20_portmap.txt) through LogAnalyze and Diagnostics with the shipped rules.
    /// </summary>
    public class PortMapDiagnosisTests
    {
        static List<DiagnosticsModel> diagnose()
        {
            return DiagnosisTests.diagnose("i20_portmap.txt", CommonData.CollectFunctionType.PORT_MAP);
        }

        [Theory]
        // the host 192.168.1.10 is mapped to WAN interfaces
        [InlineData(2, false)]
        // layer23 deny-mode below the first line of the running-config
        [InlineData(61, true)]
        // the policy next hop 202.96.10.1 fails ping but is in the ARP table
        [InlineData(77, true)]
        [InlineData(76, false)]
        // the flow of 192.168.1.10 counts 12 packets
        [InlineData(58, false)]
        // both static WANs (one up, one down) have a default route through a next hop on them
        [InlineData(32, false)]
        public void PortMapLogRaisesAFindingOnlyWhereTheOutputsShowIt(int id, bool raised)
        {
            Assert.Equal(raised, diagnose().Any(d => d.ID == id));
        }
    }
}
