/*
 * Checks two things about the host that runs game code outside the engine. A project behaviour
 * gets Awake and its coroutine advances when a frame is run. A web request the game posts to a
 * fixed remote address reaches whatever server GAME_SERVER names, with its path, query and body
 * intact. Tests in the assembly run one at a time because these tests reset static host state and
 * set a process-wide environment variable.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using Login;
using LitJson;
using UI.Main;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    // The engine stand-in running the project's own behaviours.
    public class EngineTests
    {
        [Fact]
        public void ProjectBehaviourGetsAwakeAndItsCoroutineRuns()
        {
            // Clears objects left by earlier tests, so the holder's child count holds only what
            // this test creates.
            EngineHost.Reset();
            var holder = new GameObject("Holder").AddComponent<ModelHolder>();
            // A single frame is enough for Awake to run and for the coroutine to take its first
            // step.
            EngineHost.Frame();
            // The scene would hold the model; the holder's coroutine puts a copy of it under itself.
            Assert.NotNull(holder.model);
            Assert.Equal(2, holder.transform.childCount);
            // Index 1 is the copy added after the existing child at index 0, and Instantiate gives
            // copies the "(Clone)" suffix.
            Assert.Equal("model(Clone)", holder.transform.GetChild(1).name);
        }
    
        [Fact]
        public void WebRequestToANamedHostReachesTheLocalServer()
        {
            TestKit.Fresh(online: false);
            using var listener = new HttpListener();
            // Binding to port 0 lets the OS pick a free port, which is read and then released so
            // HttpListener can use it.
            var free = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            free.Start();
            var port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            // Points the game's requests at this listener instead of the host written in the URL.
            Environment.SetEnvironmentVariable("GAME_SERVER", $"http://127.0.0.1:{port}");
            string seen = null;
            // The callback runs on a listener thread. It records path, query and body in one
            // string, then answers with a fixed JSON body.
            listener.BeginGetContext(ar =>
            {
                var ctx = listener.EndGetContext(ar);
                seen = ctx.Request.Url.PathAndQuery + " " + new StreamReader(ctx.Request.InputStream).ReadToEnd();
                var body = Encoding.UTF8.GetBytes("{\"code\":\"1000\"}");
                ctx.Response.OutputStream.Write(body, 0, body.Length);
                ctx.Response.Close();
            }, null);
            var data = new JsonData();
            data["userId"] = "u1";
            string answer = null;
            // Nothing listens at this URL's host, so the request only arrives because it is
            // redirected to GAME_SERVER with "/biClient/x?a=1" kept.
            PhpShell.Instance.PostJson("http://203.0.113.10:8888/biClient/x?a=1", data, www => answer = www.downloadHandler.text);
            Assert.True(TestKit.RunUntil(() => answer != null));
            Assert.Equal("/biClient/x?a=1 {\"userId\":\"u1\"}", seen);
            Assert.Equal("{\"code\":\"1000\"}", answer);
        }
    }
}
