// Stand-in for the router/gateway device: command-line entry that starts the telnet stand-in.
using System;
using System.Threading;

namespace DeviceStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 6)
            {
                Console.Error.WriteLine("usage: DeviceStandIn <127.0.0.x> <port> <user> <password> <enable password> <profile folder>");
                return 1;
            }
            DeviceServer server = new DeviceServer(args[0], int.Parse(args[1]), args[2], args[3], args[4], args[5]);
            server.Start();
            Console.WriteLine("device stand-in {0} listening on {1}:{2}", server.Name, args[0], server.Port);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
