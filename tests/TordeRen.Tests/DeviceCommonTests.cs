/*
 * Runs the parsing helpers shared by the diagnosis engines and the upgrade step against edge
 * cases. These include a port mapping log without running-config, a host reached through a static
 * route, and an updater whose version file cannot be written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DeviceCommon;
using DeviceCommon.Service;
using DeviceCommon.Tools;
using dotNetBar;
using dotNetBar.Service;
using Xunit;

namespace TordeRen.Tests
{
    /// <summary>
    /// The shared parsing helpers as the diagnosis engines and the upgrade use them.
    /// </summary>
    public class DeviceCommonTests
    {
        [Fact]
        public void PortMapLogWithoutRunningConfigIsStillDiagnosed()
        {
            // Uses the overload that forces the scene instead of reading it from the log's
            // FaultType.
            Assert.Contains(DiagnosisTests.diagnose("i14_portmap_noconfig.txt", CommonData.CollectFunctionType.PORT_MAP), d => d.ID == 63);
        }

        [Fact]
        public void TroubleHostBehindAStaticRouteChecksTheNextHopsLanPort()
        {
            // 192.168.5.88 goes by a static route to 192.168.2.254, reached through GigabitEthernet 0/2 at 100M
            Assert.Contains(DiagnosisTests.diagnose("i14_evdo_static.txt", CommonData.CollectFunctionType.EVDO), d => d.ID == 10 && d.Result.Contains("GigabitEthernet 0/2"));
        }

        [Fact]
        public void UpdaterIsNotStartedWhenTheVersionFileCannotBeWritten()
        {
            string old = Environment.CurrentDirectory, dir = Path.Combine(Path.GetTempPath(), "i14-" + Guid.NewGuid().ToString("N"));
            // A directory named like the version file makes writing that file fail.
            Directory.CreateDirectory(Path.Combine(dir, "tmpVersion.xml"));
            // Any runnable program placed under the updater's name ensures that only the failed
            // write can stop the start.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "xunit.console.exe"), Path.Combine(dir, "Upgrade.exe"));
            Environment.CurrentDirectory = dir;
            try
            {
                Assert.False(UpgradeHelper.StarUpgrade(new FullVersionModel { StartAPP = "TordeRen" }));
            }
            finally
            {
                // The current directory is process-wide, so it is restored even when the assertion
                // fails.
                Environment.CurrentDirectory = old;
                Directory.Delete(dir, true);
            }
        }
    }
}
