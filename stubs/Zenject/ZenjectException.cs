// Stand-in for Zenject's Zenject.ZenjectException (package not available here).
using System;

namespace Zenject
{
    public class ZenjectException : Exception
    {
        public ZenjectException(string message) : base(message)
        {
        }
    }
}
