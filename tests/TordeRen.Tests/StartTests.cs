/*
 * Drives MainForm directly in two tests. The first checks the window title and the reset that
 * clears saved devices and logs on a new machine. The second answers the exit confirmation dialog
 * from a timer. Both depend on files, settings and static fields shared by the whole run, which is
 * why parallel test runs are turned off below.
 */
using System.Configuration;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DeviceCommon.Tools;
using dotNetBar;
using dotNetBar.FormDesign;
using TordeRen.Tools;
using Xunit;

// The program keeps its state in static fields and shared folders, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TordeRen.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartTitlesTheWindowFromTheVersionsAndANewMachineClearsSavedDevicesAndLogs()
        {
            // Seeds a saved device list and an old log so that the reset triggered by changePC has
            // something to remove.
            Directory.CreateDirectory("Data");
            Directory.CreateDirectory("log");
            File.WriteAllText(Path.Combine("Data", "Device.xml"), "<ArrayOfDeviceModel />");
            File.WriteAllText(Path.Combine("log", "old.txt"), "old log");
            using (MainForm form = new MainForm())
            {
                form.identifyRelease();
                Assert.Contains("_V2.1.10237_Release", form.Text);
                // Called with null sender and args like an event handler; afterwards the device
                // file and the logs must be gone, and the FingerPrint setting must hold this
                // host's code.
                form.changePC(null, null);
            }
            Assert.False(File.Exists(Path.Combine("Data", "Device.xml")));
            Assert.Empty(Directory.GetFiles("log"));
            Assert.Equal(FingerPrint.hostCode(), SettingHelper.ReadSetting("FingerPrint"));
            Assert.NotEmpty(SettingHelper.ReadSetting("NewUser"));
            // The next run of the tests starts as a new machine again.
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            config.AppSettings.Settings.Remove("FingerPrint");
            config.Save();
        }

        [Fact]
        public void ClosingAsksForConfirmationAndCancelKeepsTheWindow()
        {
            CommonData.HAS_DIAGNOSTICS = false;
            string question = null;
            DialogResult answer = DialogResult.Cancel;
            // A Windows Forms timer still ticks while Close waits in the modal Hint, so it can
            // read the question label and set DialogResult, which closes that dialog with the
            // chosen answer.
            Timer answering = new Timer { Interval = 200 };
            answering.Tick += (s, e) =>
            {
                foreach (Hint hint in Application.OpenForms.OfType<Hint>().ToList())
                {
                    question = hint.Controls.OfType<Label>().First().Text;
                    // answer is read at every tick, so switching it to OK before the second Close
                    // changes the reply without needing a new timer.
                    hint.DialogResult = answer;
                }
            };
            answering.Start();
            MainForm form = new MainForm();
            // Reading Handle creates the native window before Close is called.
            Assert.NotEqual(System.IntPtr.Zero, form.Handle);
            form.Close();
            Assert.Equal("确认退出工具？", question);
            // Cancel leaves the form undisposed; only the later OK answer lets Close dispose it.
            Assert.False(form.IsDisposed);
            answer = DialogResult.OK;
            form.Close();
            answering.Stop();
            Assert.True(form.IsDisposed);
        }
    }
}
