using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using DeviceCommon;
using DeviceCommon.Model;
using DeviceCommon.Service;
using DeviceCommon.Tools;
using dotNetBar;
using Xunit;

namespace TordeRen.Tests
{
    /// <summary>The device commands of a scene collected from the device stand-in, saved and read back.</summary>
    public class CollectTests : IClassFixture<DeviceStandInFixture>
    {
        /// <summary>
        /// Collection replaces each "{PCIP}" in a command with this address. The first test turns
        /// those commands back into the keys it looks up.
        /// </summary>
        private const string TroubleIP = "192.168.10.23";
        private readonly DeviceStandInFixture standIn;

        /// <summary>
        /// xUnit builds a new instance for every test, so this resets the static flags that an
        /// earlier test may have left behind.
        /// </summary>
        public CollectTests(DeviceStandInFixture standIn)
        {
            this.standIn = standIn;
            CommonData.STOP_UNEXPECTED = false;
            CommonData.NET_OVER_NUM = 0;
            CommonData.TROUBLE_IP = TroubleIP;
        }

        private DeviceModel LoggedIn()
        {
            DeviceModel dm = standIn.Device();
            new ConnectTest(dm, 30).ConnectDeviceInfo2(false, dm, false);
            dm.logName = "collect-" + Guid.NewGuid();
            return dm;
        }

        /// <summary>
        /// The import reads CommonData.LOG_NAME instead of the model's own path. It therefore has
        /// to come straight after SaveLog, which leaves that name behind.
        /// </summary>
        private static LogAnalyzeModel SaveAndImport(DeviceModel dm)
        {
            FileOperation.SaveLog(dm, "***");
            return LogAnalyze.GetLogAnalyzeModelByPath(new LogAnalyzeModel(CommonData.LOG_NAME));
        }

        [Fact]
        public void NoInternetCollectionSavesALogThatImportsBackWithEveryListedCommand()
        {
            CommonData.ButtonFunctionType = CommonData.CollectFunctionType.NOT_NET;
            DeviceModel dm = LoggedIn();
            LogDeal.addVariableToLog(dm, "TROUBLE_IP", TroubleIP);
            int count = 0;
            using (MainForm form = new MainForm())
            {
                // Reading Handle creates the window, which the collection methods of the form
                // need.
                IntPtr handle = form.Handle;
                form.calcNetCmdCount(ref count, dm);
                form.netCollect(dm);
            }
            // One finished network collection leaves the counter at 1, up from the 0 that the
            // constructor set.
            Assert.Equal(1, CommonData.NET_OVER_NUM);
            LogAnalyzeModel lm = SaveAndImport(dm);
            Assert.Contains("TROUBLE_IP::" + TroubleIP, lm.CommandListQuery[LogModuleModel.VARIABLE]);
            Assert.Equal("NOT_NET", new CommonLogAnalyze().findLogType(lm.FullPath));
            // The key is the text before the first comma, with the address filled in. For example,
            // "show interface,3,2" becomes "show interface". Marker commands and PCIP lines are
            // skipped because they are not stored under a key.
            foreach (CmdModel cmd in dm.CommandList)
            {
                string key = cmd.cmd.Split(',')[0].Replace("{PCIP}", TroubleIP);
                if (!Regex.IsMatch(key, "^(first cmd|exitdevice|PCIP .+)$"))
                {
                    Assert.True(lm.CommandListQuery[key] != null, key);
                }
            }
            Assert.Contains("!!!!!", lm.CommandListQuery["ping " + TroubleIP]);
            // "show interface,3,2": three samples for the averages
            Assert.Equal(3, Regex.Matches(lm.CommandListQuery["show interface"], "Gateway#show interface").Count);
            File.Delete(lm.FullPath);
        }

        [Fact]
        public void CommasInsideACommandAreNotTakenForARepeatCount()
        {
            DeviceModel dm = LoggedIn();
            string log = "sho log | in responder send out main mode second packet, wait third packet failed";
            new DeviceCommand(dm.tcpClient).ExcuteCommandList(dm, new List<string> { log, "show cpu,2,0", "exitdevice" });
            LogAnalyzeModel lm = SaveAndImport(dm);
            Assert.NotNull(lm.CommandListQuery[log]);
            Assert.Equal(2, Regex.Matches(lm.CommandListQuery["show cpu"], "Gateway#show cpu").Count);
            File.Delete(lm.FullPath);
        }

        [Fact]
        public void PingBlockAtTheEndOfTheLogIsReadBack()
        {
            // This is the counter value that a finished collection leaves. The ping block is saved
            // at the end of the log.
            CommonData.NET_OVER_NUM = 1;
            DeviceModel dm = new DeviceModel { Name = "Gateway", logName = "collect-" + Guid.NewGuid() };
            new PingClass("127.0.0.1").GetPing(dm);
            LogAnalyzeModel lm = SaveAndImport(dm);
            Assert.Contains("127.0.0.1 的 Ping 统计信息", lm.CommandListQuery["电脑Ping 127.0.0.1"]);
            File.Delete(lm.FullPath);
        }

        [Fact]
        public void IpsecHeadOfficeLogWithACollectedBranchAsksForTheJointDiagnosis()
        {
            CommonData.ButtonFunctionType = CommonData.CollectFunctionType.IPSEC;
            CommonData.IPSEC_TYPE_FLAG = CommonData.IPSEC_TYPE.NO_CHOOSE;
            CommonData.OPPOSITE_IP = "127.0.0.3";
            // Two finished collections, one for the head office and one for the branch.
            CommonData.NET_OVER_NUM = 2;
            DeviceModel hq = new DeviceModel { IP = "127.0.0.2", Name = "HQ", logName = "collect-" + Guid.NewGuid() };
            DeviceModel branch = new DeviceModel { IP = "127.0.0.3", Name = "Branch", logName = "collect-" + Guid.NewGuid() };
            FileOperation.SaveLog(hq, "***");
            // Saving the head office log while the type is still NO_CHOOSE and an opposite IP is
            // set switches the flag to the joint diagnosis. The branch log is then saved under
            // that flag.
            Assert.Equal(CommonData.IPSEC_TYPE.IPSEC_UNION, CommonData.IPSEC_TYPE_FLAG);
            FileOperation.SaveLog(branch, "***");
            CommonLogAnalyze analyze = new CommonLogAnalyze();
            Assert.Equal("IPSEC_HQ", analyze.findLogType(hq.logFullPath));
            Assert.Equal("IPSEC_BRANCH", analyze.findLogType(branch.logFullPath));
            File.Delete(hq.logFullPath);
            File.Delete(branch.logFullPath);
        }
    }
}
