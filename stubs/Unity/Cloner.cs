// Stand-in for Unity's instantiation (engine not available here): copies an object the way
// Unity's serializer does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Copies the serialized fields (public or [SerializeField], of serializable types) of every
    /// component of the hierarchy into new instances; references to objects inside the copied
    /// hierarchy point to their copies, arrays, lists and [Serializable] classes are copied by value
    /// (System types other than primitives and strings are not serialized, as in Unity).
    /// </summary>
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>();
            GameObject sourceRoot = (original as GameObject) ?? (original as Component)?.gameObject;
            if (sourceRoot == null)
            {
                var copy = (Object)Create(original.GetType());
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var root = Copy(sourceRoot, map);
            root.name = sourceRoot.name + "(Clone)";
            foreach (var pair in map.ToArray()) CopyFields(pair.Key, pair.Value, map);
            var t = root.transform;
            if (parent == null)
            {
                // The root first takes the original's world placement.
                t.localPosition = sourceRoot.transform.position;
                t.localRotation = sourceRoot.transform.rotation;
            }
            EngineLoop.Objects.AddRange(root.Subtree());
            if (parent != null)
            {
                root.SetActive(false);
                t.SetParent(parent, false);
                root.SetActive(sourceRoot.activeSelf);
            }
            else if (root.activeSelf)
            {
                EngineLoop.ActivationChanged(root, true);
            }
            return map[original];
        }

        private static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source, source.activeSelf);
            map[source] = copy;
            foreach (var c in source.Components.Where(c => !c.Destroyed))
            {
                var component = c == source.transform ? copy.transform : (Component)Create(c.GetType());
                if (component != copy.transform) copy.Attach(component);
                map[c] = component;
            }
            foreach (var child in source.transform.Children)
            {
                var childCopy = Copy(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        private static object Create(Type type) =>
            type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);

        private static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            for (var t = source.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly && Serializable(f.FieldType))
                    {
                        f.SetValue(target, CopyValue(f.GetValue(source), map));
                    }
                }
            }
        }

        private static bool Serializable(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                   || (t.Namespace == typeof(Vector3).Namespace && t.IsValueType)
                   || (t.IsSerializable && !t.IsAbstract && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t)
                       && !(t.Namespace ?? "").StartsWith("System"));
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                // A null field stays null here, whereas Unity's serializer gives a null field of a
                // [Serializable] class a new default instance.
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _: return value;
                case Array array:
                    var arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) arrayCopy.SetValue(CopyValue(array.GetValue(i), map), i);
                    return arrayCopy;
                case IList list:
                    var listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) listCopy.Add(CopyValue(item, map));
                    return listCopy;
            }
            var type = value.GetType();
            // Structs are copied as they are, so Object references inside a custom struct still
            // point at the originals; Unity remaps those to the copies too.
            if (type.IsValueType) return value;
            var copy = Create(type);
            CopyFields(value, copy, map);
            return copy;
        }
    }
}
