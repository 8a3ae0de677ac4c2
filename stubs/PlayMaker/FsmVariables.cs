// Stand-in for PlayMaker's FSM variable types HutongGames.PlayMaker.FsmBool/FsmFloat/FsmInt/FsmString/FsmVector2 (package not available here).
using UnityEngine;

namespace HutongGames.PlayMaker
{
    /// <summary>
    /// Holds only a value; PlayMaker's versions can also name and share an FSM variable.
    /// </summary>
    public class FsmBool
    {
        public bool Value { get; set; }

        public static implicit operator FsmBool(bool value) => new FsmBool { Value = value };
    }

    public class FsmFloat
    {
        public float Value { get; set; }

        public static implicit operator FsmFloat(float value) => new FsmFloat { Value = value };
    }

    public class FsmInt
    {
        public int Value { get; set; }

        public static implicit operator FsmInt(int value) => new FsmInt { Value = value };
    }

    public class FsmString
    {
        public string Value { get; set; }

        public static implicit operator FsmString(string value) => new FsmString { Value = value };
    }

    public class FsmVector2
    {
        public Vector2 Value { get; set; }

        public static implicit operator FsmVector2(Vector2 value) => new FsmVector2 { Value = value };
    }
}
