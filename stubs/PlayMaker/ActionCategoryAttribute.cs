// Stand-in for PlayMaker's HutongGames.PlayMaker.ActionCategoryAttribute (package not available here).
using System;

namespace HutongGames.PlayMaker
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActionCategoryAttribute : Attribute
    {
        public ActionCategoryAttribute(string category) { }
    }
}
