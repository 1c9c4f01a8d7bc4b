// Stand-in for the Unity player: the scene's objects, the player loop (messages, coroutines, deferred Destroy),
// scene loading from a table that the start fills, and clicks. Not a Unity type; the start and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal const float Step = 1f / 30f;

        // Scene name -> what builds its root objects (filled by the start).
        internal static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();

        // Exceptions thrown by game callbacks: logged as Unity logs them (Debug.LogException), and counted.
        internal static int Exceptions;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static string pendingScene;
        static AsyncOperation pendingLoad;
        static int suspend;

        internal static void Register(GameObject g) { objects.Add(g); }

        // Lists of engine objects are changed by reference: Object's == makes all destroyed objects equal, as in Unity.
        internal static void RemoveRef<T>(List<T> list, T item)
        {
            int i = list.FindIndex(x => ReferenceEquals(x, item));
            if (i >= 0) list.RemoveAt(i);
        }

        internal static IEnumerable<GameObject> Live() { return objects.Where(g => !g.destroyed).ToArray(); }

        internal static IEnumerable<GameObject> Roots() { return Live().Where(g => g.transform.parent == null); }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (GameObject g in Live())
            {
                if (!g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) yield return g;
                foreach (Component c in g.GetComponents(type)) yield return c;
            }
        }

        // ---- messages ----

        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.AssemblyQualifiedName + ":" + name;
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod)
                    .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
            methods[key] = found;
            return found;
        }

        internal static void Send(MonoBehaviour b, string message)
        {
            MethodInfo m = FindMethod(b.GetType(), message);
            if (m == null || m.GetParameters().Length != 0) return;
            try
            {
                object result = m.Invoke(b, null);
                IEnumerator routine = result as IEnumerator;
                if (routine != null) StartCoroutine(b, routine, null);
            }
            catch (TargetInvocationException e) { Report(e.InnerException); }
        }

        internal static void SendAll(GameObject g, string message)
        {
            foreach (MonoBehaviour b in Behaviours(g))
                if (Runs(b)) Send(b, message);
        }

        internal static void Report(Exception e)
        {
            Exceptions++;
            Debug.LogException(e);
        }

        static IEnumerable<MonoBehaviour> Behaviours(GameObject g) { return g.components.OfType<MonoBehaviour>().ToArray(); }

        static bool Runs(MonoBehaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }

        // A component just added: Awake and OnEnable when its object is active (not while a scene or a copy is being built).
        internal static void Added(Component c)
        {
            GameObject g = c.gameObject;
            MonoBehaviour b = c as MonoBehaviour;
            if (b == null || g.asset || suspend > 0) return;
            if (g.placeholder) Placeholders.Fill(b);
            if (g.activeInHierarchy) Wake(b);
        }

        static void Wake(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Enable(b);
        }

        // OnDisable follows an OnEnable only.
        static void Enable(MonoBehaviour b)
        {
            if (b.onEnabled) return;
            b.onEnabled = true;
            Send(b, "OnEnable");
        }

        static void Disable(MonoBehaviour b)
        {
            if (!b.onEnabled) return;
            b.onEnabled = false;
            Send(b, "OnDisable");
        }

        // Awake/OnEnable for every active object of a tree just built.
        static void WakeTree(GameObject root)
        {
            foreach (GameObject g in Tree(root, true))
                foreach (MonoBehaviour b in Behaviours(g))
                    if (!b.awoken && g.activeInHierarchy) Wake(b);
        }

        static IEnumerable<GameObject> Tree(GameObject root, bool activeOnly)
        {
            var list = new List<GameObject>();
            Walk(root.transform, activeOnly, list, true);
            return list;
        }

        static void Walk(Transform t, bool activeOnly, List<GameObject> list, bool first)
        {
            if (activeOnly && !first && !t.gameObject.activeSelf) return;
            list.Add(t.gameObject);
            foreach (Transform child in t.children.ToArray()) Walk(child, activeOnly, list, false);
        }

        internal static void ActiveChanged(GameObject root, bool now)
        {
            if (root.asset || suspend > 0) return;
            foreach (GameObject g in Tree(root, true))
                foreach (MonoBehaviour b in Behaviours(g))
                {
                    if (now) Wake(b);
                    else
                    {
                        Disable(b);
                        StopCoroutines(b, c => true);
                    }
                }
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            MonoBehaviour b = behaviour as MonoBehaviour;
            if (b == null || !b.awoken || !b.gameObject.activeInHierarchy) return;
            if (b.enabled) Enable(b);
            else Disable(b);
        }

        // ---- destroy ----

        internal static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            GameObject g = obj as GameObject;
            if (g != null)
            {
                foreach (Transform child in g.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in g.components.ToArray()) DestroyNow(c);
                g.destroyed = true;
                if (g.transform.parent != null) RemoveRef(g.transform.parent.children, g.transform);
                RemoveRef(objects, g);
                return;
            }
            Component component = obj as Component;
            if (component != null)
            {
                MonoBehaviour b = component as MonoBehaviour;
                if (b != null && b.awoken)
                {
                    Disable(b);
                    Send(b, "OnDestroy");
                    StopCoroutines(b, c => true);
                }
                component.destroyed = true;
                if (!(component is Transform)) RemoveRef(component.gameObject.components, component);
                return;
            }
            obj.destroyed = true;
        }

        // ---- copies ----

        internal static Object Clone(Object original, Transform parent)
        {
            GameObject g = original as GameObject ?? (original as Component)?.gameObject;
            if (g == null) return original.Copy();
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            suspend++;
            GameObject copy;
            try
            {
                copy = CloneTree(g, map);
                copy.name = g.name + "(Clone)";
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component && !(pair.Key is Transform))
                    {
                        CopyFields(pair.Key, pair.Value, map);
                        Placeholders.KeepAsIn(pair.Key, pair.Value);
                    }
                if (parent != null) copy.transform.Attach(parent);
            }
            finally { suspend--; }
            // A copy of a placeholder prefab gets its blank references filled, as a scene's objects do.
            foreach (GameObject made in Tree(copy, false))
                if (made.placeholder) foreach (MonoBehaviour b in Behaviours(made)) Placeholders.Fill(b);
            WakeTree(copy);
            Object result;
            return map.TryGetValue(original, out result) ? result : copy;
        }

        static GameObject CloneTree(GameObject g, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(g.name) { tag = g.tag, layer = g.layer, placeholder = g.placeholder };
            copy.SetActiveQuiet(g.activeSelf);
            map[g] = copy;
            Transform from = g.transform, to = copy.transform;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            map[from] = to;
            foreach (Component c in g.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component made = (Component)Activator.CreateInstance(c.GetType(), true);
                made.gameObject = copy;
                copy.components.Add(made);
                map[c] = made;
            }
            foreach (Transform child in from.children)
                CloneTree(child.gameObject, map).transform.Attach(to);
            return copy;
        }

        // Copies what Unity would serialize: the game's public and [SerializeField] fields, every field of the stand-in's own types;
        // references inside the copied tree point at the copies.
        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            Assembly engine = typeof(Object).Assembly;
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (t.Assembly != engine && !Placeholders.Serialized(f)) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            Object mapped;
            if (!ReferenceEquals(o, null)) return map.TryGetValue(o, out mapped) ? mapped : o;
            Array array = value as Array;
            if (array != null && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            IList list = value as IList;
            if (list != null && value.GetType().IsGenericType && typeof(Object).IsAssignableFrom(value.GetType().GetGenericArguments()[0]))
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(owner, routine, methodName);
            coroutines.Add(c);
            Resume(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (c.owner == (object)owner && which(c)) { c.done = true; coroutines.Remove(c); }
        }

        static void Resume(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Report(e); moved = false; c.stack.Clear(); }
                if (c.done) return;
                if (!moved)
                {
                    if (c.stack.Count > 0) c.stack.Pop();
                    if (c.stack.Count == 0) { c.done = true; coroutines.Remove(c); return; }
                    continue;
                }
                object y = top.Current;
                // A nested IEnumerator runs inside this one (a CustomYieldInstruction, so WWW, is one: it steps while keepWaiting).
                IEnumerator nested = y as IEnumerator;
                if (nested != null) { c.stack.Push(nested); continue; }
                WaitForSeconds wait = y as WaitForSeconds;
                if (wait != null) c.resumeAt = Time.time + wait.seconds;
                c.waitingFor = y;
                c.yieldFrame = Time.frameCount;
                return;
            }
        }

        static bool Ready(Coroutine c)
        {
            object y = c.waitingFor;
            if (y is WaitForEndOfFrame) return false;
            if (y is WaitForSeconds) return Time.time >= c.resumeAt && c.yieldFrame < Time.frameCount;
            Coroutine other = y as Coroutine;
            if (other != null) return other.done;
            AsyncOperation op = y as AsyncOperation;
            if (op != null) return op.isDone;
            return c.yieldFrame < Time.frameCount;
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed) { c.done = true; coroutines.Remove(c); continue; }
                if (endOfFrame ? c.waitingFor is WaitForEndOfFrame : Ready(c)) Resume(c);
            }
        }

        // ---- the frame ----

        internal static void Frame()
        {
            Time.Advance();
            Input.BeginFrame();
            var all = Live().SelectMany(Behaviours).ToArray();
            foreach (MonoBehaviour b in all)
                if (Runs(b) && !b.started) { b.started = true; Send(b, "Start"); }
            foreach (MonoBehaviour b in all)
                if (Runs(b) && b.started) Send(b, "Update");
            StepCoroutines(false);
            Animator.Step();
            foreach (MonoBehaviour b in all)
                if (Runs(b) && b.started) Send(b, "LateUpdate");
            GUI.buttons.Clear();
            foreach (MonoBehaviour b in all)
                if (Runs(b) && b.started) Send(b, "OnGUI");
            StepCoroutines(true);
            var due = pendingDestroy.Where(pair => pair.Value <= Time.time).ToArray();
            pendingDestroy.RemoveAll(pair => pair.Value <= Time.time);
            foreach (var pair in due) DestroyNow(pair.Key);
            if (pendingScene != null) LoadScene();
        }

        internal static void Run(int frames)
        {
            for (int i = 0; i < frames; i++) Frame();
        }

        // ---- scenes ----

        internal static string LoadedScene = "";

        internal static AsyncOperation RequestScene(string name)
        {
            if (!Scenes.ContainsKey(name))
            {
                Console.WriteLine("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
                return new AsyncOperation();
            }
            pendingScene = name;
            pendingLoad = new AsyncOperation();
            return pendingLoad;
        }

        static void LoadScene()
        {
            string name = pendingScene;
            AsyncOperation op = pendingLoad;
            pendingScene = null;
            pendingLoad = null;
            foreach (GameObject root in Roots().ToArray())
                if (!root.keepOnLoad) DestroyNow(root);
            Build(name);
            op.isDone = true;
        }

        // Builds a scene from the table now: its objects are made, their blank references filled, then woken.
        internal static void Build(string name)
        {
            LoadedScene = name;
            var before = new HashSet<GameObject>(Live(), ReferenceEqualityComparer.Instance);
            suspend++;
            try { Scenes[name](); }
            finally { suspend--; }
            var made = Live().Where(g => !before.Contains(g)).ToArray();
            foreach (GameObject g in made)
                foreach (MonoBehaviour b in Behaviours(g)) Placeholders.Fill(b);
            foreach (GameObject g in made.Where(g => g.transform.parent == null)) WakeTree(g);
        }

        // Clears everything (tests start each from nothing).
        internal static void Reset()
        {
            foreach (GameObject root in Roots().ToArray()) DestroyNow(root);
            objects.Clear();
            coroutines.Clear();
            pendingDestroy.Clear();
            pendingScene = null;
            pendingLoad = null;
            LoadedScene = "";
            Exceptions = 0;
            Time.Reset();
            Input.Reset();
        }
    }
}
