// Stand-in for Unity's scene and prefab wiring: the scenes and art are not here, so a scene object's serialized references,
// and the components a placeholder makes, get blank placeholders; art assets are blank objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Placeholders
    {
        // What Unity serializes: public or [SerializeField] instance fields of serializable types.
        internal static bool Serialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized) return false;
            if (!f.IsPublic && !Attribute.IsDefined(f, typeof(SerializeField))) return false;
            Type t = f.FieldType;
            if (t.IsArray) t = t.GetElementType();
            else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) t = t.GetGenericArguments()[0];
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsGenericType || typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
            return t.IsValueType || t.IsSerializable;
        }

        // A blank asset of an art type (Texture2D, Sprite, AudioClip, Font, Material...) or a placeholder GameObject.
        internal static Object Asset(Type type, string name)
        {
            if (type == typeof(Object) || type == typeof(GameObject)) return new GameObject(name, true) { placeholder = true };
            Object o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }

        // Fills the empty serialized references of a game script with placeholders: a child object (with the component asked for),
        // a blank asset, "" strings; a missing array or list of them gets its parts (an empty array too: a list may be the
        // code's own, to fill), and a missing part is made.
        internal static void Fill(MonoBehaviour b)
        {
            if (b.GetType().Assembly == typeof(Object).Assembly) return;
            // Inside a script of its own kind only what makes no further script is filled, so that scripts referring to
            // each other end.
            bool deep = chain.Contains(b.GetType());
            chain.Add(b.GetType());
            try
            {
                for (Type t = b.GetType(); t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (Serialized(f) && (!deep || !MakesScript(f.FieldType)) && !Kept(b, f.Name)) FillField(b, f);
            }
            finally { chain.RemoveAt(chain.Count - 1); }
        }

        static readonly List<Type> chain = new List<Type>();

        // The fields a scene or prefab sets itself (the start's values), which the fill leaves as they are; copies keep them.
        static readonly Dictionary<Object, HashSet<string>> kept = new Dictionary<Object, HashSet<string>>(ReferenceEqualityComparer.Instance);

        internal static void Keep(Object o, string field)
        {
            if (!kept.ContainsKey(o)) kept[o] = new HashSet<string>();
            kept[o].Add(field);
        }

        internal static void KeepAsIn(Object original, Object copy)
        {
            if (kept.ContainsKey(original)) kept[copy] = kept[original];
        }

        static bool Kept(Object o, string field) { return kept.ContainsKey(o) && kept[o].Contains(field); }

        // The parts an array is given: a scene's arrays are sets of parts that the code reads by index (tabs, digits, rows);
        // a list gets one (the code reads [0] of it).
        const int ArrayParts = 4;

        // The types whose arrays hold another number of parts in every scene (the start names them: a rarity emblem's
        // mark and gauge for each of seven rarities).
        internal static readonly Dictionary<Type, int> Parts = new Dictionary<Type, int>();

        // The fields whose arrays hold another number of parts in every scene (the start names them: a player icon's
        // condition mark for each of six conditions): type -> field -> parts.
        internal static readonly Dictionary<Type, Dictionary<string, int>> FieldParts = new Dictionary<Type, Dictionary<string, int>>();

        static bool MakesScript(Type t)
        {
            if (t.IsArray) t = t.GetElementType();
            else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) t = t.GetGenericArguments()[0];
            return typeof(Component).IsAssignableFrom(t);
        }

        static void FillField(MonoBehaviour b, FieldInfo f)
        {
            Type t = f.FieldType;
            object value = f.GetValue(b);
            if (t == typeof(string))
            {
                if (value == null) f.SetValue(b, "");
                return;
            }
            if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                IList list = (IList)value;
                if (list == null || (t.IsArray && list.Count == 0))
                {
                    int n = !Made(e) ? 0 : !t.IsArray ? 1 : FieldParts.TryGetValue(b.GetType(), out var fields) && fields.TryGetValue(f.Name, out int k) ? k
                        : Parts.ContainsKey(b.GetType()) ? Parts[b.GetType()] : ArrayParts;
                    list = t.IsArray ? Array.CreateInstance(e, n) : (IList)Activator.CreateInstance(t);
                    for (int i = 0; i < n; i++)
                        if (t.IsArray) list[i] = Blank(b, e, f.Name + i); else list.Add(Blank(b, e, f.Name + i));
                    f.SetValue(b, list);
                    return;
                }
                if (typeof(Object).IsAssignableFrom(e))
                    for (int i = 0; i < list.Count; i++)
                        if ((Object)list[i] == null) list[i] = Blank(b, e, f.Name + i);
                return;
            }
            if (!typeof(Object).IsAssignableFrom(t) || (Object)value != null) return;
            object blank = Blank(b, t, f.Name);
            if (blank != null) f.SetValue(b, blank);
        }

        static bool Made(Type t) { return typeof(Object).IsAssignableFrom(t) && !t.IsAbstract && t != typeof(Object); }

        // The component types a scene keeps each in a frame object of its own (the start names them: a list's scroll bar,
        // which shows and hides its parent).
        internal static readonly HashSet<Type> Framed = new HashSet<Type>();

        // The fields whose objects a type holds inside another of its parts (the start names them: a row's or a frame's
        // buttons inside the part that shows them): type -> field (an array's: each part) -> the part's field.
        internal static readonly Dictionary<Type, Dictionary<string, string>> Inside = new Dictionary<Type, Dictionary<string, string>>();

        // The fields whose component a type keeps on the object of another of its parts (the start names them: a window's
        // confirm script on the window's own object): type -> field -> the part's field.
        internal static readonly Dictionary<Type, Dictionary<string, string>> On = new Dictionary<Type, Dictionary<string, string>>();

        // A placeholder child object (with the component asked for; one of a framed type inside "<name>_frame") or a blank
        // asset; null for what is no engine object.
        static object Blank(MonoBehaviour b, Type t, string name)
        {
            if (!Made(t)) return null;
            if (On.TryGetValue(b.GetType(), out var own) && own.TryGetValue(name, out string holder))
            {
                FieldInfo p = b.GetType().GetField(holder, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                FillField(b, p);
                return ((GameObject)p.GetValue(b)).GetComponent(t);
            }
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                var g = new GameObject(name) { placeholder = true };
                Transform under = b.transform;
                // An array's part (name and index) goes inside the part of the same index when that is an array too.
                string field = name.TrimEnd("0123456789".ToCharArray());
                if (Inside.TryGetValue(b.GetType(), out var parts) && (parts.TryGetValue(name, out string part) || parts.TryGetValue(field, out part)))
                {
                    FieldInfo p = b.GetType().GetField(part, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    FillField(b, p);
                    object o = p.GetValue(b);
                    if (o is IList list) o = list[int.Parse(name.Substring(field.Length))];
                    under = ((GameObject)o).transform;
                }
                if (Framed.Contains(t))
                {
                    under = new GameObject(name + "_frame") { placeholder = true }.transform;
                    under.Attach(b.transform);
                }
                g.transform.Attach(under);
                return t == typeof(GameObject) ? (object)g : g.GetComponent(t);
            }
            return Asset(t, name);
        }
    }
}
