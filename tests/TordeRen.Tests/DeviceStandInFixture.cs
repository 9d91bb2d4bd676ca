using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using DeviceCommon;
using DeviceStandIn;
using dotNetBar;

namespace TordeRen.Tests
{
    /// <summary>
    /// Starts the device stand-in in-process on 127.0.0.x with a free port, serving a profile from
    /// the test output's profiles folder (copied from stubs/DeviceStandIn/profiles).
    /// </summary>
    public sealed class DeviceStandInFixture : IDisposable
    {
        public const string User = "admin", Password = "admin@123", EnablePassword = "enable@123";

        public DeviceStandInFixture() : this("127.0.0.2", "gateway") { }

        internal DeviceStandInFixture(string ip, string profile)
        {
            IP = ip;
            Server = new DeviceServer(ip, 0, User, Password, EnablePassword, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "profiles", profile));
            Server.Start();
        }

        public string IP { get; private set; }

        public DeviceServer Server { get; private set; }

        /// <summary>The device as the add-device flow hands it to ConnectTest: passwords encoded.</summary>
        public DeviceModel Device(string password = Password, string enablePassword = EnablePassword)
        {
            return new DeviceModel { IP = IP, Port = Server.Port, UserName = User, Password = Encryption.Encode(password), AuthPass = Encryption.Encode(enablePassword) };
        }

        /// <summary>A port on ip where nothing listens.</summary>
        public static int ClosedPort(string ip)
        {
            TcpListener listener = new TcpListener(IPAddress.Parse(ip), 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            Server.Stop();
        }
    }
}
