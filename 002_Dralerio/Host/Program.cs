// Stands in for the Unity player on the device: the settings, the frame loop, and the player's touches,
// read from standard input as one typed command per line.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.IO;
using System.Linq;
using System.Threading;
using DoozyUI;
using Entitas;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Dralerio.Host
{
    /// <summary>The start's settings: arguments first, then environment variables, then plain defaults.</summary>
    public static class Settings
    {
        public static string Server = Environment.GetEnvironmentVariable("DRALERIO_SERVER") ?? "";
        public static string Data = FindData();
        public static string FollowUrl = "http://127.0.0.1/follow";
        public static bool Developer;

        /// <summary>--server URL, --persistent DIR (the save's folder), --version X.Y.ZZ (Application.version), --developer (Kernel.developerMode).</summary>
        public static void Apply(string[] args)
        {
            for (var i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--server": Server = args[++i]; break;
                    case "--persistent": Environment.SetEnvironmentVariable("DRALERIO_PERSISTENT_PATH", args[++i]); break;
                    case "--version": Environment.SetEnvironmentVariable("DRALERIO_APP_VERSION", args[++i]); break;
                    case "--data": Data = args[++i]; break;
                    case "--developer": Developer = true; break;
                    default: throw new ArgumentException("unknown setting " + args[i]);
                }
            }
            if (Server != "" && !Server.EndsWith("/"))
                Server += "/";
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DRALERIO_APP_VERSION")))
                Environment.SetEnvironmentVariable("DRALERIO_APP_VERSION", "1.0.00");
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DRALERIO_RESOURCES")))
                Environment.SetEnvironmentVariable("DRALERIO_RESOURCES", Path.Combine(Data, "Resources"));
        }

        // 002_Dralerio/Data from the current folder or the program's, or one of their parents.
        private static string FindData()
        {
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (var folder = new DirectoryInfo(start); folder != null; folder = folder.Parent)
                {
                    foreach (var data in new[] { Path.Combine(folder.FullName, "002_Dralerio", "Data"), Path.Combine(folder.FullName, "Data") })
                        if (Directory.Exists(Path.Combine(data, "GameData")))
                            return data;
                }
            }
            return Path.Combine("002_Dralerio", "Data");
        }
    }

    /// <summary>Starts the game and runs its frames; waits pace simulated time to the real clock, as the game reads both.</summary>
    public static class Game
    {
        public const float Step = 1f / 30f;

        public static void Start()
        {
            // A new game in this process starts as a new app would: the scene-singleton cache that
            // outlives a scene (PrefabRepository's) is cleared.
            typeof(Dralerio.LevelDesign.PrefabRepository).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            Scenes.Register();
            HostLoop.LoadFirstScene();
            HostLoop.RunUntil(() => Kernel.Instance != null && Kernel.Instance.LoadingCameraRoot == null, 30f, Step, 20);
            Wait(2f);
        }

        /// <summary>Runs frames for the given seconds of real time, letting replies from the servers arrive.</summary>
        public static void Wait(float seconds)
        {
            var clock = Stopwatch.StartNew();
            for (var frame = 1; frame * Step <= seconds + 0.0001f && !HostLoop.IsQuitting; frame++)
            {
                HostLoop.Frame(Step);
                var ahead = frame * Step * 1000 - clock.ElapsedMilliseconds;
                if (ahead > 0)
                    Thread.Sleep((int)ahead);
            }
        }
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            Settings.Apply(args);
            Console.WriteLine("[host] data " + Settings.Data + ", server " + (Settings.Server == "" ? "(none)" : Settings.Server)
                + ", save " + Path.Combine(Application.persistentDataPath, "player.dat"));
            Game.Start();
            Commands.Look();
            string line;
            while (!HostLoop.IsQuitting && (line = Console.ReadLine()) != null)
            {
                if (line.Trim() == "" || line.TrimStart().StartsWith("#"))
                    continue;
                Console.WriteLine("> " + line.Trim());
                Commands.Run(line);
            }
            HostLoop.Quit();
            return 0;
        }
    }

    /// <summary>The player's touches and the host's own commands, one line each (see the README).</summary>
    public static class Commands
    {
        /// <summary>The last command's failure (a test checks it).</summary>
        public static Exception LastError;

        public static void Run(string line)
        {
            var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            LastError = null;
            try
            {
                switch (words[0])
                {
                    case "press": Press(words[1]); break;
                    case "type": Type(words[1], string.Join(" ", words.Skip(2))); break;
                    case "back": UIManager.Back(); break;
                    case "tap": Tap(OnBoard<IPointerClickHandler>(words[1])); break;
                    case "drag": Drag(OnBoard<IBeginDragHandler>(words[1]), OnBoard<IDropHandler>(words[2])); break;
                    case "pause": HostLoop.ApplicationPause(true); HostLoop.ApplicationFocus(false); break;
                    case "resume": HostLoop.ApplicationFocus(true); HostLoop.ApplicationPause(false); break;
                    case "wait": Game.Wait(float.Parse(words[1], CultureInfo.InvariantCulture)); return;
                    case "look": Look(); return;
                    case "quit": HostLoop.Quit(); return;
                    default: Console.WriteLine("[host] commands: press, type, back, tap, drag, pause, resume, wait, look, quit"); return;
                }
            }
            catch (Exception e)
            {
                LastError = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                // A touch the host refuses prints its reason; an exception of the game's own code keeps its trace.
                var refused = LastError is ArgumentException && LastError.TargetSite?.DeclaringType?.Assembly == typeof(Commands).Assembly;
                Console.WriteLine("[host] " + (refused ? LastError.Message : LastError.ToString()));
            }
            Game.Wait(0.3f);
        }

        /// <summary>press NAME: an active button of a shown popup, else a visible, interactable button on screen.</summary>
        private static void Press(string name)
        {
            var notification = UIManager.VisibleNotifications.Reverse().FirstOrDefault(n => Active(n).Any(b => b.buttonName == name));
            if (notification != null)
                notification.PressButton(name);
            else
                (Buttons().FirstOrDefault(b => b.Key == name).Value ?? throw new ArgumentException("nothing named " + name + " can be touched now")).Click();
        }

        // A popup's buttons that can be touched now: none while a page covers the screen.
        private static IEnumerable<UIButton> Active(UINotification notification)
        {
            return Cover() != null ? Enumerable.Empty<UIButton>() : notification.buttons.Where(b => b != null && b.gameObject.activeSelf);
        }

        /// <summary>type NAME TEXT: fills a shown input field, as the keyboard does.</summary>
        private static void Type(string name, string text)
        {
            var field = UnityEngine.Object.FindObjectsOfType<InputField>().FirstOrDefault(f => f.name == name && f.IsInteractable() && Touchable(f.transform))
                ?? throw new ArgumentException("no input field " + name + " on screen");
            field.text = text;
        }

        private static void Tap(GameObject go)
        {
            ExecuteEvents.Execute(go, new PointerEventData(EventSystem.current) { pointerPress = go }, ExecuteEvents.pointerClickHandler);
        }

        private static Camera _eventCamera;

        private static void Drag(GameObject from, GameObject to)
        {
            if (_eventCamera == null)
                _eventCamera = Camera.main != null ? Camera.main : new GameObject("EventCamera").AddComponent<Camera>();
            var data = new PointerEventData(EventSystem.current) { pointerDrag = from, position = to.transform.position, pressEventCamera = _eventCamera };
            ExecuteEvents.Execute(from, data, ExecuteEvents.beginDragHandler);
            ExecuteEvents.Execute(from, data, ExecuteEvents.dragHandler);
            ExecuteEvents.Execute(to, data, ExecuteEvents.dropHandler);
            ExecuteEvents.Execute(from, data, ExecuteEvents.endDragHandler);
        }

        /// <summary>The pages that cover a level's board while they are shown.</summary>
        public static readonly string[] BoardCovers = { "PausePage", "PostGamePage" };

        /// <summary>The pages that cover the whole screen while they are shown: only their own buttons can be touched.</summary>
        public static readonly string[] ScreenCovers = { "UpdatePopup" };

        private static bool Covered()
        {
            return BoardCovers.Any(page => UIManager.GetUiElements(page).Any(e => e.isVisible)) || Cover() != null;
        }

        // The shown page that covers the screen, or null.
        private static UIElement Cover()
        {
            return ScreenCovers.SelectMany(UIManager.GetUiElements).FirstOrDefault(e => e.isVisible);
        }

        // The board object that answers the touch: NAME or NAME#K (the K-th of that name, from 0), or PARENT/NAME
        // (the first NAME under PARENT); a copy's "(Clone)" may be left out.
        private static GameObject OnBoard<T>(string spec) where T : IEventSystemHandler
        {
            if (Covered())
                throw new ArgumentException("the board is covered by a page");
            var path = spec.Split('/');
            var parts = path[0].Split('#');
            var index = parts.Length > 1 ? int.Parse(parts[1]) : 0;
            var found = UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject)
                .Where(go => Is(go, parts[0])).Skip(index).FirstOrDefault();
            if (found != null && path.Length > 1)
                found = found.GetComponentsInChildren<Transform>().Select(t => t.gameObject).FirstOrDefault(go => go != found && Is(go, path[1]));
            if (found == null || !found.GetComponents<MonoBehaviour>().Any(c => c is T && c.isActiveAndEnabled))
                throw new ArgumentException("nothing named " + spec + " on the board answers that touch");
            return found;
        }

        private static bool Is(GameObject go, string name)
        {
            return go.activeInHierarchy && (go.name == name || go.name == name + "(Clone)");
        }

        // The buttons a player can touch now, in their order on screen, each with its name as typed (NAME#K for the
        // later ones of a name).
        public static List<KeyValuePair<string, HostButton>> Buttons()
        {
            var all = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null)
                .SelectMany(t => t.GetComponentsInChildren<HostButton>()).ToArray();
            var list = new List<KeyValuePair<string, HostButton>>();
            foreach (var button in all)
            {
                var name = button.name.Replace("(Clone)", "");
                var same = all.Where(b => b.name.Replace("(Clone)", "") == name).ToList().IndexOf(button);
                if (button.Interactable && Touchable(button.transform))
                    list.Add(new KeyValuePair<string, HostButton>(same == 0 ? name : name + "#" + same, button));
            }
            return list;
        }

        // On screen: not inside a DoozyUI element that is hidden.
        private static bool Shown(Transform transform)
        {
            for (; transform != null; transform = transform.parent)
                if (transform.GetComponent<UIElement>() != null)
                    return transform.GetComponent<UIElement>().isVisible;
            return true;
        }

        // Can be touched: on screen, and on the page that covers the screen when one is shown.
        private static bool Touchable(Transform transform)
        {
            var cover = Cover();
            return Shown(transform) && (cover == null || cover.GetComponentsInChildren<Transform>().Contains(transform));
        }

        /// <summary>What the player sees: pages, popups, what can be touched, and the player's stats.</summary>
        public static void Look()
        {
            var pages = UnityEngine.Object.FindObjectsOfType<UIElement>().Where(e => e.isVisible).Select(e => e.elementName);
            Console.WriteLine("pages: " + string.Join(", ", pages));
            var tutorial = Dralerio.Tutorial.TutorialManager.Instance;
            if (tutorial != null && tutorial.IsTutorialRunning() && tutorial.View.Text.isActiveAndEnabled)
                Console.WriteLine("tutorial: " + tutorial.View.Text.text);
            foreach (var n in UIManager.VisibleNotifications)
                Console.WriteLine("popup: " + n.title + ": " + n.message + string.Concat(Active(n).Select(b => " [" + b.buttonName + "]")));
            Console.WriteLine("touch: " + string.Join(", ", Buttons().Select(b => b.Key
                + (b.Value.Label != null && b.Value.Label.text != "" ? " \"" + b.Value.Label.text.Replace("\n", " ") + "\"" : ""))));
            var sliders = UnityEngine.Object.FindObjectsOfType<Slider>().Where(slider => Shown(slider.transform));
            if (sliders.Any())
                Console.WriteLine("sliders: " + string.Join(", ", sliders.Select(slider => slider.name + " " + slider.value.ToString("0.0", CultureInfo.InvariantCulture))));
            foreach (var field in UnityEngine.Object.FindObjectsOfType<InputField>().Where(f => Touchable(f.transform)))
                Console.WriteLine("input " + field.name + ": " + field.text);
            foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.text != "" && Shown(t.transform)))
                Console.WriteLine("text " + text.name + ": " + text.text);
            var board = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>()
                .Where(c => !(c is Selectable) && (c is IPointerClickHandler || c is IBeginDragHandler || c is IDropHandler))
                .Select(c => c.name).Distinct().ToList();
            if (board.Count > 0 && !Covered())
                Console.WriteLine("board: " + string.Join(", ", board));
            var data = Pools.sharedInstance.data;
            if (data != null && data.playerEntity != null)
            {
                var player = data.player;
                var levels = data.hasGame ? data.game.PlayerLevels : null;
                var next = levels != null && player.Level + 1 < levels.Count ? "/" + levels[player.Level + 1].Xp : "";
                Console.WriteLine($"player: level {player.Level + 1}, xp {player.Xp}{next}, gold {player.Gold}, gems {player.Gem}");
            }
            StageScenes.Describe();
        }
    }
}
