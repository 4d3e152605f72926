// Stands in for the game's own server as a process: starts GameServer.Server on GAME_SERVER_PORT
// (default 5123) with the catalogue, events and config of the JSON file GAME_SERVER_DATA names (if
// any), prints its URL, then a line for each action answered, and runs until Ctrl-C or the process
// is stopped.
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port;
            if (!int.TryParse(Environment.GetEnvironmentVariable("GAME_SERVER_PORT"), out port))
            {
                port = 5123;
            }
            using (Server server = new Server(port))
            {
                string data = Environment.GetEnvironmentVariable("GAME_SERVER_DATA");
                if (!string.IsNullOrEmpty(data))
                {
                    server.Load(File.ReadAllText(data));
                }
                server.Log = Console.Out;
                server.Start();
                Console.WriteLine(server.Url);
                ManualResetEventSlim done = new ManualResetEventSlim(false);
                Console.CancelKeyPress += (s, e) =>
                {
                    e.Cancel = true;
                    done.Set();
                };
                done.Wait();
            }
            return 0;
        }
    }
}
