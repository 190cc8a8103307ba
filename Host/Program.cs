// The start: registers the scene table, loads the first scene, runs the frame loop
// and reads typed commands on standard input (see README).
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            MainScenes.Register();
            OldScenes.Register();
            EngineHost.LoadFirstScene(args.Length > 0 ? args[0] : "SplashScene");

            var commands = new BlockingCollection<string>();
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null) commands.Add(line);
                commands.CompleteAdding();
            }) { IsBackground = true }.Start();

            var clock = Stopwatch.StartNew();
            double waitUntil = 0;
            while (!EngineHost.QuitRequested)
            {
                if (clock.Elapsed.TotalSeconds >= waitUntil)
                {
                    if (commands.IsCompleted) break;
                    if (commands.TryTake(out var line))
                    {
                        var parts = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
                        if (parts.Length == 0) continue;
                        if (parts[0] == "quit") break;
                        if (parts[0] == "wait") waitUntil = clock.Elapsed.TotalSeconds + float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture);
                        else Execute(line);
                    }
                }
                EngineHost.Frame();
                Thread.Sleep(16);
            }
            return 0;
        }

        // Runs one of the commands show, click, type, drag, swipe and key (tests call it too).
        public static void Execute(string line)
        {
            var parts = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            var path = parts.Length > 1 ? parts[1] : null;
            var rest = parts.Length > 1 ? line.Trim().Substring(parts[0].Length).Trim() : null; // names may hold spaces
            try
            {
                Run(parts, path, rest);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e); // as Unity does: the frame loop goes on
            }
        }

        static void Run(string[] parts, string path, string rest)
        {
            switch (parts[0])
            {
                case "show":
                    foreach (var root in EngineHost.Roots.Where(r => r.activeSelf))
                        Show(root.transform, root.name, rest);
                    break;
                case "click":
                    Click(Lookup(rest) ?? Missing(rest));
                    break;
                case "type":
                    var go = Lookup(path) ?? Missing(path);
                    if (go == null) break;
                    var text = parts.Length > 2 ? parts[2] : "";
                    var field = go.GetComponents<InputField>().FirstOrDefault();
                    if (field != null) field.SimulateTyping(text);
                    else Console.WriteLine("no input field at " + path);
                    break;
                case "drag": // PATH VALUE: a slider or scrollbar dragged to VALUE over a few frames
                    var at = rest.Remove(rest.LastIndexOf(' '));
                    var bar = Lookup(at) ?? Missing(at);
                    var to = float.Parse(rest.Substring(rest.LastIndexOf(' ') + 1), System.Globalization.CultureInfo.InvariantCulture);
                    if (bar != null) EventSystem.SimulateDrag(bar, to, () =>
                    {
                        EngineHost.Frame();
                        foreach (var c in bar.GetComponents<Component>()) if (c is Slider s) s.value = to; else if (c is Scrollbar b) b.value = to;
                        EngineHost.Frame();
                    });
                    break;
                case "swipe": // X1 Y1 X2 Y2: a finger drawn across the screen from one point to the other, in pixels
                    var p = rest.Split(' ').Select(n => float.Parse(n, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
                    EngineHost.Swipe(new Vector2(p[0], p[1]), new Vector2(p[2], p[3]));
                    break;
                case "key":
                    EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), path));
                    break;
                default:
                    Console.WriteLine("commands: show [PATH], click PATH, type PATH TEXT, drag PATH VALUE, swipe X1 Y1 X2 Y2, key NAME, wait SECONDS, quit");
                    break;
            }
        }

        // Prints the active objects under PATH (all, without one) with their texts.
        static void Show(Transform t, string path, string under)
        {
            if (!t.gameObject.activeSelf) return;
            if (under == null || path == under || path.StartsWith(under + "/"))
            {
                var texts = t.GetComponents<Component>().Select(Describe).Where(s => s != null);
                Console.WriteLine(path + string.Concat(texts.Select(s => "  " + s)));
            }
            for (int i = 0; i < t.childCount; i++)
                Show(t.GetChild(i), path + "/" + PathName(t, i), under);
        }

        // A child's name in a path: "name#k" for the k-th of several siblings of one name (list items of one prefab).
        static string PathName(Transform parent, int index)
        {
            var name = parent.GetChild(index).name;
            int k = 0, count = 0;
            for (int c = 0; c < parent.childCount; c++)
                if (parent.GetChild(c).name == name) { count++; if (c <= index) k++; }
            return count > 1 ? name + "#" + k : name;
        }

        static string Describe(Component c) => c switch
        {
            InputField f => "[input \"" + (f.contentType == InputField.ContentType.Password ? new string('*', f.text.Length) : f.text) + "\"]",
            Text x => "\"" + x.text + "\"",
            TMP_Text x => "\"" + x.text + "\"",
            Toggle x => x.isOn ? "[on]" : "[off]",
            Button x => x.interactable ? "[button]" : "[button, disabled]",
            Scrollbar x => "[scroll " + x.value.ToString("0.##") + "]",
            Slider x => "[slider " + x.value.ToString("0.##") + "]",
            _ => null
        };

        // Finds an object by its path from its scene root, without making anything up.
        public static GameObject Lookup(string path)
        {
            var names = (path ?? "").Split('/');
            var t = EngineHost.Roots.FirstOrDefault(r => r.name == names[0])?.transform;
            for (int i = 1; t != null && i < names.Length; i++)
            {
                Transform next = null;
                for (int c = 0; c < t.childCount && next == null; c++)
                    if (PathName(t, c) == names[i] || t.GetChild(c).name == names[i]) next = t.GetChild(c);
                t = next;
            }
            return t?.gameObject;
        }

        static GameObject Missing(string path)
        {
            Console.WriteLine("no object at " + path);
            return null;
        }

        // A click, as the event system would deliver it (pointer down, up, click; Button and Toggle act on the click).
        static void Click(GameObject go)
        {
            if (go != null && go.activeInHierarchy) EventSystem.SimulateClick(go);
        }
    }
}
