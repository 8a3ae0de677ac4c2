// Stand-in for Unity's UnityEngine.Animator (engine not available here): keeps the parameters;
// with no controller asset here, each trigger enters the state of the same name.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        private string _state = "";

        public void SetFloat(string name, float value) => _floats[name] = value;
        public float GetFloat(string name) => _floats.TryGetValue(name, out var v) ? v : 0f;
        public void SetTrigger(string name) => _state = name;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(layerIndex == 0 ? _state : "");
    }

    public struct AnimatorStateInfo
    {
        private readonly string _name;

        internal AnimatorStateInfo(string name) { _name = name; }

        public bool IsName(string name) => _name == name;
    }
}
