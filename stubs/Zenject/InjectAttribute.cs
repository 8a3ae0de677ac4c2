// Stand-in for Zenject's Zenject.InjectAttribute (package not available here).
using System;

namespace Zenject
{
    /// <summary>Marks fields, properties, methods, constructors and parameters the container fills.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method |
                    AttributeTargets.Constructor | AttributeTargets.Parameter)]
    public class InjectAttribute : Attribute
    {
        public object Id { get; set; }
        public bool Optional { get; set; }
    }
}
