using System.Collections.Generic;

namespace Zaltanix.Core.Game.Audio
{
    /// <summary>
    /// Plays named sounds by category. No sound device here: the system keeps what is playing,
    /// so a Stop of a category silences it and a Normal play of a clip already playing is
    /// skipped. The last system created also serves the static Play.
    /// </summary>
    public class AudioSystem
    {
        public enum ECategory
        {
            SFX,
            UI,
            Music
        }

        /// <summary>Normal does not restart a clip already playing; NEW always starts another.</summary>
        public enum EPlayMode
        {
            Normal,
            NEW
        }

        public enum EPriority
        {
            Normal,
            HIGH
        }

        private static AudioSystem _instance;

        private readonly List<KeyValuePair<ECategory, string>> _playing = new List<KeyValuePair<ECategory, string>>();

        public AudioSystem()
        {
            _instance = this;
        }

        public static void Play(string clip, ECategory category, float volume, EPlayMode mode, EPriority priority)
        {
            _instance?.Play(clip, category, mode);
        }

        public void Play(string clip)
        {
            Play(clip, ECategory.SFX, EPlayMode.Normal);
        }

        public void Play(string clip, float pitch, EPlayMode mode, EPriority priority)
        {
            Play(clip, ECategory.SFX, mode);
        }

        private void Play(string clip, ECategory category, EPlayMode mode)
        {
            if (string.IsNullOrEmpty(clip) || (mode == EPlayMode.Normal && IsPlaying(clip)))
            {
                return;
            }

            _playing.Add(new KeyValuePair<ECategory, string>(category, clip));
        }

        public bool IsPlaying(string clip)
        {
            return _playing.Exists(sound => sound.Value == clip);
        }

        public void Stop(ECategory category)
        {
            _playing.RemoveAll(sound => sound.Key == category);
        }
    }
}
