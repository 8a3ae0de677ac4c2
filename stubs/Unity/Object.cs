// Stand-in for Unity's UnityEngine.Object (engine not available here).
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private string _name;
        internal bool Destroyed;

        public virtual string name { get => _name; set => _name = value; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.Destroyed, bNull = b is null || b.Destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other is null && Destroyed;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => $"{name} ({GetType().Name})";

        /// <summary>Destroys at the end of the current frame (or of the next EngineLoop.Step).</summary>
        public static void Destroy(Object obj)
        {
            if (obj != null) EngineLoop.ScheduleDestroy(obj);
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null);

        /// <summary>The clone keeps the original's local placement under the parent.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent);

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        /// <summary>The components of type T on active objects.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object =>
            EngineLoop.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.Components).Where(c => !c.Destroyed).OfType<T>().ToArray();
    }
}
