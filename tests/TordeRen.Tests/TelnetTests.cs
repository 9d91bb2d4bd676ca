/*
 * Logs into the telnet service of DeviceStandInFixture through ConnectTest and checks which device
 * fields get filled at each stage: connecting, the login password, the enable password, then show
 * version. Status becomes 1 only after a full login, and Name or DeviceType stay null when the
 * step that reads them is not reached. The last two tests cover the XML device list, whose
 * passwords are stored encoded, and Encryption.Decode applied to text that was never encoded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DeviceCommon;
using dotNetBar;
using Xunit;

namespace TordeRen.Tests
{
    /// <summary>Telnet login through ConnectTest against the device stand-in; the saved device list.</summary>
    public class TelnetTests : IClassFixture<DeviceStandInFixture>
    {
        private readonly DeviceStandInFixture standIn;

        public TelnetTests(DeviceStandInFixture standIn)
        {
            this.standIn = standIn;
        }

        /// <summary>
        /// Builds a ConnectTest with 30 as its second argument and returns the model filled by
        /// ConnectDeviceInfo2; conn is handed back so tests can read cTelnet.Connected.
        /// </summary>
        private static DeviceModel Login(DeviceModel dm, out ConnectTest conn)
        {
            conn = new ConnectTest(dm, 30);
            return conn.ConnectDeviceInfo2(false, dm, false);
        }

        [Fact]
        public void AddDeviceLogsInAndReadsModelAndVersion()
        {
            ConnectTest conn;
            DeviceModel dm = Login(standIn.Device(), out conn);
            Assert.Equal(1, dm.Status);
            Assert.Equal("Gateway", dm.Name);
            Assert.Equal("NBR1300G-E", dm.DeviceType);
            Assert.Equal("NBR_RGOS 11.1(6)B9P1", dm.SoftVersion);
            Assert.True(dm.tcpClient.Connected);
        }

        [Fact]
        public void WrongPasswordFailsAfterConnecting()
        {
            ConnectTest conn;
            DeviceModel dm = Login(standIn.Device("wrong"), out conn);
            // Connected above zero shows the socket opened, so the failure comes from the password
            // and not from the network.
            Assert.True(conn.cTelnet.Connected > 0);
            Assert.Equal(0, dm.Status);
            Assert.Null(dm.Name);
        }

        [Fact]
        public void WrongEnablePasswordStopsBeforeShowVersion()
        {
            ConnectTest conn;
            DeviceModel dm = Login(standIn.Device(enablePassword: "wrong"), out conn);
            // Name is set but DeviceType is not, so the name is read before the enable step and
            // the type only after it.
            Assert.Equal("Gateway", dm.Name);
            Assert.Null(dm.DeviceType);
        }

        [Fact]
        public void NothingListeningFailsToConnect()
        {
            ConnectTest conn;
            DeviceModel dm = standIn.Device();
            // ClosedPort gives a port on the fixture's address with nothing listening, so the
            // connect attempt reports a negative Connected.
            dm.Port = DeviceStandInFixture.ClosedPort(standIn.IP);
            dm = Login(dm, out conn);
            Assert.True(conn.cTelnet.Connected < 0);
            Assert.Equal(0, dm.Status);
        }

        [Fact]
        public void SavedDeviceKeepsPasswordsEncodedAndLogsInAgain()
        {
            string path = Path.Combine(Path.GetTempPath(), "Device-" + Guid.NewGuid() + ".xml");
            DeviceModel dm = standIn.Device();
            dm.ID = 1;
            // The XML is read raw to check that no plain password appears, then deserialized to
            // check that the stored enable password decodes back to the original.
            XMLSerializer.Serialize(new List<DeviceModel> { dm }, path);
            string xml = File.ReadAllText(path);
            DeviceModel saved = XMLSerializer.DeSerialize<List<DeviceModel>>(path)[0];
            File.Delete(path);
            Assert.DoesNotContain(DeviceStandInFixture.Password, xml);
            Assert.Equal(DeviceStandInFixture.EnablePassword, Encryption.Decode(saved.AuthPass));
            ConnectTest conn;
            // The reloaded model, carrying its encoded passwords, must still log in.
            Assert.Equal(1, Login(saved, out conn).Status);
        }

        [Fact]
        public void DecodeGivesAPlainLogBackUnchanged()
        {
            string log = "FaultType::NOT_NET\r\nGateway#show version\r\n设备";
            // Decode returns plain text unchanged, and Encode followed by Decode round-trips mixed
            // ASCII and Chinese text with CRLF line breaks.
            Assert.Equal(log, Encryption.Decode(log));
            Assert.Equal(log, Encryption.Decode(Encryption.Encode(log)));
        }
    }
}
