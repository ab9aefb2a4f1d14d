/*
 * Runs a freebies screen that grants hints once per freebie, for reviewing the game or for a like.
 * Control moves between two nested states through a shared state manager, and input is forwarded
 * to whichever state is current. The idle state handles the back, review and like buttons. When a
 * subclass's start method returns true, the idle state raises the matching event and switches to
 * the reward state, passing the chosen freebie. The reward state grants the hints, stores the
 * claimed flag, disables the button and, when the screen is next activated, either exits the
 * screen or returns to idle.
 */
using System;
using FourWordsLibrary.GameUtils;
using FourWordsLibrary.Utils;
using FourWordsLibrary.Views;
using GlobalEngine.AssetUtils;
using GlobalEngine.Base;
using GlobalEngine.MsgBoxUtils;
using GlobalEngine.VarStorageUtils;
using Microsoft.Xna.Framework.Audio;

namespace FourWordsLibrary.Controllers {
  public abstract partial class FreebiesControlBase : IInputHandler {
    #region Fields & Properties

    /// <summary>
    /// Re-raised from the idle state's event with this controller as sender, only after the like
    /// task started successfully.
    /// </summary>
    public event EventHandler FacebookLikeActivated;
    public event EventHandler ReviewGameActivated;

    private readonly FreebiesView _freebiesView;
    /// <summary>
    /// Holds the current state; HandleInput forwards each call to it.
    /// </summary>
    private readonly StateManager<IFreebiesState> _stateManager = new StateManager<IFreebiesState>();

    private readonly SettingsStorage _settingsStorage;

    private readonly AssetManager _assetManager;
    private readonly HintManager _hintManager;

    private readonly StateIdle _stateIdle;
    private readonly StateReward _stateReward;

    #endregion

    #region Constructor

