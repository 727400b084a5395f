// Stand-in for the Unity engine: the player's frame loop, and the screen and the finger of the device it runs on.
// Between frames it reads commands from standard input:
//   tap <object name or path>   a touch on that object (OnPress(true), OnPress(false), OnClick, as NGUI's camera does);
//                               <name>#<n> is the n-th shown of that name (1-based), as `screen` lists them
//   type <name> <text>          the text of an input field
//   touch <x> <y> [<x2> <y2>]   a finger put down and lifted (pixels; a tap on the button under it too), or a
//                               stroke; it takes only its frames and the requests it waits for (tap, type and back
//                               let the game run 1.5 s at least)
//   press <object>              a finger put down on that object and held there (OnPress(true): a tooltip shows)
//   release                     the held finger lifted (OnPress(false) to the object it was put down on)
//   back                        the back key (to a plugin's native dialog when one is over the game)
//   wait <seconds>              let the game run that long (and on while requests are pending)
//   screen                      print what is on the screen
//   quit
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    public static class Player
    {
        private static bool quitRequested;
        private static int pendingRequests;

        public static TextWriter Output = Console.Out;
        public static TextWriter Log = Console.Error;

        // Errors and exceptions the game logged: the player goes on after one, as Unity's does.
        public static readonly List<string> Errors = new List<string>();

        // The UI library's part of the device: a touch, typed text, and what the screen shows.
        public static Func<GameObject, bool> TapHandler;
        // The UI's collider drawn on top under a screen position (null: none).
        public static Func<Vector2, GameObject> HitHandler;
        public static Func<GameObject, string, bool> TypeHandler;
        public static Action<TextWriter> ScreenPrinter;
        // The objects the screen shows, in the order it lists them (without it: the active objects as they were made).
        public static Func<List<GameObject>> ShownObjects;

        // Seconds of game time a frame takes.
        public static float FrameStep
        {
            get { return Time.step; }
            set { Time.step = value; }
        }

        public static string ResourcesPath
        {
            get { return ResourceIndex.Root; }
            set { ResourceIndex.Root = value; }
        }

        public static string PersistentDataPath
        {
            get { return Application.persistentDataPath; }
            set { Application.persistentDataPath = value; }
        }

        public static bool QuitRequested
        {
            get { return quitRequested; }
        }

        internal static void RequestQuit()
        {
            quitRequested = true;
        }

        // Web requests in flight (WWW, UnityWebRequest): the loop lets the game run until they are answered.
        internal static void RequestStarted()
        {
            Interlocked.Increment(ref pendingRequests);
        }

        internal static void RequestEnded()
        {
            Interlocked.Decrement(ref pendingRequests);
        }

        public static int PendingRequests
        {
            get { return Volatile.Read(ref pendingRequests); }
        }

        // Names the code's hosts are reached under on this machine: "name" or "name:port" -> "127.0.0.1:port".
        public static IDictionary<string, string> Hosts
        {
            get { return Network.Hosts; }
        }

        public static void RegisterScene(string name, Action build)
        {
            Scenes.Register(name, build);
        }

        // A scene's objects from a scene file (<Scene> holding root objects in the view format): for a builder.
        public static List<GameObject> LoadSceneObjects(string file)
        {
            return ViewLoader.LoadScene(System.Xml.Linq.XElement.Load(file), file);
        }

        // The first scene, loaded at once, as the player does at start.
        public static Scene LoadFirstScene(string name)
        {
            return Scenes.LoadNow(name, LoadSceneMode.Single);
        }

        public static void Frame()
        {
            Time.Advance();
            World.RunStarts();
            World.Broadcast("FixedUpdate");
            Coroutines.Tick(Coroutines.Phase.Fixed);
            World.Broadcast("Update");
            Invokes.Tick();
            Coroutines.Tick(Coroutines.Phase.Update);
            World.Broadcast("LateUpdate");
            Coroutines.Tick(Coroutines.Phase.EndOfFrame);
            World.ProcessDestroy();
            Scenes.ProcessPending();
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count && !quitRequested; i++)
                Frame();
        }

        // Lets the game run for so many seconds of game time.
        public static void RunFor(float seconds)
        {
            float end = Time.unscaledTime + seconds;
            while (Time.unscaledTime < end && !quitRequested)
                Frame();
        }

        // Lets the game run at least a second of game time, and on while web requests or scene loads are pending
        // (up to timeoutSeconds of real time).
        public static void Settle(float timeoutSeconds = 30f)
        {
            float deadline = Time.realtimeSinceStartup + timeoutSeconds;
            RunFor(1f);
            // A request the answer of one before sends starts a frame later: the half second after is waited out again.
            do
            {
                RunWhilePending(deadline - Time.realtimeSinceStartup);
                RunFor(0.5f);
            }
            while ((PendingRequests > 0 || Scenes.Busy) && Time.realtimeSinceStartup < deadline && !quitRequested);
        }

        // Lets the game run while web requests or scene loads are pending (up to timeoutSeconds of real time).
        public static void RunWhilePending(float timeoutSeconds = 30f)
        {
            float deadline = Time.realtimeSinceStartup + timeoutSeconds;
            while ((PendingRequests > 0 || Scenes.Busy) && Time.realtimeSinceStartup < deadline && !quitRequested)
            {
                Frame();
                if (PendingRequests > 0)
                    Thread.Sleep(1);
            }
        }

        // Runs the loop on the commands of a reader until quit or the end of input.
        public static void Run(TextReader input)
        {
            Settle();
            string line;
            while (!quitRequested && (line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                Command(line);
            }
        }

        public static void Command(string line)
        {
            string verb = line;
            string rest = "";
            int space = line.IndexOf(' ');
            if (space > 0)
            {
                verb = line.Substring(0, space);
                rest = line.Substring(space + 1).Trim();
            }
            switch (verb)
            {
                case "tap":
                    Tap(rest);
                    Settle();
                    break;
                case "type":
                    int sp = rest.IndexOf(' ');
                    string target = sp > 0 ? rest.Substring(0, sp) : rest;
                    string text = sp > 0 ? rest.Substring(sp + 1) : "";
                    TypeText(target, text);
                    Settle();
                    break;
                case "touch":
                    string[] xy = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    float[] v = new float[4];
                    for (int i = 0; i < v.Length; i++)
                        v[i] = i < xy.Length ? float.Parse(xy[i], CultureInfo.InvariantCulture) : v[i - 2];
                    // A stroke takes its own frames and the requests it waits for: strokes follow each other as fast
                    // as a finger makes them.
                    Touch(new Vector2(v[0], v[1]), new Vector2(v[2], v[3]));
                    RunWhilePending();
                    break;
                case "press":
                    Press(rest);
                    Settle();
                    break;
                case "release":
                    Release();
                    Settle();
                    break;
                case "back":
                    if (!NativeDialog.Back())
                        Input.PressKey(KeyCode.Escape);
                    Settle();
                    break;
                case "wait":
                    float seconds;
                    if (!float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                        seconds = 1f;
                    RunFor(seconds);
                    RunWhilePending();
                    break;
                case "screen":
                    PrintScreen();
                    break;
                case "quit":
                    quitRequested = true;
                    break;
                default:
                    Output.WriteLine("unknown command: " + verb + " (tap, type, touch, press, release, back, wait, screen, quit)");
                    break;
            }
            Output.Flush();
        }

        // The object a command names: an active object by path or name; the one made last wins a tie of names;
        // "<name or path>#<n>" is the n-th of that name among the objects the screen shows.
        public static GameObject FindTarget(string nameOrPath)
        {
            int hash = nameOrPath.LastIndexOf('#');
            int nth;
            if (hash > 0 && int.TryParse(nameOrPath.Substring(hash + 1), NumberStyles.None, CultureInfo.InvariantCulture, out nth))
                return FindShown(nameOrPath.Substring(0, hash), nth);
            GameObject go = World.Find(nameOrPath);
            if (go != null && nameOrPath.IndexOf('/') >= 0)
                return go;
            GameObject best = null;
            foreach (GameObject o in World.LiveObjects())
            {
                if (!o.destroyed && o.activeInHierarchy && string.Equals(o.name, nameOrPath, StringComparison.OrdinalIgnoreCase))
                    best = o;
            }
            return best ?? go;
        }

        private static GameObject FindShown(string nameOrPath, int nth)
        {
            IEnumerable<GameObject> shown = ShownObjects != null ? ShownObjects() : World.LiveObjects();
            foreach (GameObject o in shown)
            {
                if (o.destroyed || !o.activeInHierarchy)
                    continue;
                string path = World.PathOf(o);
                if ((string.Equals(path, nameOrPath, StringComparison.OrdinalIgnoreCase)
                    || path.EndsWith("/" + nameOrPath, StringComparison.OrdinalIgnoreCase)) && --nth == 0)
                    return o;
            }
            return null;
        }

        public static bool Tap(string nameOrPath)
        {
            GameObject go = FindTarget(nameOrPath);
            if (go == null)
            {
                Output.WriteLine("no such object on the screen: " + nameOrPath);
                return false;
            }
            Output.WriteLine("tap " + World.PathOf(go));
            if (TapHandler != null && TapHandler(go))
                return true;
            go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
            go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            return true;
        }

        // The object a finger is held on (press), until release lifts it.
        private static GameObject pressed;

        public static bool Press(string nameOrPath)
        {
            GameObject go = FindTarget(nameOrPath);
            if (go == null)
            {
                Output.WriteLine("no such object on the screen: " + nameOrPath);
                return false;
            }
            Release();
            Output.WriteLine("press " + World.PathOf(go));
            pressed = go;
            go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
            return true;
        }

        public static void Release()
        {
            if (pressed == null)
                return;
            GameObject go = pressed;
            pressed = null;
            Output.WriteLine("release " + World.PathOf(go));
            if (!go.destroyed)
                go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        }

        // A finger on the screen (pixels, from the bottom left) put down at from and lifted at to: the touch begins
        // in the next frame and ends in the one after, which this runs. A finger lifted where it was put down is a tap
        // on the UI's collider under it too (e.g. the round panel's touch to get up).
        public static void Touch(Vector2 from, Vector2 to)
        {
            Output.WriteLine("touch " + from.x + " " + from.y + " " + to.x + " " + to.y);
            GameObject hit = from == to && HitHandler != null ? HitHandler(from) : null;
            if (hit != null && TapHandler != null)
                TapHandler(hit);
            Input.Stroke(from, to);
            Frames(2);
        }

        // The game goes behind another app (false) or comes back in front (true): OnApplicationFocus to the scripts of
        // every active object.
        public static void Focus(bool focus)
        {
            foreach (GameObject go in new List<GameObject>(World.LiveObjects()))
                Messages.SendToObject(go, "OnApplicationFocus", focus, true);
        }

        public static bool TypeText(string nameOrPath, string text)
        {
            GameObject go = FindTarget(nameOrPath);
            if (go == null)
            {
                Output.WriteLine("no such object on the screen: " + nameOrPath);
                return false;
            }
            if (TypeHandler != null && TypeHandler(go, text))
                return true;
            Output.WriteLine("nothing to type into: " + nameOrPath);
            return false;
        }

        public static void PrintScreen()
        {
            if (ScreenPrinter != null)
            {
                ScreenPrinter(Output);
                return;
            }
            foreach (GameObject go in World.LiveObjects())
            {
                if (go.transform.parent == null && go.activeInHierarchy)
                    PrintTree(go, 0);
            }
        }

        private static void PrintTree(GameObject go, int depth)
        {
            Output.WriteLine(new string(' ', depth * 2) + go.name);
            foreach (Transform t in go.transform.ChildList())
            {
                if (t.gameObject.activeSelf)
                    PrintTree(t.gameObject, depth + 1);
            }
        }

        // A new start: every object, scene, coroutine and loaded resource is dropped (tests start from nothing).
        public static void Reset()
        {
            World.Clear();
            Scenes.Clear();
            ResourceIndex.Clear();
            Errors.Clear();
            quitRequested = false;
            Time.timeScale = 1f;
        }
    }
}
