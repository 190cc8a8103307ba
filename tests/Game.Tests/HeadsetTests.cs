using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using GALBENIX;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // The EVDELIA headset under the OLD program: controller input (O15), the stereo rig (S1), the helmet API (S2),
    // the DFX scene dump (S3) and its object registry (S4).
    public class HeadsetTests
    {
        const string Main = "SydeviaUpdate/mainUI/";
        const string Rig = "Player_EVDELIA(Clone)/EVDELIACamera/Camera Center";

        static void Start()
        {
            TestKit.Fresh();
            Host.OldScenes.Register();
            EngineHost.LoadFirstScene("AppUpdate");
            Assert.True(TestKit.RunUntil(() => UIMainCenter.Instance != null && UIMainCenter.Instance.m_mainMenuCanvasObj.activeInHierarchy, 20));
            TestKit.Run(0.1f);
        }

        static void Key(string name, float seconds = 0.05f)
        {
            Host.Program.Execute("key " + name);
            TestKit.Run(seconds);
        }

        static GameObject At(string path) => Host.Program.Lookup(path);

        [Fact]
        public void TheControllerBackButtonClosesTheLoginPanel()
        {
            Start();
            var userCenter = At(Main + "UserCenter");
            Host.Program.Execute("click " + Main + "m_additionalMenuCanvasObj/login/m_userCenterBtn");
            TestKit.Run(0.1f);
            Assert.True(userCenter.activeSelf);
            // This press and the next come 0.05 apart, close enough to be taken as one double
            // click.
            Key("Escape");
            Key("Escape", 0.5f); // pressed twice at once: a double click, which the panel leaves alone
            Assert.True(userCenter.activeSelf);
            // Coming 0.5 after the last press, this one is a single click again and closes the
            // panel.
            Key("Escape", 0.5f);
            Assert.False(userCenter.activeSelf);
        }

        [Fact]
        public void TouchpadSwipesScrollTheChannelsColumnList()
        {
            Start();
            Host.Program.Execute("click " + Main + "m_additionalMenuCanvasObj/m_menuButtonObj/Category02");
            var list = At(Main + "m_mainMenuCanvasObj/homeUI/m_uiMainMenuDetail/m_menuPanelObj/Category02/LeftScroll View/Viewport/Content");
            Assert.True(TestKit.RunUntil(() => list.transform.childCount > 4));
            var bar = At(Main + "m_mainMenuCanvasObj/homeUI/m_uiMainMenuDetail/m_menuPanelObj/Category02/m_scrollBar").GetComponent<Scrollbar>();
            Assert.Equal(1, bar.value); // at the top
            Key("DownArrow"); // a swipe scrolls by 7 rows' worth: with 5 columns, to the end
            Assert.Equal(0, bar.value);
            Key("UpArrow");
            Assert.Equal(1, bar.value);
        }

        // S1: the eye cameras sit side by side in the head, which turns with the helmet; their view matrices follow.
        [Fact]
        public void TheStereoRigTurnsWithTheHelmet()
        {
            Start();
            var head = At(Rig).transform;
            var left = At(Rig + "/Left Camera").GetComponent<Camera>();
            var right = At(Rig + "/Right Camera").GetComponent<Camera>();
            // Each eye draws half of the screen: the left covers x from 0 to 0.5, the right from
            // 0.5 to 1.
            Assert.Equal(new Rect(0, 0, 0.5f, 1), left.rect);
            Assert.Equal(new Rect(0.5f, 0, 0.5f, 1), right.rect);
            float yaw = head.rotation.eulerAngles.y; // the helmet keeps its pose across starts
            Key("L"); // head 15 degrees to the right
            // Modulo 360 because eulerAngles.y always lies in [0, 360), so a yaw of 350 reads back
            // as 5 after the turn.
            Assert.Equal((yaw + 15) % 360, head.rotation.eulerAngles.y, 3);
            // The left eye sits 0.03 left of the head centre in head space, so its world offset
            // turns with the head.
            Assert.Equal(head.rotation * new Vector3(-0.03f, 0, 0), left.transform.position - head.position);

            var view = EVDELIAMatrixCompute.getMatrixInstance();
            var ahead = head.position + head.rotation * Vector3.forward;
            AssertNear(Vector3.zero, Apply(view.getVMatrix(true), left.transform.position));
            // View space looks down negative z, so one unit ahead is z = -1. The right eye, 0.03
            // the other way, sees the same point on its left.
            AssertNear(new Vector3(0.03f, 0, -1), Apply(view.getVMatrix(true), ahead));  // in front, right of the left eye
            AssertNear(new Vector3(-0.03f, 0, -1), Apply(view.getVMatrix(false), ahead));
        }

        // S2 through SDKGlobalManager: locking the head recentres it and holds it, unlocking lets it turn again.
        [Fact]
        public void LockingTheHeadRecentresAndHoldsIt()
        {
            Start();
            var head = At(Rig).transform;
            Key("L");
            SDKGlobalManager.Instance.LockHead(true);
            TestKit.Run(0.05f); // the lock holds from the next frame
            Key("J");
            Key("J");
            Assert.Equal(Quaternion.identity, head.localRotation);
            SDKGlobalManager.Instance.LockHead(false);
            Key("J");
            // The lock recentred the head, so one J from there turns it 15 degrees left: 360 - 15
            // = 345.
            Assert.Equal(345, head.localRotation.eulerAngles.y, 3);
        }

        // S3/S4: the dump lists the objects `show` prints, and its registry hands each one back by id until it is destroyed.
        [Fact]
        public void TheSceneDumpListsWhatShowPrints()
        {
            Start();
            var shown = new StringWriter();
            var console = Console.Out;
            Console.SetOut(shown);
            Host.Program.Execute("show");
            Console.SetOut(console);
            var dump = JsonNode.Parse(EVDELIADfx.getAllGameObjects());

            var listed = dump["GameObjects"].AsArray().SelectMany(r => Walk(r, "")).ToList();
            // The path is the text before the first double space, with a trailing \r removed. The
            // regex turns "a#2/b" into "a/b", the form the dump's names are compared in.
            var paths = shown.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries)
                .Select(l => Regex.Replace(l.Split("  ")[0].TrimEnd('\r'), "#[0-9]+(?=/|$)", "")); // show numbers same-named siblings
            Assert.Equal(paths.OrderBy(p => p),
                listed.Select(x => x.path).OrderBy(p => p));
            var icon = listed.Single(x => x.path == Main + "m_mainMenuCanvasObj/homeUI/m_uiMainMenuDetail/m_menuPanelObj/Category00/AiRecommend0/IconImage");
            Assert.Equal("UnityWhite", (string)icon.item["image"]); // an Image without a sprite draws the white texture

            var registry = At("Player_EVDELIA(Clone)/EVDELIACamera").GetComponents<EVDELIAGameObjectManager>().Single();
            var get = typeof(EVDELIAGameObjectManager).GetMethod("getGameObject", BindingFlags.NonPublic | BindingFlags.Instance);
            // getGameObject is non-public, so it is reached by reflection. The ids arrive in the
            // dump as strings.
            GameObject Get(string id) => (GameObject)get.Invoke(registry, new object[] { int.Parse(id) });
            Assert.All(listed, x => Assert.Equal((string)x.item["name"], Get((string)x.item["instanceID"]).name));
            UnityEngine.Object.Destroy(At(icon.path));
            // Destroy only takes effect at the end of the frame.
            EngineHost.Frame();
            // UnityEngine.Object's == reports a destroyed object as null while the C# reference
            // remains, which Assert.Null would still see.
            Assert.True(Get((string)icon.item["instanceID"]) == null);
        }

        static System.Collections.Generic.IEnumerable<(string path, JsonNode item)> Walk(JsonNode item, string parent)
        {
            var path = parent + (string)item["name"];
            yield return (path, item);
            foreach (var child in item["child"]?.AsArray() ?? new JsonArray())
                foreach (var x in Walk(child, path + "/")) yield return x;
        }

        static Vector3 Apply(Matrix4x4 m, Vector3 p) => new Vector3(
            m[0, 0] * p.x + m[0, 1] * p.y + m[0, 2] * p.z + m[0, 3],
            m[1, 0] * p.x + m[1, 1] * p.y + m[1, 2] * p.z + m[1, 3],
            m[2, 0] * p.x + m[2, 1] * p.y + m[2, 2] * p.z + m[2, 3]);

        static void AssertNear(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 1e-4f, $"{expected} != {actual}");
    }
}
