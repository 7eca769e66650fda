// Entry point of the stand-in game server: starts a Server on the given prefix and runs until the process is killed.
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string prefix = args.Length > 0 && !string.IsNullOrEmpty(args[0]) ? args[0] : "http://127.0.0.1:5080/";
            var server = new Server(prefix);
            server.Start();
            Console.WriteLine("GameServer listening on " + prefix);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
