/*
 * Drives the main window the way a user would, by calling its private handlers and fields through
 * reflection. A small message pump stands in for the application loop, and timers answer the modal
 * hints that the handlers open. The tests cover the checks for adding a device, the connection
 * type, IDs for saved devices, collection when the device refuses more sessions, a single login
 * connection, Wi-Fi fields taken from an AP log, and posting a rating without a diagnosis.
 * STOP_UNEXPECTED is static and is reset for each test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using DeviceCommon;
using DeviceCommon.Model;
using DeviceCommon.Tools;
using dotNetBar;
using dotNetBar.FormDesign;
using dotNetBar.Function;
using TordeRen.Form;
using Xunit;

namespace TordeRen.Tests
{
    /// <summary>The main window's device, collection and log-information steps, driven through its own handlers.</summary>
    public class MainFormTests
    {
        public MainFormTests()
        {
            CommonData.STOP_UNEXPECTED = false;
        }

        static object Field(MainForm form, string name)
        {
            // Private instance fields only. An unknown name makes GetField return null, and
            // GetValue then throws.
            return typeof(MainForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        static void SetText(MainForm form, string name, string text)
        {
            ((Control)Field(form, name)).Text = text;
        }

        /// <summary>Pumps the window's messages until done() or 30 seconds.</summary>
        static bool Pump(Func<bool> done)
        {
            // DoEvents runs the window's timers and queued callbacks on this thread. The final
            // done() tells the caller whether the condition was met or the 30 seconds ran out.
            DateTime end = DateTime.Now.AddSeconds(30);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return done();
        }

        /// <summary>
        /// An empty branch is the first device panel and "2" is the second. An empty password is
        /// refused, while an empty privileged password still lets the add go ahead.
        /// </summary>
        [Theory]
        [InlineData("", "", "enable", true)]
        [InlineData("", "admin", "", false)]
        [InlineData("2", "admin", "", false)]
        public void AddingADeviceNeedsThePasswordButNotThePrivilegedPassword(string branch, string password, string authPass, bool refused)
        {
            List<string> hints = new List<string>();
            // Closes every Hint or TelnetHint with OK and keeps the texts of its controls for the
            // asserts at the end.
            System.Windows.Forms.Timer answering = new System.Windows.Forms.Timer { Interval = 100 };
            answering.Tick += (s, e) =>
            {
                foreach (System.Windows.Forms.Form f in Application.OpenForms.Cast<System.Windows.Forms.Form>().Where(f => f is Hint || f is TelnetHint).ToList())
                {
                    hints.AddRange(f.Controls.Cast<Control>().Select(c => c.Text));
                    f.DialogResult = DialogResult.OK;
                }
            };
            // The static form field of Program is pointed at this window during the add and
            // cleared afterwards.
            FieldInfo mainForm = typeof(MainForm).Assembly.GetType("dotNetBar.Program").GetField("mainForm");
            using (MainForm form = new MainForm())
            {
                IntPtr handle = form.Handle;
                mainForm.SetValue(null, form);
                SetText(form, "txtDeviceIP" + branch, "127.0.0.2");
                // nothing listens there: an add that goes ahead ends with the device's connection hint
                SetText(form, "txtDevicePort" + branch, DeviceStandInFixture.ClosedPort("127.0.0.2").ToString());
                SetText(form, "txtDevicePass" + branch, password);
                SetText(form, "txtDeviceAuthpass" + branch, authPass);
                answering.Start();
                // The second panel has its own handler, and its control names end in "2".
                string handler = branch == "" ? "addDevice_Click" : "addDeviceBtn2_Click";
                typeof(MainForm).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
                Control btn = (Control)Field(form, "addDeviceBtn" + branch);
                // The add is over when the button is enabled again and shows "添加" once more.
                Assert.True(Pump(() => btn.Enabled && btn.Text == "添加"));
                answering.Stop();
                mainForm.SetValue(null, null);
            }
            // A refused add shows only the empty-field hint. An add that goes ahead shows only the
            // connection hint.
            Assert.Equal(refused, hints.Any(h => h.StartsWith("1、IP地址、用户名、密码不能为空")));
            Assert.Equal(!refused, hints.Any(h => h.Contains("本地可能和设备不连通")));
        }

        [Fact]
        public void DeviceKeepsTheChosenConnectionType()
        {
            using (MainForm form = new MainForm())
            {
                IntPtr handle = form.Handle;
                SetText(form, "txtDeviceIP2", "127.0.0.3");
                SetText(form, "txtDevicePass2", "admin");
                foreach (string box in new[] { "cbxConnType", "cbxConnType2" })
                {
                    // the user clicks into the box: a caret, no highlighted text
                    ((ComboBox)Field(form, box)).SelectionLength = 0;
                }
                Assert.Equal("TELNET", form.deviceToObject().ConnType);
                Assert.Equal("TELNET", form.device2ToObject().ConnType);
            }
        }

        /// <summary>
        /// Whatever the order in the file, the new device gets the ID after the highest one, which
        /// is 3 here, and is appended last.
        /// </summary>
        [Theory]
        [InlineData("1,2", "1,2,3")]
        [InlineData("2,1", "2,1,3")]
        public void ANewSavedDeviceGetsTheNextFreeIdAfterTheHistoryBoxIsFilled(string saved, string after)
        {
            string xml = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Device.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(xml));
            XMLSerializer.Serialize(saved.Split(',').Select(id => new DeviceModel { ID = int.Parse(id), IP = "10.0.0." + id, Port = 23 }).ToList(), xml);
            using (MainForm form = new MainForm())
            {
                IntPtr handle = form.Handle;
                // Fills the history box from Device.xml before the new device is added.
                form.chooseDevice();
                // The overload is picked by its DeviceModel parameter.
                typeof(MainForm).GetMethod("AddDeviceListAndXML", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(DeviceModel) }, null)
                    .Invoke(form, new object[] { new DeviceModel { IP = "10.0.0.9", Port = 23 } });
            }
            List<DeviceModel> devices = XMLSerializer.DeSerialize<List<DeviceModel>>(xml);
            File.Delete(xml);
            Assert.Equal(after, string.Join(",", devices.Select(d => d.ID)));
        }

        [Theory]
        [InlineData(0, 1)]
        [InlineData(1, 2)]
        public void CollectionRunsEveryCommandGroupWhenTheDeviceRefusesMoreSessions(int first, int second)
        {
            DeviceStandInFixture device = new DeviceStandInFixture("127.0.0.2", "gateway");
            DeviceModel dm = device.Device();
            new ConnectTest(dm, 30).ConnectDeviceInfo2(false, dm, false);
            // the device takes no further login
            device.Dispose();
            // Two groups, each framed by "first cmd" and "exitdevice". The theory runs them as
            // groups 0 and 1 and as groups 1 and 2.
            dm.CommandList = new List<CmdModel>();
            foreach (string cmd in new[] { "first cmd", "show version", "exitdevice" })
            {
                dm.CommandList.Add(new CmdModel { group = first, cmd = cmd });
            }
            foreach (string cmd in new[] { "first cmd", "show cpu", "exitdevice" })
            {
                dm.CommandList.Add(new CmdModel { group = second, cmd = cmd });
            }
            using (MainForm form = new MainForm())
            {
                IntPtr handle = form.Handle;
                // Runs on a worker thread while Pump keeps the window's messages flowing until it
                // ends.
                Task collect = Task.Run(() => form.netCollect(dm));
                Assert.True(Pump(() => collect.IsCompleted));
            }
            // Both groups' output must be in the log, although only one session could be opened.
            Assert.NotNull(dm.logModel.netLog["show version"]);
            Assert.Contains("CPU utilization", dm.logModel.netLog["show cpu"]);
        }

        [Fact]
        public void LoginOpensOneConnectionToTheDevice()
        {
            // Port 0 lets the system pick a free port. The loop counts each accepted connection
            // until Stop makes AcceptTcpClient throw.
            TcpListener listener = new TcpListener(IPAddress.Parse("127.0.0.2"), 0);
            listener.Start();
            int accepted = 0;
            Task.Run(() =>
            {
                try
                {
                    while (true)
                    {
                        listener.AcceptTcpClient().Close();
                        Interlocked.Increment(ref accepted);
                    }
                }
                catch (SocketException) { }
                catch (ObjectDisposedException) { }
            });
            DeviceModel dm = new DeviceModel { IP = "127.0.0.2", Port = ((IPEndPoint)listener.LocalEndpoint).Port };
            new ConnectTest(dm, 30).ConnectDeviceInfo2(false, dm, false);
            // Gives the accept loop time to count any late connection before the listener stops.
            Thread.Sleep(500);
            listener.Stop();
            Assert.Equal(1, accepted);
        }

        [Fact]
        public void ApLogWithoutAnInterfaceTableFindsThePcInTheAssociationTable()
        {
            string log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "i17_ap.txt");
            // The SSID, channel, rates, RSSI and association time come from the association table,
            // because the log has no interface table.
            LogWlanInfoModel wlan = LogAnalyze.GetLogAnalyzeModelByPath(new LogAnalyzeModel(log)).LogDetail.WlanInfo;
            Assert.Equal("office", wlan.SSID);
            Assert.Equal(new[] { "6", "144.4M", "130M", "45", "00:12:34" }, new[] { wlan.Channel, wlan.RateDown, wlan.RateUp, wlan.RSSI, wlan.AssocTime });
        }

        [Fact]
        public void ResultWindowWithoutADiagnosisPostsItsRating()
        {
            System.Windows.Forms.Timer closing = new System.Windows.Forms.Timer { Interval = 100 };
            // Closes any FormResult that is open while the constructor below runs.
            closing.Tick += (s, e) => Application.OpenForms.OfType<FormResult>().ToList().ForEach(f => f.Close());
            closing.Start();
            FormResult result = new FormResult();
            closing.Stop();
            // Record.Exception returns null when the call throws nothing.
            Assert.Null(Record.Exception(() => result.diagnosticsSurvey("有帮助")));
            result.Dispose();
        }
    }
}
