using System;
using System.IO;
using DeviceCommon;
using DeviceCommon.Model;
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
        readonly string dir = Path.Combine(Path.GetTempPath(), "logserver-" + Guid.NewGuid().ToString("N"));
        readonly LogTransferServer server;

        public LogServerTests()
        {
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
            Assert.Equal(0, LogDeal.UploadLog("1001", "user1", "断网 gi0/1", log).ReturnValue);

            DownloadModel found = LogDeal.QueryLog("1001", "user1", "GI0/1");
            Assert.Equal(0, found.ReturnValue);
            Assert.Equal("20240105093000-407.txt", Assert.Single(LogDeal.GetLogList(found.DownloadData)).LogDateName);
            Assert.NotEqual(0, LogDeal.QueryLog("1001", "user1", "端口映射").ReturnValue);
            Assert.NotEqual(0, LogDeal.QueryLog("1001", "user2", "").ReturnValue);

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
        public void ServiceDownIsReportedNotThrown()
        {
            server.Stop();
            Assert.Null(HttpClientUtil.doPostMethodToObj<DownloadModel>("api/Operate", new OperateStatistics()));
            Assert.Null(HttpClientUtil.doPostMethodToObj("api/Evaluate", new OperateStatistics()));
            Assert.NotEqual(0, LogDeal.QueryLog("1001", "user1", "").ReturnValue);
        }
    }
}