    protected FreebiesControlBase(FreebiesView freebiesView, SettingsStorage settingsStorage, HintManager hintManager, AssetManager assetManager) {
      _hintManager = hintManager;
      _assetManager = assetManager;
      _settingsStorage = settingsStorage;
      _freebiesView = freebiesView;
      // A freebie whose stored flag is already true gets a disabled button, so it cannot be
      // claimed twice across sessions.
      _freebiesView.FbLikeEnabled = !_settingsStorage.FBLike;
      _freebiesView.ReviewEnabled = !_settingsStorage.Review;

      _stateIdle = new StateIdle(this);
      _stateReward = new StateReward(this);

      // The forwarding lambdas keep the event args but replace the sender with this controller.
      _stateIdle.FacebookLikeActivated += (sender, args) => {
        if (FacebookLikeActivated != null) {
          FacebookLikeActivated(this, args);
        }
      };
      _stateIdle.ReviewGameActivated += (sender, args) => {
        if (ReviewGameActivated != null) {
          ReviewGameActivated(this, args);
        }
      };
      // Idle is the starting state; the reward state is entered only from the idle state's click
      // handlers.
      _stateManager.SetState(_stateIdle);
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Implementations return true when the external task started; false makes the idle state show
    /// the no-internet message and stay idle.
    /// </summary>
    public abstract bool StartReviewTask();
    public abstract bool StartFacebookLikeTask();

    #endregion

    #region IInputHandler implementation

    public void HandleInput() {
      _stateManager.CurrentState.HandleInput();
    }

    #endregion

    #region StateIdle

    private class StateIdle : IFreebiesState {
      #region Fields & Properties

      public event EventHandler FacebookLikeActivated;
      public event EventHandler ReviewGameActivated;

      private readonly FreebiesControlBase _freebiesControlBase;

      #endregion

      #region Constructor

      public StateIdle(FreebiesControlBase freebiesControlBase) {
        _freebiesControlBase = freebiesControlBase;

        // Doubles the back button's hit area.
        _freebiesControlBase._freebiesView.BackBtn.BoundingBox.Size = _freebiesControlBase._freebiesView.BackBtn.BoundingBox.Size * 2;
        _freebiesControlBase._freebiesView.BackBtn.BoundingBox.TopLeft = _freebiesControlBase._freebiesView.BackBtn.BoundingBox.TopLeft;

        _freebiesControlBase._freebiesView.BackBtn.Clicked += (sender, args) => {
          SoundManager.Instance.PlayEffect(_freebiesControlBase._assetManager.LoadKey<SoundEffect>("Click"));
          _freebiesControlBase._freebiesView.Screen.Exit(true, true);
        };
        _freebiesControlBase._freebiesView.ReviewBtn.InputDetector.Clicked += (sender, args) => {
          SoundManager.Instance.PlayEffect(_freebiesControlBase._assetManager.LoadKey<SoundEffect>("Click"));
          if (_freebiesControlBase.StartReviewTask()) {
            if (ReviewGameActivated != null) {
              ReviewGameActivated(this, EventArgs.Empty);
            }
            // The event is raised before the switch, and the freebie passed here becomes the
            // argument of StateReward.Activate.
            _freebiesControlBase._stateManager.SetState(_freebiesControlBase._stateReward, Freebie.Review);
          } else {
            DisplayNoInternetMsg();
          }
        };
        _freebiesControlBase._freebiesView.FBLikeBtn.InputDetector.Clicked += (sender, args) => {
          SoundManager.Instance.PlayEffect(_freebiesControlBase._assetManager.LoadKey<SoundEffect>("Click"));
          if (_freebiesControlBase.StartFacebookLikeTask()) {
            if (FacebookLikeActivated != null) {
              FacebookLikeActivated(this, EventArgs.Empty);
            }
            _freebiesControlBase._stateManager.SetState(_freebiesControlBase._stateReward, Freebie.FacebookLike);
          } else {
            DisplayNoInternetMsg();
          }
        };
      }

      #endregion

      #region IFreebiesState implementation

      public void Activate(object obj) { }

      public void Deactivate() { }

      public void HandleInput() {
        _freebiesControlBase._freebiesView.BackBtn.HandleInput();
        // Buttons for claimed freebies receive no input, so their click handlers cannot run again.
        if (_freebiesControlBase._freebiesView.ReviewEnabled) {
          _freebiesControlBase._freebiesView.ReviewBtn.HandleInput();
        }
        if (_freebiesControlBase._freebiesView.FbLikeEnabled) {
          _freebiesControlBase._freebiesView.FBLikeBtn.HandleInput();
        }
        _freebiesControlBase._freebiesView.BackBtn.HandleInput();
      }

      #endregion

      private void DisplayNoInternetMsg() {
        MessageBox.Show(Consts.Get<string>("NoInternetMsg"));
      }
    }

    #endregion

    #region StateReward

    private class StateReward : IFreebiesState {
      private readonly FreebiesControlBase _freebies;
      /// <summary>
      /// Any value other than FacebookLike is handled as the review freebie.
      /// </summary>
      private Freebie _activatedFreebie;
      private string _rewardMsg;

      /// <summary>
      /// The message is built from this count once, in the constructor, so it must match the hints
      /// granted in Activate.
      /// </summary>
      private int _rewardHints = 3;

      public StateReward(FreebiesControlBase freebies) {
        _freebies = freebies;
        _rewardMsg = GameStoreBase.GetHintsAddedMsg(_rewardHints);
      }

      public void Activate(object obj) {
        // Unboxing means obj must be a Freebie; any other type throws InvalidCastException.
        _activatedFreebie = (Freebie)obj;

        _freebies._hintManager.AddHints(_rewardHints);

        if (_activatedFreebie == Freebie.FacebookLike) {
          _freebies._settingsStorage.FBLike = true;
          _freebies._freebiesView.FbLikeEnabled = false;
        } else {
          _freebies._settingsStorage.Review = true;
          _freebies._freebiesView.ReviewEnabled = false;
        }

        // The message is queued rather than shown now; it is displayed when the screen is next
        // activated, such as on returning from the external task.
        MsgCache.Instance.AddMsg(_rewardMsg);
        _freebies._freebiesView.Screen.Activated += ScreenOnActivated;
      }

      private void ScreenOnActivated(object sender, EventArgs eventArgs) {
        // Unsubscribing first makes this handler run once per reward.
        _freebies._freebiesView.Screen.Activated -= ScreenOnActivated;
        MsgCache.Instance.ShowAllMsgs();

        // Example: with Review already true and the like just rewarded, both flags are true and
        // the screen exits; otherwise idle resumes so the remaining button stays usable.
        if (_freebies._settingsStorage.FBLike && _freebies._settingsStorage.Review) {
          _freebies._freebiesView.Screen.Exit(true, true);
        } else {
          _freebies._stateManager.SetState(_freebies._stateIdle);
        }
      }

      /// <summary>
      /// Detaches the handler if the state is left before the screen reactivates; removing a
      /// handler that is not attached is harmless.
      /// </summary>
      public void Deactivate() {
        _freebies._freebiesView.Screen.Activated -= ScreenOnActivated;
      }

      public void HandleInput() { }
    }

    #endregion
  }
}
