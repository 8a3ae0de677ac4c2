// Stand-in for Unity's UnityEngine.ParticleSystem (engine not available here): playing state only.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Sets the flag only; unlike Unity, no particles are emitted or simulated.
        /// </summary>
        public void Play(bool withChildren = true) => SetPlaying(true, withChildren);
        public void Stop(bool withChildren = true) => SetPlaying(false, withChildren);

        private void SetPlaying(bool playing, bool withChildren)
        {
            foreach (var ps in withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }) ps.isPlaying = playing;
        }
    }
}
