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
        static int depth;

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
        // a blank asset, empty arrays and lists, "" strings.
        internal static void Fill(MonoBehaviour b)
        {
            if (b.GetType().Assembly == typeof(Object).Assembly) return;
            depth++;
            try
            {
                // Past three levels only what makes no further script is filled (objects, assets), so that scripts
                // referring to each other end.
                for (Type t = b.GetType(); t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (Serialized(f) && (depth <= 3 || !typeof(Component).IsAssignableFrom(f.FieldType))) FillField(b, f);
            }
            finally { depth--; }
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
            // A scene's array or list of objects holds at least one (the code reads [0] of them): one placeholder.
            if (t.IsArray)
            {
                if (value != null) return;
                object one = Blank(b, t.GetElementType(), f.Name + "0");
                Array array = Array.CreateInstance(t.GetElementType(), one == null ? 0 : 1);
                if (one != null) array.SetValue(one, 0);
                f.SetValue(b, array);
                return;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                if (value != null) return;
                IList list = (IList)Activator.CreateInstance(t);
                object one = Blank(b, t.GetGenericArguments()[0], f.Name + "0");
                if (one != null) list.Add(one);
                f.SetValue(b, list);
                return;
            }
            if (!typeof(Object).IsAssignableFrom(t) || (Object)value != null) return;
            object blank = Blank(b, t, f.Name);
            if (blank != null) f.SetValue(b, blank);
        }

        // A placeholder child object (with the component asked for) or a blank asset; null for what is no engine object.
        static object Blank(MonoBehaviour b, Type t, string name)
        {
            if (!typeof(Object).IsAssignableFrom(t) || t.IsAbstract || t == typeof(Object)) return null;
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                var g = new GameObject(name) { placeholder = true };
                g.transform.Attach(b.transform);
                return t == typeof(GameObject) ? (object)g : g.GetComponent(t);
            }
            return Asset(t, name);
        }
    }
}
