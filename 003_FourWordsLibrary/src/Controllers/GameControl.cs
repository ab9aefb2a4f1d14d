/*
 * Runs one game screen as a three-state machine (play, success, game over) switched through
 * _stateManager, and SetPack starts it in play. The play state builds Word objects for the pack's
 * current level, restoring shuffled and locked letters from a matching save, and waits for
 * LevelCompleteDetector. The success state advances the pack, may grant a free hint, pushes a
 * LevelSuccess screen and returns to play once this screen is on top again. Play hands over to
 * game over when the pack is finished. Public events relay level start and end, hint, back and
 * Facebook clicks, and SaveState stores word progress only while playing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FourWordsLibrary.GameUtils;
using FourWordsLibrary.Model;
using FourWordsLibrary.Utils;
using FourWordsLibrary.Views;
using GlobalEngine.AssetUtils;
using GlobalEngine.Base;
using GlobalEngine.ModifierUtils;
using GlobalEngine.MsgBoxUtils;
using GlobalEngine.ScreenUtils;
using GlobalEngine.TouchInput;
using GlobalEngine.VarStorageUtils;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using IUpdateable = GlobalEngine.Base.IUpdateable;

namespace FourWordsLibrary.Controllers
{
    public partial class GameControl : IUpdateable, IInputHandler
    {
        private readonly AssetManager _assetManager;
        /// <summary>
        /// Held as its concrete type so the constructor can subscribe to its LevelStarted and
        /// LevelEnded events; the other two states are used only through IGameState.
        /// </summary>
        private readonly GameControlStatePlay _statePlay;
        private readonly IGameState _stateSuccess;
        private readonly IGameState _stateGameOver;
        private readonly StateManager<IGameState> _stateManager = new StateManager<IGameState>();
        private readonly GameViewBase _gameView;
        private PackManager _packManager;

        /// <summary>
        /// Set from the play state's LevelStarted relay, so these keep the last started level even
        /// after the success state has advanced the pack.
        /// </summary>
        public int CurrentLevelIndex { get; private set; }
        public string CurrentLevelId { get; private set; }
        private readonly HintManager _hintManager;
        /// <summary>
        /// Called once per level to get a fresh manager for that level's picture, so the previous
        /// picture's content can be unloaded without touching _assetManager.
        /// </summary>
        private readonly Func<AssetManager> _assetManagerFactory;
        private GameStoreBase _gameStore;
        private HintBtnControl _hintBtnControl;
        private SoundEffect _click;
        private InputManager _inputManager;
        private SettingsStorage _settingsStorage;
        private WordSoundControl _wordSoundControl;

        public event EventHandler FacebookBtnClicked;
        public event EventHandler<HintEventArgs> HintBtnClicked;
        public event EventHandler BackBtnClicked;
        public event EventHandler<LevelStartEventArgs> LevelStarted;
        public event EventHandler<LevelEventArgs> LevelEnded;

        public GameControl(GameViewBase gameView, GameStoreBase gameStore, HintManager hintManager, AssetManager assetManager, Func<AssetManager> assetManagerFactory, SettingsStorage settingsStorage, InputManager inputManager)
        {
            _settingsStorage = settingsStorage;
            _inputManager = inputManager;
            _gameStore = gameStore;
            _assetManagerFactory = assetManagerFactory;
            _gameView = gameView;
            _assetManager = assetManager;
            _hintManager = hintManager;
            _wordSoundControl = new WordSoundControl(_assetManager);
            _hintBtnControl = new HintBtnControl(_gameView.HintBtn, _hintManager, gameStore);

            _click = assetManager.LoadKey<SoundEffect>("Click");
            _statePlay = new GameControlStatePlay(this);
            _stateSuccess = new GameControlStateSuccess(this);
            _stateGameOver = new GameControlStateGameOver(this);

            // Records the started level and re-raises the event with this control as sender.
            _statePlay.LevelStarted += (sender, args) =>
            {
                CurrentLevelIndex = args.LevelIndex;
                CurrentLevelId = args.LevelId;
                if (LevelStarted != null)
                    LevelStarted(this, args);
            };

            _statePlay.LevelEnded += (sender, args) =>
            {
                if (LevelEnded != null)
                    LevelEnded(this, args);
            };

            _gameView.BackBtn.InputDetector.Clicked += (sender, args) =>
            {
                if (BackBtnClicked != null)
                    BackBtnClicked(this, EventArgs.Empty);

                SoundManager.Instance.PlayEffect(_click);
                _gameView.Screen.Exit(false, true);
            };

            // Forwards a hint request for the first word that is not fully locked, the same word
            // ActivateHint picks; if every word is locked, no event is raised.
            _gameView.HintBtn.InputDetector.Clicked += (sender, args) =>
            {
                if (HintBtnClicked != null)
                {
                    var word = _gameView.Words.FirstOrDefault(word1 => !word1.IsLocked);

                    if (word != null)
                        HintBtnClicked(this, new HintEventArgs(_packManager.CurrentLevelIndex, _packManager.GetCurrentLevel().Id, word.OrderedWord));
                }
            };
        }

        /// <summary>
        /// Sounds are queued into _wordSoundControl by word events and hints; each frame only
        /// forwards to its Play.
        /// </summary>
        public void Update(TimeSpan elapsedGameTime)
        {
            _wordSoundControl.Play();
        }

        /// <summary>
        /// The current state gets input first; the back button takes input in every state.
        /// </summary>
        public void HandleInput()
        {
            _stateManager.CurrentState.HandleInput();
            _gameView.BackBtn.HandleInput();
        }

        /// <summary>
        /// Must be called before the states run, since they all read _packManager; entering play
        /// builds the current level or jumps straight to game over.
        /// </summary>
        public void SetPack(PackManager packManager)
        {
            _packManager = packManager;
            _stateManager.SetState(_statePlay);
        }

        public void SaveState()
        {
            // Nothing is saved outside play, for example in the success state after the pack has
            // advanced, or before a pack is set.
            if (!(_stateManager.CurrentState == _statePlay) || _packManager == null)
                return;

            var levelSave = new LevelSave();
            levelSave.LevelId = _packManager.GetCurrentLevel().Id;

            // One WordSave per displayed word; SetupNextLevel matches these back to level words by
            // OrderedWord.
            foreach (var word in _gameView.Words)
            {
                levelSave.WordSaves.Add(new WordSave(word));
            }

            _packManager.SaveLevel(levelSave);
        }

        /// <summary>
        /// Collects the current text of every word that is not fully locked, together with the
        /// current level id; needs a pack set.
        /// </summary>
        public FBHelpArgs GetFBHelpArgs()
        {
            List<string> unlockedWords = new List<string>();

            foreach (var word in _gameView.Words)
            {
                if (!word.IsLocked)
                {
                    unlockedWords.Add(word.ToString());
                }
            }

            return new FBHelpArgs(_packManager.GetCurrentLevel().Id, unlockedWords);
        }

        private void InvokeFacebookBtnClicked()
        {
            if (FacebookBtnClicked != null)
                FacebookBtnClicked(this, EventArgs.Empty);
        }

        /// <summary>
        /// Pushes the GameOver screen, built with the pack manager, and waits on stack changes
        /// until this game screen is on top again, then exits it.
        /// </summary>
        private class GameControlStateGameOver : IGameState
        {
            private readonly GameControl _gameControl;

            public GameControlStateGameOver(GameControl gameControl)
            {
                _gameControl = gameControl;
            }

            public void Activate(object obj)
            {
                var gameOverScreen = _gameControl._gameView.Screen.ScreenManager.ScreenFactory.GetScreen("GameOver", _gameControl._packManager);

                _gameControl._gameView.Screen.ScreenManager.StackChanged += StackManagerStackChanged;
                _gameControl._gameView.Screen.ScreenManager.AddScreen(gameOverScreen);
            }

            private void StackManagerStackChanged(object sender, StackChangedEventArgs e)
            {
                // Stack changes that leave another screen on top are ignored; unsubscribing before
                // Exit makes the handler act only once.
                if (((ScreenManager)sender).TopScreen == _gameControl._gameView.Screen)
                {
                    _gameControl._gameView.Screen.ScreenManager.StackChanged -= StackManagerStackChanged;
                    _gameControl._gameView.Screen.Exit(true, true);
                }
            }

            public void Deactivate()
            {
            }

            public void HandleInput()
            {
            }
        }

        private class GameControlStatePlay : IGameState
        {
            public event EventHandler<LevelStartEventArgs> LevelStarted;
            public event EventHandler<LevelEventArgs> LevelEnded;
            private readonly GameControl _gameControl;
            private LevelCompleteDetector _levelCompleteDetector;
            private AssetManager _picAssetManager;
            private LevelStartEventArgs _levelStartEventArgs;

            public GameControlStatePlay(GameControl gameControl)
            {
                _gameControl = gameControl;
            }

            /// <summary>
            /// The hint button takes input only when the store is enabled or hints remain, so with
            /// neither it is inert.
            /// </summary>
            public void HandleInput()
            {
                if (_gameControl._gameStore.IsEnabled || _gameControl._hintManager.HintsLeft > 0)
                    _gameControl._gameView.HintBtn.HandleInput();
                _gameControl._gameView.FacebookBtn.HandleInput();
                // Iterates a copy, so a change to the view's word collection during a word's input
                // handling cannot break the loop.
                var words = new List<Word>(_gameControl._gameView.Words);

                foreach (var word in words)
                {
                    word.HandleInput();
                }
            }

            public void Activate(object obj)
            {
                // A finished pack skips level setup and handler subscription; SetState is called
                // from inside Activate to move on to game over.
                if (_gameControl._packManager.IsPackFinished)
                {
                    _gameControl._stateManager.SetState(_gameControl._stateGameOver);
                    return;
                }

                SetupNextLevel();

                // These subscriptions exist only while in play and are removed in Deactivate.
                _gameControl._gameView.HintBtn.InputDetector.Clicked += HintBtnClicked;
                _gameControl._gameView.FacebookBtn.InputDetector.Clicked += FacebookBtnClicked;
                _gameControl._wordSoundControl.Enabled = true;
                // The shown level number is 1-based: index 0 displays 1.
                _gameControl._gameView.LevelIndex.Index = _levelStartEventArgs.LevelIndex + 1;
                // Progress is saved both when the screen is deactivated and when it leaves the
                // stack.
                _gameControl._gameView.Screen.Deactivated += ScreenOnDeactivated;
                _gameControl._gameView.Screen.RemovedFromScreenStack += RemovedFromScreenStack;
            }

            public void Deactivate()
            {
                _gameControl._gameView.HintBtn.InputDetector.Clicked -= HintBtnClicked;
                _gameControl._gameView.FacebookBtn.InputDetector.Clicked -= FacebookBtnClicked;
                _gameControl._gameView.Screen.Deactivated -= ScreenOnDeactivated;
                _gameControl._gameView.Screen.RemovedFromScreenStack -= RemovedFromScreenStack;
            }

            private void SetupNextLevel()
            {
                var level = _gameControl._packManager.GetCurrentLevel();
                var levelSave = _gameControl._packManager.GetLevelSave();
                var words = new List<Word>();

                foreach (var wordString in level.Words)
                {
                    // A save is used only if its LevelId is this level's id, and a word is matched
                    // case-insensitively under the current culture; for example a save with
                    // OrderedWord "star" matches level word "STAR".
                    var wordToSave = levelSave != null && levelSave.LevelId == level.Id &&
                                     levelSave.WordSaves.Any(save => string.Compare(save.OrderedWord, wordString, StringComparison.CurrentCultureIgnoreCase) == 0)
                                         ? levelSave.WordSaves.First(save => string.Compare(save.OrderedWord, wordString, StringComparison.CurrentCultureIgnoreCase) == 0)
                                         : null;

                    // Removing the matched entry means a word that appears twice in a level takes
                    // two different save entries, or a fresh shuffle once they run out.
                    if (wordToSave != null)
                        levelSave.WordSaves.Remove(wordToSave);
                    
                    // Without a save the word starts from a new shuffle of its letters.
                    var wordToUse = wordToSave != null
                                        ? wordToSave.ShuffledWord
                                        : new ShuffledString(wordString).Shuffled;

                    var word = new Word(wordString, wordToUse, _gameControl._assetManager, _gameControl._gameView.Screen.SpriteBatch, _gameControl._inputManager);

                    if (wordToSave != null)
                        foreach (var lockedIndex in wordToSave.LockedLetterIndices)
                        {
                            word.LockLetter(lockedIndex);
                        }

                    word.Changed += (sender, args) => _gameControl._wordSoundControl.Add(WordSoundType.Swap);
                    word.Locked += (sender, args) => _gameControl._wordSoundControl.Add(WordSoundType.Lock);

                    words.Add(word);
                }

                // A new detector is made per level; its handler is removed again when the level
                // completes.
                _levelCompleteDetector = new LevelCompleteDetector(words);
                _levelCompleteDetector.LevelCompleted += LevelCompleteDetectorOnLevelCompleted;

                // The previous picture's content is unloaded only after the view has the new
                // picture and LevelStarted has fired.
                var lastPicManager = _picAssetManager;

                _picAssetManager = _gameControl._assetManagerFactory();
                _gameControl._gameView.SetLevel(_picAssetManager.LoadPath<Texture2D>(Path.Combine("LevelPics", level.Id)), words);
                // The last flag is levelSave == null, meaning no saved level existed at all, not
                // whether the save matched this level.
                _levelStartEventArgs = new LevelStartEventArgs(_gameControl._packManager.CurrentLevelIndex, level.Id, levelSave == null);

                if (LevelStarted != null)
                    LevelStarted(this, _levelStartEventArgs);

                if(lastPicManager != null)
                    lastPicManager.ContentManager.Unload();
            }

            private void LevelCompleteDetectorOnLevelCompleted(object sender, EventArgs eventArgs)
            {
                // LevelEnded carries the start args of the finished level; then word sounds stop
                // and the switch to success deactivates play, removing its button handlers.
                if (LevelEnded != null && _levelStartEventArgs != null)
                    LevelEnded(this, _levelStartEventArgs);

                _gameControl._wordSoundControl.Enabled = false;
                _levelCompleteDetector.LevelCompleted -= LevelCompleteDetectorOnLevelCompleted;
                _gameControl._stateManager.SetState(_gameControl._stateSuccess);
            }

            /// <summary>
            /// With hints left, a confirmation box applies a hint only on OK; with none, the
            /// HintStore screen opens if the store is enabled, otherwise the click does nothing and
            /// plays no sound.
            /// </summary>
            private void HintBtnClicked(object sender, TouchEventArgs e)
            {
                if (_gameControl._hintManager.HintsLeft > 0)
                {
                    SoundManager.Instance.PlayEffect(_gameControl._click);

                    var messageScreen = MessageBox.Show("Activate 1 hint?", MessageBoxButtons.OKCancel, true);

                    messageScreen.Closing += (o, args) =>
                                            {
                                                if(args.DialogResult == DialogResult.OK)
                                                    ActivateHint();
                                            };
                }
                else
                {
                    if (!_gameControl._gameStore.IsEnabled)
                        return;

                    SoundManager.Instance.PlayEffect(_gameControl._click);
                    var hintStoreScreen = _gameControl._gameView.Screen.ScreenManager.ScreenFactory.GetScreen("HintStore");
                    _gameControl._gameView.Screen.ScreenManager.AddScreen(hintStoreScreen);
                }
            }

            private void ActivateHint()
            {
                // Hints are checked again because the count may change while the confirmation box
                // is open.
                if (_gameControl._hintManager.HintsLeft > 0)
                {
                    var word = _gameControl._gameView.Words.FirstOrDefault(word1 => !word1.IsLocked);

                    if (word == null)
                        return;

                    // Candidates are letters neither locked nor already correct; for OrderedWord
                    // "STAR" showing "SART" with nothing locked, indices 1, 2 and 3 qualify.
                    var indices = new List<int>();
                    for (int i = 0; i < word.Length; i++)
                        if (!word.IsLetterLocked(i) && word.ToString()[i] != word.OrderedWord[i])
                            indices.Add(i);

                    if (indices.Count == 0)
                        return;

                    var indexOfCorrectLetter = indices[RandomNumGen.Instance.Next(0, indices.Count)];

                    // The letter is locked only if it was set, but the hint is consumed whenever a
                    // candidate index existed.
                    if(word.SetCorrectLetterAtIndex(indexOfCorrectLetter))
                        word.LockLetter(indexOfCorrectLetter);

                    _gameControl._hintManager.ConsumeHint();
                    _gameControl._wordSoundControl.Add(WordSoundType.Hint);
                }
            }

            private void FacebookBtnClicked(object sender, TouchEventArgs e)
            {
                SoundManager.Instance.PlayEffect(_gameControl._click);
                _gameControl.InvokeFacebookBtnClicked();
            }

            private void RemovedFromScreenStack(object sender, EventArgs eventArgs)
            {
                _gameControl.SaveState();
            }

            private void ScreenOnDeactivated(object sender, EventArgs eventArgs)
            {
                _gameControl.SaveState();
            }
        }

        /// <summary>
        /// Advances the pack, shows the LevelSuccess screen and returns to play when this game
        /// screen is on top again.
        /// </summary>
        private class GameControlStateSuccess : IGameState
        {
            private readonly GameControl _gameControl;

            public GameControlStateSuccess(GameControl gameControl)
            {
                _gameControl = gameControl;
            }

            public void Update(TimeSpan elapsedGameTime)
            {
            }

            public void Draw(Color tint)
            {
            }

            public void HandleInput()
            {
            }

            public void Activate(object obj)
            {
                // Advancing first means the index tested is the next level's; with
                // FreeHintInterval 5, finishing index 4 advances to 5, 5 % 5 == 0, and one hint is
                // added.
                _gameControl._packManager.AdvanceToNextLevel();

                var hintsAdded = 0;
                if (_gameControl._packManager.CurrentLevelIndex%Consts.Get<int>("FreeHintInterval") == 0)
                {
                    hintsAdded = 1;
                    _gameControl._hintManager.AddHints(hintsAdded);
                }

                // The view still shows the completed level, so its picture and ordered words
                // describe the level just finished; IsGameOver reports whether advancing finished
                // the pack.
                var levelSuccessArgs = new LevelSuccessArgs(_gameControl._packManager.CurrentLevelIndex, _gameControl._gameView.Pic,
                                                            _gameControl._gameView.Words.Select(word => word.OrderedWord).ToList());
                levelSuccessArgs.HintsAdded = hintsAdded > 0;
                levelSuccessArgs.IsGameOver = _gameControl._packManager.IsPackFinished;
                var levelSuccessScreen = _gameControl._gameView.Screen.ScreenManager.ScreenFactory.GetScreen("LevelSuccess", levelSuccessArgs);

                _gameControl._gameView.Screen.ScreenManager.StackChanged += StackManagerStackChanged;
                _gameControl._gameView.Screen.ScreenManager.AddScreen(levelSuccessScreen);
            }

            private void StackManagerStackChanged(object sender, StackChangedEventArgs e)
            {
                var screenManager = (ScreenManager) sender;
                // Once the success screen is gone, returning to play sets up the next level or, if
                // the pack is finished, goes to game over.
                if (screenManager.TopScreen == _gameControl._gameView.Screen)
                {
                    _gameControl._gameView.Screen.ScreenManager.StackChanged -= StackManagerStackChanged;
                    _gameControl._stateManager.SetState(_gameControl._statePlay);
                }
            }

            public void Deactivate()
            {
            }
        }
    }
}
