/*
 * Runs the program's log-service calls (upload, query, list, download and the statistics posts)
 * against a LogTransferServer. Each test gets its own server and temp folder, which are created in
 * the constructor and removed in Dispose. The IPSEC test goes through MainForm.collectFinish and
 * fills the upload dialog from a timer, as a user would. The last test stops the server first to
 * show that a dead service yields null or an error code rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using DeviceCommon;
using DeviceCommon.Model;
using DeviceCommon.Tools;
using dotNetBar;
using dotNetBar.Form;
using LogTransferAPI.Server;
using Xunit;

namespace TordeRen.Tests
{
    /// <summary>
    /// The program's log-service client against the stand-in on the port of App.config's LogServerUrl.
    /// </summary>
    [Collection("LogServer")]
    public class LogServerTests : IDisposable
    {
        /// <summary>
        /// A new folder for every test instance, so stored logs never carry over between tests.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "logserver-" + Guid.NewGuid().ToString("N"));
        readonly LogTransferServer server;

        public LogServerTests()
        {
            // The port must match the one in the client's service URL. Classes in the same xUnit
            // collection do not run in parallel, so only one server holds it at a time.
            server = new LogTransferServer(5091, Path.Combine(dir, "server"));
            server.Start();
        }

        public void Dispose()
        {
            server.Stop();
            Directory.Delete(dir, true);
        }

        [Fact]
        public void UploadedLogIsFoundByItsKeysAndComesBackIntoTheLogFolder()
        {
            string log = Path.Combine(dir, "20240105093000-407.txt");
            File.WriteAllText(log, "FaultType::NOT_NET");
            // ReturnValue 0 means that the service accepted the upload.
            Assert.Equal(0, LogDeal.UploadLog("1001", "user1", "断网 gi0/1", log).ReturnValue);

            // "GI0/1" finds the description "断网 gi0/1", so the keyword match ignores case.
            DownloadModel found = LogDeal.QueryLog("1001", "user1", "GI0/1");
            Assert.Equal(0, found.ReturnValue);
            Assert.Equal("20240105093000-407.txt", Assert.Single(LogDeal.GetLogList(found.DownloadData)).LogDateName);
            // A keyword that is not in the description, or another user's name, returns a non-zero
            // code and not an empty list.
            Assert.NotEqual(0, LogDeal.QueryLog("1001", "user1", "端口映射").ReturnValue);
            Assert.NotEqual(0, LogDeal.QueryLog("1001", "user2", "").ReturnValue);

            // The download is written to the log folder under the current directory, not to the
            // server folder.
            string down = Path.Combine(Environment.CurrentDirectory, "log", "20240105093000-407.txt");
            try
            {
                Assert.Contains(down, LogDeal.DownloadLog("20240105093000-407.txt"));
                Assert.Equal("FaultType::NOT_NET", File.ReadAllText(down));
            }
            finally
            {
                File.Delete(down);
            }
        }

        [Fact]
        public void IpsecCollectionUploadsTheHeadOfficeAndTheBranchLog()
        {
            CommonData.ButtonFunctionType = CommonData.CollectFunctionType.IPSEC;
            CommonData.IPSEC_TYPE_FLAG = CommonData.IPSEC_TYPE.NO_CHOOSE;
            CommonData.STOP_UNEXPECTED = false;
            CommonData.OPPOSITE_IP = "127.0.0.3";
            CommonData.NET_OVER_NUM = 2;
            // the upload dialog that collectFinish opens: fill in the sender and upload
            System.Windows.Forms.Timer uploading = new System.Windows.Forms.Timer { Interval = 200 };
            // A WinForms timer ticks on the UI thread. A modal dialog keeps pumping messages, so
            // the ticks still run while collectFinish waits on the dialog.
            uploading.Tick += (s, e) =>
            {
                foreach (UpLoadFile dialog in Application.OpenForms.OfType<UpLoadFile>().ToList())
                {
                    List<TextBoxX> boxes = dialog.Controls.OfType<TextBoxX>().ToList();
                    boxes[0].Text = "1002";
                    boxes[1].Text = "user2";
                    dialog.Controls.OfType<ButtonX>().First(b => b.Text == "上传").PerformClick();
                    dialog.Close();
                }
            };
            DeviceModel hq = new DeviceModel { IP = "127.0.0.2", Name = "HQ", logName = "collect-" + Guid.NewGuid() };
            DeviceModel branch = new DeviceModel { IP = "127.0.0.3", Name = "Branch", logName = "collect-" + Guid.NewGuid() };
            using (MainForm form = new MainForm())
            {
                IntPtr handle = form.Handle;
                form.defaultDevice = hq;
                form.oppositeDevice = branch;
                uploading.Start();
                form.collectFinish(new List<Thread> { null, null });
                uploading.Stop();
            }
            File.Delete(hq.logFullPath);
            File.Delete(branch.logFullPath);
            // An empty keyword lists everything that user2 uploaded, which must be exactly the two
            // collected logs.
            DownloadModel found = LogDeal.QueryLog("1002", "user2", "");
            Assert.Equal(new[] { hq.logName + ".txt", branch.logName + ".txt" }.OrderBy(n => n), LogDeal.GetLogList(found.DownloadData).Select(l => l.LogDateName).OrderBy(n => n));
        }

        [Fact]
        public void ServiceDownIsReportedNotThrown()
        {
            server.Stop();
            // With nothing listening, the post helpers return null instead of throwing.
            Assert.Null(HttpClientUtil.doPostMethodToObj<DownloadModel>("api/Operate", new OperateStatistics()));
            Assert.Null(HttpClientUtil.doPostMethodToObj("api/Evaluate", new OperateStatistics()));
            Assert.NotEqual(0, LogDeal.QueryLog("1001", "user1", "").ReturnValue);
        }
    }
}
