using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.AspNetCore.Builder;
using UnityEngine;

namespace Game.Tests
{
    // Shared by the tests: a fresh engine and data folder, the replacement server in-process, frames until a condition.
    public static class TestKit
    {
        static WebApplication server;

        // The replacement server on a free 127.0.0.1 port, once per run; every web request goes to it.
        public static string ServerUrl
        {
            get
            {
                if (server == null)
                {
                    server = global::Server.ReplacementServer.Create(new[] { "--urls", "http://127.0.0.1:0" });
                    server.StartAsync().GetAwaiter().GetResult();
                }
                return server.Urls.First();
            }
        }

        // A new start: nothing in the engine, an empty data folder, online (GAME_SERVER set) or not.
        public static void Fresh(bool online = true)
        {
            EngineHost.Reset();
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", Directory.CreateTempSubdirectory("game-test").FullName);
            Environment.SetEnvironmentVariable("GAME_SERVER", online ? ServerUrl : null);
        }

        // Runs frames until done() holds; false when the time runs out.
        public static bool RunUntil(Func<bool> done, float seconds = 10)
        {
            var clock = Stopwatch.StartNew();
            while (!done())
            {
                if (clock.Elapsed.TotalSeconds > seconds) return false;
                EngineHost.Frame();
                Thread.Sleep(2);
            }
            return true;
        }

        // Runs frames for a while.
        public static void Run(float seconds) => RunUntil(() => false, seconds);
    }
}
