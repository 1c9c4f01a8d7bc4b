// The start: stands in for the Unity player. Starts the game's server stand-in (stubs/GameServer), fills the scene table, loads the first
// scene (or the named one), runs the player loop, then takes lines from standard input:
//   tap <object path>   clicks that object; a segment "name#n" is the n-th active object of that name among its
//                       siblings (plain "name": the first under which the rest of the path is found); a path that is
//                       not there gives "no active object", and no placeholder makes it
//   hold <path> <n>     presses that object, holds the press n frames (a tap holds one), then releases it: a
//                       hold-to-charge control charges as long as it is held
//   drag <path> <path2> presses that object, moves the held pointer onto the second one (OnMouseExit, OnMouseEnter),
//                       then releases it there: a card dragged onto another; after point, the press is at its point (a
//                       list's scroll camera pressed at a row's place, the list moved by the way to the second object's)
//   point <path> [<f> <path2>]  the next tap's or drag's pointer is at that object's place on screen, or f (0 to 1) of the way
//                       from it to path2's (a press at a point of a control: tap a volume bar's handle between its ends)
//   type <text>         queues the text the next GUI text field drawn takes (GUI.typed); "type" alone types ""
//   press <label>       clicks inside the rect of the immediate-mode GUI button drawn with that label ("label#n": the n-th)
//   run <n>             runs n frames
//   tree                prints the active objects and the text they show       quit
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Start
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string scene = args.Length > 0 ? args[0] : SceneTable.First;
            int frames = args.Length > 1 ? int.Parse(args[1]) : 600;
            StartServer();
            SceneTable.Fill();
            if (!Engine.Scenes.ContainsKey(scene))
            {
                Console.WriteLine("no scene named " + scene);
                return 1;
            }
            if (Array.IndexOf(BootScenes, scene) >= 0) Engine.Build(scene);
            else ToScene(scene);
            Engine.Run(frames);
            string line;
            Vector3? pointer = null;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Trim().Split(new[] { ' ' }, 2);
                if (words[0] == "quit") break;
                if (words[0] == "run") Engine.Run(int.Parse(words[1]));
                else if (words[0] == "tree") Tree();
                else if (words[0] == "tap" || words[0] == "hold")
                {
                    string path = words[1];
                    int held = 1;
                    if (words[0] == "hold")
                    {
                        held = int.Parse(path.Substring(path.LastIndexOf(' ') + 1));
                        path = path.Substring(0, path.LastIndexOf(' '));
                    }
                    GameObject target = Active(path);
                    if (target == null) Console.WriteLine("no active object " + path);
                    else if (pointer != null) Input.Hold(target, pointer.Value, held);
                    else Input.Hold(target, held);
                    pointer = null;
                }
                else if (words[0] == "drag")
                {
                    GameObject[] pair = Pair(words[1]);
                    if (pair == null) Console.WriteLine("no active object " + words[1]);
                    else Input.Drag(pair[0], pair[1], pointer);
                    pointer = null;
                }
                else if (words[0] == "point") pointer = Point(words[1]);
                else if (words[0] == "type") GUI.typed.Enqueue(words.Length > 1 ? words[1] : "");
                else if (words[0] == "press")
                {
                    int n;
                    string label = Numbered(words[1], out n);
                    var drawn = GUI.buttons.Where(b => b.Key == label).ToArray();
                    if (drawn.Length < n) Console.WriteLine("no button " + words[1]);
                    else Input.Click(new Vector3(drawn[n - 1].Value.center.x, Screen.height - drawn[n - 1].Value.center.y, 0f));
                }
                else if (words[0] != "") Console.WriteLine("commands: tap <object path>, hold <path> <n>, drag <path> <path>, point <path> [<f> <path>], type <text>, press <label>, run <n>, tree, quit");
            }
            Console.WriteLine("scene " + Application.loadedLevelName + ", frame " + Time.frameCount + ", exceptions in game callbacks: " + Engine.Exceptions);
            return 0;
        }

        // The active object at a path of names from a root (a lone name: anywhere, as GameObject.Find looks); "name#n" is the
        // n-th active one of that name among its siblings, a plain name any one of them, the first that holds the rest of
        // the path. Only objects that are there count.
        public static GameObject Active(string path)
        {
            return Active(path.Contains('/') ? Engine.Roots() : Engine.Live().Where(g => g.activeInHierarchy), path.TrimStart('/').Split('/'), 0);
        }

        static GameObject Active(IEnumerable<GameObject> siblings, string[] names, int i)
        {
            int n;
            string name = Numbered(names[i], out n);
            var named = siblings.Where(g => g.name == name && g.activeSelf && !g.destroyed).ToArray();
            if (names[i].Length != name.Length) named = named.Skip(n - 1).Take(1).ToArray();
            foreach (GameObject g in named)
            {
                if (i == names.Length - 1) return g;
                GameObject found = Active(g.transform.children.Select(t => t.gameObject), names, i + 1);
                if (found != null) return found;
            }
            return null;
        }

        // "<path>" or "<path> <f> <path2>": the object's place on screen, or f of the way from it to the second one's.
        static Vector3? Point(string text)
        {
            string[] words = text.Split(' ');
            float f = 0f;
            int at = Array.FindIndex(words, w => float.TryParse(w, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out f));
            GameObject from = Active(at < 0 ? text : string.Join(" ", words.Take(at)));
            GameObject to = at < 0 ? from : Active(string.Join(" ", words.Skip(at + 1)));
            if (from == null || to == null)
            {
                Console.WriteLine("no active object " + text);
                return null;
            }
            return Vector3.Lerp(Camera.main.WorldToScreenPoint(from.transform.position), Camera.main.WorldToScreenPoint(to.transform.position), f);
        }

        // "<path> <path2>": the two objects, split at the first space where both paths are there (a name may hold a space).
        static GameObject[] Pair(string text)
        {
            string[] words = text.Split(' ');
            for (int i = 1; i < words.Length; i++)
            {
                GameObject from = Active(string.Join(" ", words.Take(i))), to = Active(string.Join(" ", words.Skip(i)));
                if (from != null && to != null) return new[] { from, to };
            }
            return null;
        }

        // "name#n" gives name and n; a plain name gives itself and 1.
        static string Numbered(string text, out int n)
        {
            int hash = text.LastIndexOf('#');
            if (hash > 0 && int.TryParse(text.Substring(hash + 1), out n) && n > 0) return text.Substring(0, hash);
            n = 1;
            return text;
        }

        // The scenes before the game's systems are up; any other scene is reached as the game reaches it: "_common" sets the game's
        // systems up and goes on to the title, from where the scene is loaded.
        static readonly string[] BootScenes = { "splash", "_common" };

        static void ToScene(string scene)
        {
            Engine.Build("_common");
            for (int i = 0; i < 6000 && Application.loadedLevelName != "title"; i++) Engine.Run(1);
            if (scene != "title") FadeManager.GetInstance().LoadLevel(scene);
        }

        // The game's server stand-in on 127.0.0.1; the game's domain-server setting points at it. It keeps the user's state in the
        // data folder, so a second start on the folder meets it.
        static void StartServer()
        {
            var server = new GameServer.Server();
            server.KeepIn(System.IO.Path.Combine(Application.dataRoot, "server", "user.json"));
            server.Start();
            Common.DomainServerURL = server.Url;
            Console.WriteLine("game server on " + server.Url);
        }

        static void Tree()
        {
            foreach (GameObject root in Engine.Roots().Where(g => g.activeSelf)) Print(root.transform, "");
        }

        static void Print(Transform t, string indent)
        {
            string shown = "";
            foreach (Component c in t.gameObject.GetComponents(typeof(Component)))
            {
                PropertyInfo text = c.GetType().GetProperty("text", typeof(string));
                if (text != null) shown += " \"" + text.GetValue(c) + "\"";
            }
            Console.WriteLine(indent + t.name + shown);
            foreach (Transform child in t)
                if (child.gameObject.activeSelf) Print(child, indent + "  ");
        }
    }
}
