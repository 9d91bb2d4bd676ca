// Stand-in for the router/gateway device: a telnet server that logs in like the device and answers commands from a profile folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace DeviceStandIn
{
    /// <summary>
    /// Listens on a 127.0.0.x address, one thread per session. Login: "Username:", "Password:"
    /// ("% Bad passwords" and again when wrong), then "name>"; "en" asks "Password:" for the enable
    /// password until it is right, then "name#". A command is answered with the profile file
    /// FileNameOf(command), else "% Unknown command."; "exit" ends the session. The host name is the
    /// "hostname" line of the profile's running-config (else the folder name).
    /// </summary>
    public class DeviceServer
    {
        private const byte IAC = 255, DONT = 254, DO = 253, WILL = 251, ECHO = 1, SGA = 3;
        private readonly TcpListener listener;
        private readonly string user, password, enablePassword, profile;

        public DeviceServer(string ip, int port, string user, string password, string enablePassword, string profile)
        {
            IPAddress address = IPAddress.Parse(ip);
            if (!IPAddress.IsLoopback(address))
            {
                throw new ArgumentException("only a 127.0.0.x address may be used: " + ip);
            }
            if (!Directory.Exists(profile))
            {
                throw new DirectoryNotFoundException("profile folder not found: " + profile);
            }
            listener = new TcpListener(address, port);
            this.user = user;
            this.password = password;
            this.enablePassword = enablePassword;
            this.profile = profile;
            string config = Path.Combine(profile, FileNameOf("show running-config"));
            Match host = File.Exists(config) ? Regex.Match(File.ReadAllText(config), @"^hostname +(\S+)", RegexOptions.Multiline) : Match.Empty;
            Name = host.Success ? host.Groups[1].Value : new DirectoryInfo(profile).Name;
        }

        public string Name { get; private set; }

        /// <summary>The port listened on (useful when started with port 0).</summary>
        public int Port
        {
            get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        /// <summary>
        /// Profile file of a command: lower case, ' ' -> '_', '|' -> '#', '%' and characters not
        /// allowed in Windows file names -> %XX (hex), plus ".txt". E.g. "show ip route" ->
        /// "show_ip_route.txt", "show run | inc x" -> "show_run_#_inc_x.txt".
        /// </summary>
        public static string FileNameOf(string command)
        {
            StringBuilder name = new StringBuilder();
            foreach (char c in command.Trim().ToLowerInvariant())
            {
                if (c == ' ') name.Append('_');
                else if (c == '|') name.Append('#');
                else if ("%\\/:*?\"<>".IndexOf(c) >= 0 || c < ' ') name.AppendFormat("%{0:X2}", (int)c);
                else name.Append(c);
            }
            return name + ".txt";
        }

        public void Start()
        {
            listener.Start();
            Thread accept = new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        TcpClient client = listener.AcceptTcpClient();
                        new Thread(() => Serve(client)) { IsBackground = true }.Start();
                    }
                }
                catch (SocketException) { }
                catch (ObjectDisposedException) { }
            });
            accept.IsBackground = true;
            accept.Start();
        }

        public void Stop()
        {
            listener.Stop();
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    // idle sessions end after 10 minutes, like a device's exec timeout
                    client.ReceiveTimeout = 600000;
                    new Session(this, client.GetStream()).Run();
                }
                catch (IOException) { }
                catch (ObjectDisposedException) { }
            }
        }

        /// <summary>The output file's text without its first comment line ("!..."), or null.</summary>
        private string Answer(string command)
        {
            string file = Path.Combine(profile, FileNameOf(command));
            if (!File.Exists(file))
            {
                return null;
            }
            List<string> lines = new List<string>(File.ReadAllLines(file));
            if (lines.Count > 0 && lines[0].StartsWith("!"))
            {
                lines.RemoveAt(0);
            }
            return string.Join("\r\n", lines).TrimEnd();
        }

        private class Session
        {
            private readonly DeviceServer device;
            private readonly NetworkStream stream;
            private bool echo, skipLf;

            public Session(DeviceServer device, NetworkStream stream)
            {
                this.device = device;
                this.stream = stream;
            }

            public void Run()
            {
                Send(IAC, WILL, ECHO, IAC, WILL, SGA);
                while (true)
                {
                    Write("\r\nUsername:");
                    string name = ReadLine(false);
                    Write("\r\nPassword:");
                    string pass = ReadLine(true);
                    if (name == null || pass == null) return;
                    if (name.Trim() == device.user && pass == device.password) break;
                    Write("\r\n% Bad passwords\r\n");
                }
                bool enabled = false;
                while (true)
                {
                    Write("\r\n" + device.Name + (enabled ? "#" : ">"));
                    string line = ReadLine(false);
                    if (line == null) return;
                    string command = line.Trim();
                    if (command.Length == 0) continue;
                    if (command == "exit") return;
                    if (!enabled && (command == "en" || command == "enable"))
                    {
                        do
                        {
                            Write("\r\nPassword:");
                            line = ReadLine(true);
                            if (line == null) return;
                        } while (line != device.enablePassword);
                        enabled = true;
                        continue;
                    }
                    string answer = device.Answer(command) ?? "% Unknown command.";
                    // a command with no output is followed by the prompt straight away
                    if (answer.Length > 0) Write("\r\n" + answer);
                }
            }

            /// <summary>
            /// Reads one line, dropping telnet commands (DO/DONT ECHO switch the echo of typed
            /// characters; secret input is never echoed). Null when the client has gone.
            /// </summary>
            private string ReadLine(bool secret)
            {
                List<byte> line = new List<byte>();
                while (true)
                {
                    int b = stream.ReadByte();
                    if (b < 0) return null;
                    if (b == IAC)
                    {
                        int verb = stream.ReadByte();
                        int option = verb >= WILL && verb <= DONT ? stream.ReadByte() : -1;
                        if (option == ECHO && (verb == DO || verb == DONT)) echo = verb == DO;
                        continue;
                    }
                    if (skipLf && (b == '\n' || b == 0))
                    {
                        skipLf = false;
                        continue;
                    }
                    skipLf = b == '\r';
                    if (b == '\r' || b == '\n') return Encoding.UTF8.GetString(line.ToArray());
                    if (b == 8 || b == 127)
                    {
                        if (line.Count == 0) continue;
                        line.RemoveAt(line.Count - 1);
                        if (echo && !secret) Send(8, 32, 8);
                        continue;
                    }
                    line.Add((byte)b);
                    if (echo && !secret) Send((byte)b);
                }
            }

            private void Write(string text)
            {
                Send(Encoding.UTF8.GetBytes(text));
            }

            private void Send(params byte[] bytes)
            {
                stream.Write(bytes, 0, bytes.Length);
            }
        }
    }
}
