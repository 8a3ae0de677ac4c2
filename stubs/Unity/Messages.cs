// Stand-in for the Unity engine's message calls (engine not available here): lifecycle methods
// such as Awake or Update are found by name, private ones included, and called without arguments.
using System;
using System.Collections.Concurrent;
using System.Linq.Expressions;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        private static readonly ConcurrentDictionary<(Type, string), Action<object>> Found = new ConcurrentDictionary<(Type, string), Action<object>>();

        internal static void Send(object target, string message) => Find(target.GetType(), message)?.Invoke(target);

        private static Action<object> Find(Type type, string message) => Found.GetOrAdd((type, message), key =>
        {
            for (Type t = key.Item1; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
            {
                var m = t.GetMethod(key.Item2, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m == null) continue;
                var target = Expression.Parameter(typeof(object));
                return Expression.Lambda<Action<object>>(Expression.Call(Expression.Convert(target, key.Item1), m), target).Compile();
            }
            return null;
        });
    }
}
