using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Microsoft.AspNetCore.Builder;
using UnityEngine;

namespace Game.Tests
{
    // Shared by the tests: a fresh engine and data folder, the replacement server in-process, frames until a condition.
    public static class TestKit
    {
        static WebApplication server;

        // The programs' statics (MAIN: token and user, device SDK, play records, saved pages, network state, player
        // state...; OLD: Global's user and play state, report flow numbers, HttpInterface/VSPInterface callbacks...)
        // with the values a new process gives them, taken before the tests run them; collections empty then are emptied again.
        static readonly List<(FieldInfo field, object value, bool empty)> ProgramStatics = typeof(DatabaseService).Assembly.GetTypes()
            .Where(t => !t.ContainsGenericParameters)
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            .Where(f => !f.IsLiteral && !f.Name.Contains('<'))
            .Select(f => f.GetValue(null) is var v ? (f, v, v is ICollection { Count: 0 } && v is not Array) : default)
            .ToList();

        // The replacement server on a free 127.0.0.1 port, as data.json has it; every web request goes to it.
        public static string ServerUrl
        {
            get
            {
                if (server == null)
                {
                    // Port 0 lets the system pick a free port; after StartAsync, Urls holds the
                    // port actually bound.
                    server = global::Server.ReplacementServer.Create(new[] { "--urls", "http://127.0.0.1:0" });
                    server.StartAsync().GetAwaiter().GetResult();
                }
                return server.Urls.First();
            }
        }

        // A new start: nothing in the engine, the programs' statics as a new process has them, an empty data
        // folder, online (GAME_SERVER set) or not, and a new server: what another test did there is gone.
        public static void Fresh(bool online = true)
        {
            EngineHost.Reset();
            // Stop and drop the old server so the next ServerUrl starts one with no state left
            // from earlier tests.
            server?.StopAsync().GetAwaiter().GetResult();
            server?.DisposeAsync().AsTask().GetAwaiter().GetResult();
            server = null;
            foreach (var (field, value, empty) in ProgramStatics)
            {
                // Readonly fields can't be set back, so they keep their own object and rely on the
                // clearing below.
                if (!field.IsInitOnly) field.SetValue(null, value);
                // Only lists and dictionaries that were empty at the start are cleared; other
                // collections keep what the tests put in them.
                if (empty && value is IList list) list.Clear();
                if (empty && value is IDictionary map) map.Clear();
            }
            // A new temp folder on every call, so files written by earlier tests are never seen.
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", Directory.CreateTempSubdirectory("game-test").FullName);
            // Null removes the variable; when online, reading ServerUrl here starts the new
            // server.
            Environment.SetEnvironmentVariable("GAME_SERVER", online ? ServerUrl : null);
        }

        // Another phone: the shipped phone.json with these values changed, in the data folder.
        public static void Phone(string changes)
        {
            var phone = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "phone.json")));
            // Matching keys are overwritten; arrays are appended to under the default merge
            // settings.
            phone.Merge(Newtonsoft.Json.Linq.JObject.Parse(changes));
            File.WriteAllText(Path.Combine(Application.persistentDataPath, "phone.json"), phone.ToString());
        }

        // Runs frames until done() holds; false when the time runs out.
        public static bool RunUntil(Func<bool> done, float seconds = 20)
        {
            var clock = Stopwatch.StartNew();
            // A condition that already holds returns true without running a frame.
            while (!done())
            {
                if (clock.Elapsed.TotalSeconds > seconds) return false;
                EngineHost.Frame();
                // The short sleep keeps the loop from spinning at full speed.
                Thread.Sleep(2);
            }
            return true;
        }

        // Runs frames for a while.
        public static void Run(float seconds) => RunUntil(() => false, seconds);
    }
}
