/*
 * Reads hand-made logs from the Data folder, picks the scene from the log as the main window does,
 * and runs the rule-based Diagnostics on them. The asserts cover rule IDs, result texts, the
 * filled-in rule parameters, the chosen rule version and the interface statistics. The scene and
 * the IPsec type are static CommonData values that diagnosis reads. Each helper therefore sets
 * them just before it builds Diagnostics. The joint IPsec test drives MainForm's own import and
 * union steps instead of the helpers.
 */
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
    /// Hand-made logs (Data\*.txt) through LogAnalyze, the scene taken from the log's FaultType as
    /// MainForm.faultSceneIdentify does, and Diagnostics with the shipped rules.
    /// </summary>
    public class DiagnosisTests
    {
        /// <summary>
        /// The logs are copied next to the test binaries, under Data.
        /// </summary>
        static string path(string file)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", file);
        }

        static LogAnalyzeModel analyze(string file)
        {
            return LogAnalyze.GetLogAnalyzeModelByPath(new LogAnalyzeModel(path(file)));
        }

        /// <summary>
        /// The type name found in the log picks the scene. An IPSEC_HQ or IPSEC_BRANCH log sets
        /// IPSEC_TYPE_FLAG to that member and runs under the plain IPSEC scene. For example,
        /// "IPSEC_HQ" sets the flag to IPSEC_HQ and the scene to IPSEC. A name that is not an enum
        /// member makes Enum.Parse throw.
        /// </summary>
        static List<DiagnosticsModel> diagnose(LogAnalyzeModel lm)
        {
            string type = new CommonLogAnalyze().findLogType(lm.FullPath);
            if (type.Contains("IPSEC"))
            {
                CommonData.IPSEC_TYPE_FLAG = (CommonData.IPSEC_TYPE)Enum.Parse(typeof(CommonData.IPSEC_TYPE), type);
                type = "IPSEC";
            }
            CommonData.ButtonFunctionType = (CommonData.CollectFunctionType)Enum.Parse(typeof(CommonData.CollectFunctionType), type);
            return new Diagnostics(lm).diagnostices();
        }

        /// <summary>A log diagnosed in the scene it was collected for.</summary>
        internal static List<DiagnosticsModel> diagnose(string file, CommonData.CollectFunctionType scene)
        {
            LogAnalyzeModel lm = analyze(file);
            // The given scene wins over whatever FaultType the log names.
            CommonData.ButtonFunctionType = scene;
            return new Diagnostics(lm).diagnostices();
        }

        [Fact]
        public void PortMapLogFindsMissingNatOutsideAndFillsTheRuleParameters()
        {
            List<DiagnosticsModel> list = diagnose(analyze("portmap.txt"));
            // Diagnosis picks the rule version from the log and leaves its choice in this static
            // field.
            Assert.Equal(CommonData.DIAGNOSTICS_VERSION.NBR11, CommonData.SELECT_DIAGNOSTICS_VERSION);
            Assert.Contains(list, d => d.ID == 37 && d.Result == "映射外网口GigabitEthernet 0/1没有配置ip nat outside" && d.grade == 2);
            DiagnosticsModel noPermit = list.Single(d => d.ID == 51);
            Assert.Equal("映射192.168.1.10:80到202.96.10.2:8000没有配置permit-inside，内网主机无法用外网地址访问该映射", noPermit.Result);
            Assert.Equal("内网 192.168.1.10:80，外网 202.96.10.2:8000（GigabitEthernet 0/1）", noPermit.InfomationList[0].Key);
            Assert.Contains("ip nat inside source static tcp 192.168.1.10 80 interface GigabitEthernet 0/1 8000", noPermit.InfomationList[1].Key);
            Assert.Contains("外网地址202.96.10.2访问", noPermit.Suggest);
        }

        [Fact]
        public void NotNetLogFindsWebAuthentication()
        {
            List<DiagnosticsModel> list = diagnose(analyze("notnet.txt"));
            Assert.Contains(list, d => d.ID == 37 && d.Result.Contains("Web认证"));
        }

        [Fact]
        public void EvdoLogOnTenXGivesThePingTableOfTheTwoLayerNetwork()
        {
            List<DiagnosticsModel> list = diagnose(analyze("evdo.txt"));
            Assert.Equal(CommonData.DIAGNOSTICS_VERSION.EVDO, CommonData.SELECT_DIAGNOSTICS_VERSION);
            DiagnosticsModel ping = list.Single(d => d.ID == 999);
            Assert.StartsWith("您属于二层网络环境", ping.Result);
            Assert.Contains(ping.ruleA.Values, p => p.pingIP == "192.168.1.1" && p.pcGatewayAverage == "1" && p.pcGatewayLost == "0 (0% 丢失)，");
            Assert.Contains(list, d => d.ID == 6 && d.Result.Contains("202.96.134.133、202.96.128.86"));
        }

        [Fact]
        public void IpsecHeadOfficeLogStopsInMainModeVerification()
        {
            List<DiagnosticsModel> list = diagnose(analyze("ipsec_hq.txt"));
            // The head office log must give exactly one finding, rule 10, and nothing else.
            Assert.Equal(new double[] { 10 }, list.Select(d => d.ID));
            Assert.StartsWith("总部发出主模式第四个报文后等不到第五个报文", list[0].Result);
        }

        [Fact]
        public void IpsecBranchLogSeesNatTraversalTrafficButFailedVerification()
        {
            List<DiagnosticsModel> list = diagnose(analyze("ipsec_branch.txt"));
            // The branch log gives rule 16, then rule 100, in this order.
            Assert.Equal(new double[] { 16, 100 }, list.Select(d => d.ID));
            Assert.Contains("预共享密钥可能不一致", list[0].Result);
        }

        [Fact]
        public void HeadOfficeAndBranchLogsGiveTheJointFindingWhateverSceneIsImportedLast()
        {
            // imported together as MainForm.loadLogAnalyze does, another scene's log picked last
            List<string> files = new List<string> { path("ipsec_branch.txt"), path("ipsec_hq.txt"), path("notnet.txt") };
            using (MainForm form = new MainForm())
            {
                IntPtr handle = form.Handle;
                // Each import sets the static scene to that of the file, so the last file (no
                // internet) decides it.
                List<LogAnalyzeModel> logs = files.Select(form.fillLogModel).ToList();
                Assert.Equal(CommonData.CollectFunctionType.NOT_NET, CommonData.ButtonFunctionType);
                // The union step finds the head office and branch logs among all imported files,
                // whatever the current scene is.
                LogAnalyzeModel union = form.identifyIpsecUnion(files, logs);
                Assert.Equal("1.1.1.10", CommonData.DEFAULT_IP);
                Assert.Equal(new double[] { 17 }, union.DiagnostictsModelList.Select(d => d.ID));
                Assert.Equal("联合诊断：主模式第五、六个报文校验失败，两端预共享密钥不一致", union.DiagnostictsModelList[0].Result);
            }
        }

        [Fact]
        public void InterfaceListPutsTheDroppedAndNoBufferChangesInTheirOwnColumns()
        {
            // the three "show interface" samples of GigabitEthernet 0/1, the last one too: no buffer 0, 3, 3; dropped 2, 8, 8
            InterfaceModel gi = analyze("portmap.txt").ListInterface.Single(i => i.InterfaceName == "GigabitEthernet 0/1");
            // Dropped counts of 2, 8, 8 change by 6 and then 0, which averages to 3.00. No-buffer
            // counts of 0, 3, 3 change by 3 and then 0, which averages to 1.50.
            Assert.Equal("3.00", gi.DropReport);
            Assert.Equal("1.50", gi.NoBuffer);
        }
    }
}
