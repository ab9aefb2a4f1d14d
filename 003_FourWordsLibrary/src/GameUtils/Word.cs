/*
 * Shows a scrambled word as a row of Letter objects and lets the player drag letters into place
 * until the row matches the upper-cased OrderedWord. The word then locks and plays a
 * scale-and-tint animation. Input goes through two nested states sharing one InputDetector:
 * StateIdle waits for a press and picks the nearest unlocked letter, and StateSwap follows drags,
 * swapping that letter step by step toward the touch until focus is lost. Each swap raises Changed
 * and moves both the list entries and their boxes' left edges. Update advances the animation
 * modifiers before the letters, and HandleInput is ignored once the word is locked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GlobalEngine.AssetUtils;
using GlobalEngine.Base;
using GlobalEngine.ModifierUtils;
using GlobalEngine.Modifiers;
using GlobalEngine.TouchInput;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using GlobalEngine.Helpers;
using GlobalEngine.VarStorageUtils;
using Microsoft.Xna.Framework.Input.Touch;
using BoundingBox = GlobalEngine.Base.BoundingBox;

namespace FourWordsLibrary.GameUtils
{
	public partial class Word : IComponentInputHandler
	{
        /// <summary>
        /// Raised from the IsLocked setter, and only when the flag actually changes.
        /// </summary>
        public event EventHandler Locked;
	    /// <summary>
	    /// Raised after every swap, including those made by SetCorrectLetterAtIndex, with null
	    /// event arguments.
	    /// </summary>
	    public event EventHandler Changed;
        /// <summary>
        /// Raised when StateSwap takes hold of a letter; Released follows when the detector loses
        /// focus.
        /// </summary>
        public event EventHandler Pressed;
        public event EventHandler Released;

        public BoundingBox BoundingBox { get; private set; }
		/// <summary>
		/// Indexed by letter position in CheckLocked and SetCorrectLetterAtIndex, so it must be at
		/// least as long as the shuffled word.
		/// </summary>
		public string OrderedWord { get; private set; }
        public int Length
        {
            get { return _letters.Count; }
        }

        /// <summary>
        /// Current display order; swaps reorder this list, and index i is compared with
        /// OrderedWord[i].
        /// </summary>
        private readonly List<Letter> _letters = new List<Letter>();
        private readonly ModifiersManager _modifiersManager = new ModifiersManager();
        private readonly StateManager<IWordState> _stateManager = new StateManager<IWordState>();
		private readonly object _lock = new object();
		/// <summary>
		/// Created once by the first SetInputArea call and reused afterwards.
		/// </summary>
		private BoundingBox _touchInputArea;
        private InputDetector _areaInputDetector;
        private readonly InputManager _inputManager;
        private readonly IWordState _stateIdle;
        private readonly IWordState _stateSwap;
        private bool _isLocked;
        public bool IsLocked
        {
			get { return _isLocked; }
			private set
			{
				// The Locked event is raised while this lock is held, so its handlers run inside
				// it.
				lock (_lock)
				{
				    if (_isLocked == value) return;

				    _isLocked = value;
                    if (Locked != null)
                        Locked(this, EventArgs.Empty);
				}
			}
		}
        public bool IsSwappingLetters
        {
            get { return _stateManager.CurrentState == _stateSwap; }
        }
        public Vector2 LetterSize
        {
            get
            {
                if (_letters == null || _letters.Count == 0)
                    return Vector2.Zero;

                // Both layout methods give every letter the same square size, so the first letter
                // stands for all of them.
                return _letters[0].BoundingBox.Size;
            }
        }

        public Word(string orderedWord, string shuffledWord, AssetManager assetManager, SpriteBatch spriteBatch, InputManager inputManager)
            : this(orderedWord, shuffledWord, assetManager, spriteBatch, inputManager, 25)
        {
        }

        public Word(string orderedWord, string shuffledWord, AssetManager assetManager, SpriteBatch spriteBatch, InputManager inputManager, float letterWidth)
        {
            OrderedWord = orderedWord.ToUpper(System.Globalization.CultureInfo.InvariantCulture);
            _inputManager = inputManager;
            // Starting box at the origin: one letterWidth square per ordered character, e.g. 4
            // letters at 25 give 100 by 25.
            BoundingBox = new BoundingBox(0, 0, letterWidth * OrderedWord.Length, letterWidth);

            string upperShuffledWord = shuffledWord.ToUpper(System.Globalization.CultureInfo.InvariantCulture);

            foreach (char ch in upperShuffledWord)
            {
                Letter letter = new Letter(ch, assetManager, spriteBatch, letterWidth);
                // Letting a letter's lock reach CheckLocked is what allows a word whose letters
                // all end up locked to lock itself.
                letter.Locked += (sender, args) => CheckLocked();
                _letters.Add(letter);
            }

            // A margin of 0 lays the letters edge to edge, e.g. width 100 with 4 letters gives
            // left edges 0, 25, 50 and 75.
            SetTotalWidth(BoundingBox.Width, 0);

            SetInputArea(BoundingBox.Rectangle);
            _stateIdle = new StateIdle(this);
            _stateSwap = new StateSwap(this);

            // Must come after SetInputArea, because activating the idle state subscribes to
            // _areaInputDetector.
            _stateManager.SetState(_stateIdle);
            // Locks straight away if the shuffled word already spells the ordered word.
            CheckLocked();
        }

        public void Update(TimeSpan elapsedGameTime)
		{
            _modifiersManager.Update(elapsedGameTime);

            // Iterates a snapshot so changes to _letters during a letter's update cannot break the
            // enumeration.
            var letters = new List<Letter>(_letters);
            foreach (var letter in letters)
            {
                letter.Update(elapsedGameTime);
            }
		}

        public void Draw(Color tint)
        {
            foreach (var letter in _letters)
            {
                letter.Draw(tint);
            }
        }

        public void HandleInput()
		{
            if (!IsLocked)
            {
                _stateManager.CurrentState.HandleInput();
            }
        }

        /// <summary>
        /// Fits the letters into a given width: letter side = (width - (n - 1) * margin) / n, e.g.
        /// 110 wide, 4 letters, margin 10 gives 20, with left edges 0, 30, 60 and 90 from the box's
        /// left.
        /// </summary>
        public void SetTotalWidth(float width, float innerMargin)
        {
            BoundingBox.Width = width;
            float letterWidth = (width - (_letters.Count - 1) * innerMargin)/_letters.Count;
            BoundingBox.Height = letterWidth;

            foreach (Letter letter in _letters)
            {
                letter.BoundingBox.Size = new Vector2(letterWidth);
                // Each letter starts one margin right of the previous letter's right edge; the
                // first sits at the word box's top left.
                letter.BoundingBox.TopLeft = _letters.IndexOf(letter) > 0
                                                 ? _letters[_letters.IndexOf(letter) - 1].BoundingBox.TopRight + new Vector2(innerMargin, 0)
                                                 : BoundingBox.TopLeft;

                letter.BoundingBox.SetParent(this, new ParentSyncType[1]);
            }
        }

        /// <summary>
        /// The inverse of SetTotalWidth: the word's width comes from the letter size, e.g. 4
        /// letters of 20 with margin 10 give 4*20 + 3*10 = 110.
        /// </summary>
        public void SetLetterWidth(float letterWidth, float innerMargin)
	    {
            BoundingBox.Width = _letters.Count*letterWidth + (_letters.Count - 1)*innerMargin;
            BoundingBox.Height = letterWidth;

            foreach (Letter letter in _letters)
            {
                letter.BoundingBox.Size = new Vector2(letterWidth);
                letter.BoundingBox.TopLeft = _letters.IndexOf(letter) > 0
                                                 ? _letters[_letters.IndexOf(letter) - 1].BoundingBox.TopRight + new Vector2(innerMargin, 0)
                                                 : BoundingBox.TopLeft;

                letter.BoundingBox.SetParent(this, new ParentSyncType[1]);
            }
        }

        public void Lock()
        {
            if (IsLocked)
                return;

            // Set before the letters are locked, so any CheckLocked call triggered by a letter's
            // lock returns at once.
            IsLocked = true;
            foreach (Letter letter in _letters)
            {
                letter.Lock();
                letter.Mode = WordMode.Default;
            }

            PlayLockAnimation();
        }

        /// <summary>
        /// Locks a single letter and animates only that one; it does nothing if the word is locked,
        /// the index is out of range or the letter is already locked.
        /// </summary>
        public void LockLetter(int index)
        {
            if (IsLocked)
                return;

            if (index >= 0 && index < Length && !_letters[index].IsLocked)
            {
                _letters[index].Lock();
                var letters = new List<Letter>();
                letters.Add(_letters[index]);
                PlayLockAnimation(letters);
            }
        }

        /// <summary>
        /// The first call creates the area centered on the word box and a detector over it. Later
        /// calls only replace the rectangle, without re-centering.
        /// </summary>
        public void SetInputArea(RectangleF area)
        {
            if (_touchInputArea == null || _areaInputDetector == null)
            {
                _touchInputArea = new BoundingBox(area);
                _touchInputArea.Center = BoundingBox.Center;
                _areaInputDetector = new InputDetector(_touchInputArea, _inputManager);
                _touchInputArea.SetParent(this, new ParentSyncType[1]);
            }
            else
            {
                _touchInputArea.Rectangle = area;
            }
        }

        //Returns false if there is no matching letter
	    public bool SetCorrectLetterAtIndex(int index)
	    {
            // A locked slot can't be changed, so it reports no matching letter.
            if (_letters[index].IsLocked)
                return false;

            // Already correct: succeeds without a swap.
            if (_letters[index].Char == OrderedWord[index])
                return true;

            // A matching letter that already sits in its own place is left there.
            var letter = _letters.FirstOrDefault(l => !l.IsLocked && l.Char == OrderedWord[index] && l.Char != OrderedWord[_letters.IndexOf(l)]);
            // Example: ordered WORD, current DROW, index 0 needs W; the W at index 3 is misplaced
            // (OrderedWord[3] is D), so the swap gives WROD.
            if (letter == null)
                return false;

	        Swap(_letters[index], letter);
	        return true;
	    }

        public bool IsLetterLocked(int index)
        {
            // The index is not range-checked here; the list throws for bad values.
            return _letters[index].IsLocked;
        }

        public char this[int index]
        {
            get { return _letters[index].Char; }
        }

        public override string ToString()
        {
            // Concatenates each letter's own string form in display order.
            StringBuilder sb = new StringBuilder();
            foreach (Letter letter in _letters)
            {
                sb.Append(letter);
            }
            return sb.ToString();
        }

		private void Swap(Letter letter1, Letter letter2)
		{
            // Looks up both positions before either list slot is overwritten.
            int index1 = _letters.IndexOf(letter1);
            int index2 = _letters.IndexOf(letter2);

			_letters[index1] = letter2;
			_letters[index2] = letter1;
            // Only Left is exchanged because every letter shares the same top and size.
            float temp = letter1.BoundingBox.Left;

            letter1.BoundingBox.Left = letter2.BoundingBox.Left;
            letter2.BoundingBox.Left = temp;

            if (Changed != null)
                Changed(this, null);
		}

		private void CheckLocked()
		{
		    if (IsLocked)
		        return;

            // The ordering check is skipped when every letter is already locked, since that alone
            // locks the word.
            bool allLockedInWord = _letters.All(letter => letter.IsLocked);

            bool orderedCorrect = true;
            if (!allLockedInWord)
            {
                for (int i = 0; i < _letters.Count; i++)
                {
                    if (_letters[i].Char != OrderedWord[i])
                        orderedCorrect = false;
                }
            }

		    // Either a fully locked row or a correct spelling locks the word.
		    if (allLockedInWord || orderedCorrect)
                Lock();
		}

        /// <summary>
        /// Plays a scale pulse, then three tint flashes on the given letters. The pulse is a
        /// zero-length ScaleModifier of Vector2.One and a 150 ms one of -1 eased by
        /// XSquareRootCurve.
        /// </summary>
        private void PlayLockAnimation(List<Letter> letters)
        {
            ScaleModifier scaleUp = new ScaleModifier(Vector2.One, TimeSpan.Zero, letters.ToArray());
            ScaleModifier scaleDown = new ScaleModifier(new Vector2(-1), TimeSpan.FromMilliseconds(150), letters.ToArray());
            scaleDown.InterpolationFunction = GlobalEngine.Helpers.MathHelper.XSquareRootCurve;

            _modifiersManager.AddComEffect(scaleUp);
            _modifiersManager.AddComEffect(scaleDown);

            TimeSpan tintSpan = TimeSpan.FromMilliseconds(100);
            for (int i = 0; i < 3; i++)
            {
                // The Ref reads the first letter's tint and writes to every letter, keeping the
                // group in step.
                var colorMod1 = new ColorModifier(new Ref<Color>(() => letters[0].Tint, color => {
                                                                          foreach(var l in letters) l.Tint = color; }),
                    Color.White, tintSpan);
                var colorMod2 = new ColorModifier(new Ref<Color>(() => letters[0].Tint, color => {
                                                                          foreach (var l in letters) l.Tint = color;
                }), Consts.Get<Color>("Green"), tintSpan);

                // Each cycle takes 200 ms: white starts at 0, 200 and 400 ms and green ("Green"
                // constant) at 100, 300 and 500 ms, each fading over 100 ms.
                _modifiersManager.AddComEffect(colorMod1, TimeSpan.FromMilliseconds(tintSpan.TotalMilliseconds * 2 * i));
                _modifiersManager.AddComEffect(colorMod2, TimeSpan.FromMilliseconds(tintSpan.TotalMilliseconds * 2 * i) + tintSpan);
            }


        }

        private void PlayLockAnimation()
        {
            PlayLockAnimation(_letters);
        }

        private void InvokePressed()
        {
            if (Pressed != null)
                Pressed(this, EventArgs.Empty);
        }

        private void InvokeReleased()
        {
            if (Released != null)
                Released(this, EventArgs.Empty);
        }

        /// <summary>
        /// Waits for a press inside the input area and hands the nearest unlocked letter to
        /// StateSwap.
        /// </summary>
        private class StateIdle : IWordState
        {
            private readonly Word _word;

            public StateIdle(Word word)
            {
                _word = word;
            }

            public void Activate(object obj)
            {
                // Rechecks completion first, because a drag that just ended may have put the word
                // in order.
                _word.CheckLocked();
                foreach (var letter in _word._letters)
                {
                    letter.Mode = WordMode.Default;
                }

                if (!_word.IsLocked)
                {
                    // Subscribed on each activation and removed by the handler on the first press,
                    // since Deactivate does nothing.
                    _word._areaInputDetector.Pressed += AreaInputDetectorOnPressed;
                }
            }

            public void Deactivate()
            {
            }


            public void HandleInput()
            {
                _word._areaInputDetector.HandleInput();
            }


            private void AreaInputDetectorOnPressed(object sender, TouchEventArgs touchEventArgs)
            {
                if (_word.IsLocked)
                    return;

                _word._areaInputDetector.Pressed -= AreaInputDetectorOnPressed;


                // Finds the unlocked letter whose center is nearest the touch; on a tie the
                // earlier letter wins.
                Letter closest = _word._letters.First(letter => !letter.IsLocked);

                float min, val;
                min = Vector2.Distance(closest.BoundingBox.Center, touchEventArgs.Location.Position);

                foreach (Letter letter in _word._letters.Where(letter => !letter.IsLocked))
                {
                    val = Vector2.Distance(letter.BoundingBox.Center, touchEventArgs.Location.Position);
                    if (val < min)
                    {
                        closest = letter;
                        min = val;
                    }
                }

                // The chosen letter becomes the argument of StateSwap.Activate.
                _word._stateManager.SetState(_word._stateSwap, closest);
            }
        }

        /// <summary>
        /// Lengthens the held letter (ExtraLong) and the others (Long), then swaps on each drag
        /// until focus is lost.
        /// </summary>
        private class StateSwap : IWordState
        {
            private readonly Word _word;
            private Letter _pushedLetter;

            public StateSwap(Word word)
            {
                _word = word;
            }

            public void Activate(object obj)
            {
                _pushedLetter = obj as Letter;
                // A missing or locked letter sends control straight back to idle.
                if (_pushedLetter == null || _pushedLetter.IsLocked)
                {
                    _word._stateManager.SetState(_word._stateIdle);
                    return;
                }

                _pushedLetter.Mode = WordMode.ExtraLong;
                foreach (var letter in _word._letters.Where(letter => letter != _pushedLetter))
                {
                    letter.Mode = WordMode.Long;
                }

                _word._areaInputDetector.Dragged += InputDetector_Dragged;
                _word._areaInputDetector.LostFocus += InputDetector_LostFocus;
                _word.InvokePressed();
            }


            public void Deactivate()
            {
                // After LostFocus has already unsubscribed and cleared _pushedLetter, this skips a
                // second unsubscribe.
                if (_pushedLetter != null)
                {
                    _word._areaInputDetector.Dragged -= InputDetector_Dragged;
                    _word._areaInputDetector.LostFocus -= InputDetector_LostFocus;
                }
            }



            public void HandleInput()
            {
                _word._areaInputDetector.HandleInput();
            }


            private void InputDetector_Dragged(object sender, GestureEventArgs e)
            {
                bool updated;
                // Repeats with the same x, because each swap moves the held letter only one
                // unlocked slot. Example: A B C D holding A, touch over D gives B A C D, B C A D,
                // then B C D A, and stops once the touch falls on A itself.
                do
                {
                    GestureSample gestureSample = e.Gesture;
                    updated = AttemptLetterSwap(gestureSample.Position.X);
                } while (updated == true);
            }

            private bool AttemptLetterSwap(float touchPosX)
            {
                Letter selected = GetLetterWithinXRange(touchPosX);
                if (selected == null || _pushedLetter == selected)
                    return false;

                Letter swapLetter = GetClosestSwapLetter(_pushedLetter, selected);
                // Locked letters are never moved by a drag.
                if (swapLetter != null && swapLetter != _pushedLetter && !swapLetter.IsLocked)
                {
                    _word.Swap(_pushedLetter, swapLetter);
                    return true;
                }

                return false;
            }

            private void InputDetector_LostFocus(object sender, EventArgs e)
            {
                _word._areaInputDetector.Dragged -= InputDetector_Dragged;
                _word._areaInputDetector.LostFocus -= InputDetector_LostFocus;

                _pushedLetter = null;
                // Returning to idle rechecks completion and re-subscribes the press handler.
                _word._stateManager.SetState(_word._stateIdle);
                _word.InvokeReleased();
            }

            /// <summary>
            /// Walks from the anchor toward the selected letter, inclusive, and returns the first
            /// unlocked letter. It returns null for the same letter or when every letter in between
            /// is locked.
            /// </summary>
            private Letter GetClosestSwapLetter(Letter anchor, Letter selected)
            {
                if (anchor == selected)
                    return null;

                int anchorIndex = _word._letters.IndexOf(anchor);
                int selectedIndex = _word._letters.IndexOf(selected);

                if (selectedIndex > anchorIndex)
                {
                    for (int i = anchorIndex + 1; i <= selectedIndex; i++)
                    {
                        if (!_word._letters[i].IsLocked)
                        {
                            return _word._letters[i];
                        }
                    }
                }
                else if (selectedIndex < anchorIndex)
                {
                    for (int i = anchorIndex - 1; i >= selectedIndex; i--)
                    {
                        if (!_word._letters[i].IsLocked)
                        {
                            return _word._letters[i];
                        }
                    }
                }

                return null;
            }

            /// <summary>
            /// Returns the letter whose horizontal span holds x, with the leftmost winning on a
            /// shared edge. Touches past either end clamp to the first or last letter. A point
            /// inside the row but in a margin gap gives null.
            /// </summary>
            private Letter GetLetterWithinXRange(float xPos)
            {
                if (xPos >= _word._letters[0].BoundingBox.Left && xPos <= _word._letters[_word._letters.Count - 1].BoundingBox.Right)
                {
                    foreach (Letter letter in _word._letters)
                    {
                        if (xPos >= letter.BoundingBox.Left && xPos <= letter.BoundingBox.Right)
                            return letter;
                    }
                }
                else if (xPos < _word._letters[0].BoundingBox.Left)
                {
                    return _word._letters[0];
                }
                else if (xPos > _word._letters[_word._letters.Count - 1].BoundingBox.Right)
                {
                    return _word._letters[_word._letters.Count - 1];
                }

                return null;
            }
        }
    }
}
