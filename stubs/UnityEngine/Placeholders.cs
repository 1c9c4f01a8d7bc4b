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
            if (t.IsArray)
            {
                if (value == null) f.SetValue(b, Array.CreateInstance(t.GetElementType(), 0));
                return;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                if (value == null) f.SetValue(b, Activator.CreateInstance(t));
                return;
            }
            if (!typeof(Object).IsAssignableFrom(t) || t.IsAbstract || (Object)value != null) return;
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                var g = new GameObject(f.Name) { placeholder = true };
                g.transform.Attach(b.transform);
                f.SetValue(b, t == typeof(GameObject) ? (object)g : g.GetComponent(t));
            }
            else if (t != typeof(Object)) f.SetValue(b, Asset(t, f.Name));
        }
    }
}
