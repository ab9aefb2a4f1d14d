/*
 * Gathers sound requests and plays at most one per Play call: the first request after a Play is
 * kept, and later ones replace it only with a smaller WordSoundType value. Play sends the kept
 * sound to SoundManager and clears it. Disabling drops requests and any pending sound.
 */
using GlobalEngine.AssetUtils;
using GlobalEngine.Base;
using Microsoft.Xna.Framework.Audio;

namespace FourWordsLibrary.GameUtils
{
    class WordSoundControl
    {
        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                _enabled = value;
                // Turning sound off discards any request still waiting for Play.
                if (!Enabled)
                {
                    _soundAdded = false;
                }
            }
        }

        private readonly SoundEffect _letterSwap;
        private readonly SoundEffect _press;
        private readonly SoundEffect _wordLock;
        private readonly SoundEffect _useHint;
        private bool _soundAdded;
        private bool _enabled;
        private WordSoundType _playType = WordSoundType.Swap;

        public WordSoundControl(AssetManager assetManager)
        {
            _letterSwap = assetManager.LoadKey<SoundEffect>("LetterSwap");
            _wordLock = assetManager.LoadKey<SoundEffect>("WordLocked");
            _useHint = assetManager.LoadKey<SoundEffect>("Hint");
        }

        public void Add(WordSoundType wordSoundType)
        {
            // Requests made while sound is off are dropped.
            if (!Enabled)
                return;

            // The first request since the last Play is taken whatever its type.
            if (!_soundAdded)
            {
                _playType = wordSoundType;
                _soundAdded = true;
            }
            else if (wordSoundType < _playType)
            {
                _playType = wordSoundType;
            }
        }

        public void Play()
        {
            // Nothing requested, nothing played.
            if (!_soundAdded)
                return;

            switch (_playType)
            {
                case WordSoundType.Lock:
                    SoundManager.Instance.PlayEffect(_wordLock);
                    break;
                case WordSoundType.Hint:
                    SoundManager.Instance.PlayEffect(_useHint);
                    break;
                case WordSoundType.Swap:
                    SoundManager.Instance.PlayEffect(_letterSwap);
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException();
            }

            // Cleared so each batch of requests is played only once.
            _soundAdded = false;
        }
    }
}
