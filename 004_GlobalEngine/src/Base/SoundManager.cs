using Microsoft.Xna.Framework.Audio;

namespace GlobalEngine.Base
{
    /// <summary>
    /// Plays sound effects at the game's volume: 0 is muted, 1 is full.
    /// </summary>
    public class SoundManager
    {
        private static readonly SoundManager _instance = new SoundManager();

        public static SoundManager Instance
        {
            get { return _instance; }
        }

        public float Volume { get; set; }

        private SoundManager()
        {
            Volume = 1;
        }

        public void PlayEffect(SoundEffect effect)
        {
            if (effect == null || Volume <= 0)
                return;

            effect.Play(Volume, 0, 0);
        }
    }
}
