// Stand-in for Unity's UnityEngine.Animator (engine not available here): with no controller asset
// here, each trigger enters the state of the same name and float parameters drive nothing.
namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        private string _state = "";

        public float speed { get; set; } = 1;

        // An animator enabled again starts over from its default state.
        internal override void OnEnabledChanged()
        {
            if (enabled) _state = "";
        }

        public void SetFloat(string name, float value) { }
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
