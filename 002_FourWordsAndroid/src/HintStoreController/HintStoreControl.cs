/*
 * Runs the in-app hint store screen as a small state machine whose states share the fields of
 * HintStoreControl. StateInit waits for the screen to reach the screen stack and checks the
 * network. StateRetrieving connects to billing off the calling thread and loads the pack prices.
 * StateAwaitingInput reacts to buy, restore and exit buttons, StatePurchasing sends one buy
 * request, and StateExit closes the screen. Two flags, _isDisposed and _retrievalCancelled, keep
 * late callbacks from showing dialogs or changing state after the screen has gone.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using FourWordsAndroid.Utils;
using FourWordsLibrary.GameUtils;
using FourWordsLibrary.HintStore;
using FourWordsLibrary.Utils;
using FourWordsLibrary.Views;
using GlobalEngine;
using GlobalEngine.AsyncUtils;
using GlobalEngine.Base;
using GlobalEngine.MsgBoxUtils;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using play.billing.v3;
using FourWordsAndroid;

namespace FourWordsAndroid.HintStoreController
{
    internal partial class HintStoreControl : IInputHandler
    {
        /// <summary>
        /// The states attach to and detach from this view's events, so which buttons respond
        /// depends on the current state.
        /// </summary>
        private readonly HintStoreView _hintStoreView;
        private readonly StateInit _stateInit;
        /// <summary>
        /// Each state object is built once in the constructor and reused, so every transition into
        /// a state runs its Activate again on the same instance.
        /// </summary>
        private readonly StateRetrieving _stateRetrieving;
        private readonly StateAwaitingInput _stateAwaitingInput;
        private readonly StatePurchasing _statePurchasing;
        private readonly StateExit _stateExit;
        /// <summary>
        /// The cast needs the engine's store to be a GameStore; any other type throws
        /// InvalidCastException in the constructor.
        /// </summary>
        private readonly GameStore _gameStore;
        private readonly HintManager _hintManager;
        private readonly SoundEffect _click;
        private readonly SettingsStorage _settingsStorage;
        private readonly Activity1 _billingActivity;
        /// <summary>
        /// Only StateInit reads this, to reach NetworkHelper.
        /// </summary>
        private WordEngine _wordEngine;
        /// <summary>
        /// Set by the RemovedFromScreenStack handler and read only in StateInit.AddedToScreenStack.
        /// </summary>
        private bool _isDisposed = false;

        private readonly StateManager<IHintStoreControlState> _stateManager =
            new StateManager<IHintStoreControlState>();

        /// <summary>
        /// wordEngine must not be null, because its settings storage, hint manager, store and asset
        /// manager are all read here.
        /// </summary>
        public HintStoreControl(HintStoreView hintStoreView, Activity1 billingActivity, WordEngine wordEngine)
        {
            _wordEngine = wordEngine;
            _billingActivity = billingActivity;
            _settingsStorage = wordEngine.SettingsStorage;
            _hintManager = wordEngine.HintManager;
            _gameStore = (GameStore) wordEngine.GameStore;

            _hintStoreView = hintStoreView;
            _hintStoreView.RestorePurchasesVisible = true;
            // The remove-ads notice shows only until the user has made an in-app purchase.
            _hintStoreView.RemoveAdsNoticeVisible = !_settingsStorage.UserMadeIAP;

            // This one sound is played for every button the states handle.
            _click = wordEngine.AssetManager.LoadKey<SoundEffect>("Click");

            // Callbacks that arrive late check this flag, so they do nothing once the screen has
            // left the stack.
            hintStoreView.Screen.RemovedFromScreenStack += delegate { _isDisposed = true; };

            // The states must exist before SetState below. StateRetrieving's constructor also
            // captures the current synchronization context and subscribes to
            // RemovedFromScreenStack, so this constructor is expected to run on the UI thread.
            _stateInit = new StateInit(this);
            _stateAwaitingInput = new StateAwaitingInput(this);
            _stateRetrieving = new StateRetrieving(this);
            _statePurchasing = new StatePurchasing(this);
            _stateExit = new StateExit(this);

            // The initial state is set last, because its handler can switch to _stateExit or
            // _stateRetrieving, and both must already be built.
            _stateManager.SetState(_stateInit);
        }


        /// <summary>
        /// Only StateAwaitingInput and StateRetrieving pass input on to the view; the other states
        /// have empty HandleInput methods, so input is dropped while starting, purchasing or
        /// exiting.
        /// </summary>
        public void HandleInput()
        {
            _stateManager.CurrentState.HandleInput();
        }

        /// <summary>
        /// Leaving is refused while a purchase is in progress, so the purchase result is not lost.
        /// </summary>
        public bool CanExit()
        {
            return !(_stateManager.CurrentState == _statePurchasing);
        }

        /// <summary>
        /// The idle state, entered once the pack list is filled and again after a purchase fails or
        /// is cancelled.
        /// </summary>
        private class StateAwaitingInput : IHintStoreControlState
        {
            private readonly HintStoreControl _hintStoreControl;

            public StateAwaitingInput(HintStoreControl hintStoreControl)
            {
                _hintStoreControl = hintStoreControl;
            }

            /// <summary>
            /// Handlers are attached in Activate and detached in Deactivate, so button presses
            /// count only while this state is current.
            /// </summary>
            public void Activate(object obj)
            {
                _hintStoreControl._hintStoreView.HintBuyRequested += BuyHintRequested;
                _hintStoreControl._hintStoreView.ExitInvoked += CancelInvoked;
                _hintStoreControl._hintStoreView.RestorePurchasesInvoked += OnRestorePurchasesInvoked;
            }

            public void Deactivate()
            {
                _hintStoreControl._hintStoreView.HintBuyRequested -= BuyHintRequested;
                _hintStoreControl._hintStoreView.ExitInvoked -= CancelInvoked;
                _hintStoreControl._hintStoreView.RestorePurchasesInvoked -= OnRestorePurchasesInvoked;
            }

            public void HandleInput()
            {
                _hintStoreControl._hintStoreView.HandleInput();
            }

            /// <summary>
            /// Runs in the button handler and does not change state, so the user stays on the list
            /// whatever the outcome.
            /// </summary>
            private void OnRestorePurchasesInvoked(object sender, EventArgs eventArgs)
            {
                
                SoundManager.Instance.PlayEffect(_hintStoreControl._click);
				// Restoring consumes every owned purchase and adds its hints. A zero count with an
				// Ok connection means nothing was left to consume.
				var result = _hintStoreControl._gameStore.ConsumeAllPurchases();


                // Worked cases: 3 hints added shows the added-hints message; 0 hints with
                // NoConnection shows the status message; 0 hints with Success shows the advice
                // text. Any other connect result with 0 hints shows nothing.
                if (result.HintsAdded > 0) MessageBox.Show(GameStoreBase.GetHintsAddedMsg(result.HintsAdded), MessageBoxButtons.Ok);
                else if (result.StoreConnectResult == StoreConnectResult.NoConnection) MessageBox.Show(GameStore.GetStatusMsg(StoreConnectResult.NoConnection), MessageBoxButtons.Ok);
                else if (result.StoreConnectResult == StoreConnectResult.Success && result.HintsAdded == 0) MessageBox.Show("No unconsumed purchases restored. Please Ensure you have a good internet connection and restart your device.", MessageBoxButtons.Ok);
            }

            /// <summary>
            /// The event args go along to SetState, and StatePurchasing reads the selected pack
            /// from its obj argument.
            /// </summary>
            private void BuyHintRequested(Object sender, HintBuyRequestEventArgs e)
            {
                SoundManager.Instance.PlayEffect(_hintStoreControl._click);
                _hintStoreControl._stateManager.SetState(_hintStoreControl._statePurchasing, e);
            }

            private void CancelInvoked(object sender, EventArgs e)
            {
                SoundManager.Instance.PlayEffect(_hintStoreControl._click);
                _hintStoreControl._stateManager.SetState(_hintStoreControl._stateExit);
            }
        }

        /// <summary>
        /// The final state; Activate closes the screen, and its other methods do nothing, so no
        /// further input is handled.
        /// </summary>
        private class StateExit : IHintStoreControlState
        {
            private readonly HintStoreControl _hintStoreControl;

            public StateExit(HintStoreControl hintStoreControl)
            {
                _hintStoreControl = hintStoreControl;
            }

            public void Activate(object obj)
            {
                _hintStoreControl._hintStoreView.Screen.Exit(true, true);
            }

            public void Deactivate()
            {
            }

            public void HandleInput()
            {
            }
        }

        /// <summary>
        /// The starting state, which waits until the screen is on the stack before it checks the
        /// network or touches billing.
        /// </summary>
        private class StateInit : IHintStoreControlState
        {
            private readonly HintStoreControl _hintStoreControl;

            public StateInit(HintStoreControl hintStoreControl)
            {
                _hintStoreControl = hintStoreControl;
            }

            public void Activate(object obj)
            {
                // The handler is attached here and removed both in Deactivate and in the handler
                // itself.
                _hintStoreControl._hintStoreView.Screen.AddedToScreenStack += AddedToScreenStack;
            }

            public void Deactivate()
            {
                _hintStoreControl._hintStoreView.Screen.AddedToScreenStack -= AddedToScreenStack;
            }

            public void HandleInput()
            {
            }

            /// <summary>
            /// It unsubscribes first so it runs only once, even if the screen is added to the stack
            /// again.
            /// </summary>
            private void AddedToScreenStack(object sender, EventArgs e)
            {
                _hintStoreControl._hintStoreView.Screen.AddedToScreenStack -= AddedToScreenStack;

                // A screen removed before it was ever added gets no network check and no
                // transition.
                if (_hintStoreControl._isDisposed) return;

                // With no network the store closes at once, without trying to connect to billing.
                if (!_hintStoreControl._wordEngine.NetworkHelper.GetIsNetworkAvailable())
                {
                    MessageBox.Show(GlobalEngine.VarStorageUtils.Consts.Get<String>("NoInternetMsg"), MessageBoxButtons.Ok);
                    _hintStoreControl._stateManager.SetState(_hintStoreControl._stateExit);
                }
                else _hintStoreControl._stateManager.SetState(_hintStoreControl._stateRetrieving);
            }
        }

        /// <summary>
        /// Runs one buy for the pack chosen in StateAwaitingInput and then exits or returns to the
        /// list.
        /// </summary>
        private class StatePurchasing : IHintStoreControlState
        {
            private readonly HintStoreControl _hintStoreControl;
            private HintBuyRequestEventArgs _hintBuyRequest;

            public StatePurchasing(HintStoreControl hintStoreControl)
            {
                _hintStoreControl = hintStoreControl;
            }

            public void Activate(object obj)
            {
                // Unlike StateRetrieving, this connect runs inline inside Activate, so its failure
                // is handled before any request is sent.
                var connectResult = _hintStoreControl._gameStore.Connect();

                if (connectResult == StoreConnectResult.Success)
                {
                    // The request is stored only after the connection succeeds, and it always
                    // comes from BuyHintRequested.
                    _hintBuyRequest = (HintBuyRequestEventArgs)obj;

                    // The selected item's Id is sent as the product ID of the Buy request.
                    var id = _hintBuyRequest.SelectedItem.Id;
                    // Each request takes the next value of the shared static RequestId.
                    _hintStoreControl._gameStore.BillingService.SendRequest<Response>(new Buy(id, GameStore.RequestId++, "inapp", ""))
                                                           .ContinueWith(r =>
                                                                                {
                                                                                    // Response code 7 is treated like success: the item
                                                                                    // is already owned, so consuming purchases still
                                                                                    // delivers the hints.
                                                                                    if (r.Result.Success || r.Result.ResponseCode == 7)
                                                                                    {
                                                                                        // Hints reach the player only through this consume
                                                                                        // step. A purchase that succeeded but was not
                                                                                        // consumed can be picked up later with Restore
                                                                                        // Purchases.
                                                                                        var consumeResult = _hintStoreControl._gameStore.ConsumeAllPurchases();
                                                                                        // When purchases were consumed but no hints were
                                                                                        // added, the user is told to use Restore Purchases
                                                                                        // instead of being sent out.
                                                                                        if (consumeResult.HintsAdded > 0)
                                                                                        {
                                                                                            // The message is queued in MsgCache instead of shown
                                                                                            // here, because the screen is about to exit.
                                                                                            MsgCache.Instance.AddMsg(GameStoreBase.GetHintsAddedMsg(
                                                                                                consumeResult.HintsAdded));

                                                                                            // On this path the queued message and the exit
                                                                                            // happen together, so the store closes only when
                                                                                            // hints were actually credited.
                                                                                            _hintStoreControl._stateManager.SetState(_hintStoreControl._stateExit);
                                                                                        }
                                                                                        else
                                                                                        {
                                                                                            MessageBox.Show(
                                                                                                "Store connection error. If you purchased an item, select 'Restore Purchases'.",
                                                                                                MessageBoxButtons.Ok);
                                                                                            // Returning to the list reattaches the buttons, so
                                                                                            // the user can retry or press Restore Purchases.
                                                                                            _hintStoreControl._stateManager.SetState(
                                                                                                _hintStoreControl._stateAwaitingInput);
                                                                                        }

                                                                                    }
                                                                                    else
                                                                                    {
                                                                                        // A -1005 response is the user cancelling, so it
                                                                                        // goes back to the list without an error message.
                                                                                        if (r.Result.ResponseCode != -1005)
                                                                                        {                   //User cancelled
                                                                                            MessageBox.Show("Processing Error. Please try again later.",
                                                                                                            MessageBoxButtons.Ok);
                                                                                        }
                                                                                        // Both a cancel and any other failure code end here,
                                                                                        // back on the list; only the message differs.
                                                                                        _hintStoreControl._stateManager.SetState(_hintStoreControl._stateAwaitingInput);
                                                                                    }
                                                                                });
                }
                else
                {
                    // A failed connect means no request was sent, so the store closes after the
                    // status message.
                    MessageBox.Show(GameStore.GetStatusMsg(connectResult), MessageBoxButtons.Ok);
                    _hintStoreControl._stateManager.SetState(_hintStoreControl._stateExit);
                }
            }

            public void Deactivate()
            {
            }

            public void HandleInput()
            {
            }
        }

        /// <summary>
        /// Fetches pack details while the cancel button stays live, then fills the view or closes
        /// the store.
        /// </summary>
        private class StateRetrieving : IHintStoreControlState
        {
            private readonly HintStoreControl _hintStoreControl;
            /// <summary>
            /// Set by cancel or by screen removal and never cleared. StateInit is the only place
            /// that switches to this state, and its handler runs once, so the flag covers one
            /// retrieval.
            /// </summary>
            private bool _retrievalCancelled;
            private AsyncAction _asyncConnect;
            /// <summary>
            /// Continuations given this scheduler run on the thread whose context was captured in
            /// the constructor.
            /// </summary>
            private TaskScheduler _syncContextTaskScheduler;

            public StateRetrieving(HintStoreControl hintStoreControl)
            {
                _hintStoreControl = hintStoreControl;
                _hintStoreControl._hintStoreView.Screen.RemovedFromScreenStack += OnRemovedFromScreenStack;

                // This must be built on the UI thread: the price callback below runs on this
                // scheduler so it can update the view.
                _syncContextTaskScheduler = TaskScheduler.FromCurrentSynchronizationContext();
            }

            public void Activate(object obj)
            {
                _hintStoreControl._hintStoreView.CancelRetrievalInvoked += OnCancelRetrievalInvoked;

                // A new AsyncAction is made on each Activate, and the store connect runs inside
                // it, so Activate returns while HandleInput keeps passing input to the view.
                _asyncConnect = new AsyncAction(() => _hintStoreControl._gameStore.Connect());
                _asyncConnect.Completed += delegate(object sender, MethodCompletedEventArgs args)
                {
                    // The async connect can finish after the user cancels or the screen goes away,
                    // so every branch checks _retrievalCancelled first.
                    if (args.Status == ResultStatus.Ok && _hintStoreControl._gameStore.BillingService.Connected && !_retrievalCancelled)
                    {
                        // All known SKUs go in a single GetSkuDetails request, which takes its own
                        // RequestId from the same counter as Buy.
                        var skus = GameStore.GetSkus();

                        Task<GetSkuDetailsResponse> taskResult = _hintStoreControl._gameStore.BillingService.SendRequest<GetSkuDetailsResponse>(
                            new GetSkuDetails("inapp", GameStore.RequestId++, skus));

                        taskResult.ContinueWith(t =>
                        {
                            // An empty detail list is treated the same as a failed connection, and
                            // the store closes.
                            if (t.Result.Success && t.Result.Details.Count > 0 && !_retrievalCancelled)
                            {
                                // One entry is built per detail the store returns, in the order
                                // the store returns them.
                                var hintUnitData = new List<HintUnitData>();
                                foreach (var skuDetail in t.Result.Details)
                                {
                                    // The hint count comes from the SKU, and the price string
                                    // comes from the store unchanged.
                                    hintUnitData.Add(new HintUnitData(skuDetail.Sku, GameStore.GetHintCount(skuDetail.Sku), skuDetail.Price));
                                }

                                // The list is filled before the switch, so the buttons that
                                // StateAwaitingInput attaches act on loaded items.
                                _hintStoreControl._hintStoreView.SetItems(hintUnitData);

                                _hintStoreControl._stateManager.SetState(_hintStoreControl._stateAwaitingInput);
                            }
                            else if (!_retrievalCancelled)
                            {
                                MessageBox.Show(GameStore.GetStatusMsg(StoreConnectResult.NoConnection), MessageBoxButtons.Ok);
                                _hintStoreControl._stateManager.SetState(_hintStoreControl._stateExit);
                            }
                        }, _syncContextTaskScheduler);
                    }
                    else if (!_retrievalCancelled)
                    {
                        // This branch covers a connect that did not finish Ok as well as one that
                        // finished Ok with BillingService still not connected; both are shown as
                        // NoConnection.
                        MessageBox.Show(GameStore.GetStatusMsg(StoreConnectResult.NoConnection), MessageBoxButtons.Ok);
                        _hintStoreControl._stateManager.SetState(_hintStoreControl._stateExit);
                    }
                };

                // Activate returns right after starting the connect; the Completed handler above
                // decides the next state.
                _asyncConnect.Begin(null);
            }

            public void Deactivate()
            {
                // Only the cancel handler is detached here; the RemovedFromScreenStack handler
                // stays until the screen is removed.
                _hintStoreControl._hintStoreView.CancelRetrievalInvoked -= OnCancelRetrievalInvoked;
            }

            public void HandleInput()
            {
                _hintStoreControl._hintStoreView.HandleInput();
            }

            /// <summary>
            /// The flag is set before Cancel, so a connect that still completes is ignored.
            /// </summary>
            private void OnCancelRetrievalInvoked(object sender, EventArgs eventArgs)
            {
                _retrievalCancelled = true;

                // Cancel is asked for after the flag is set, so the outcome stays ignored even if
                // the connect still completes.
                if (_asyncConnect != null) _asyncConnect.Cancel();
                SoundManager.Instance.PlayEffect(_hintStoreControl._click);
                _hintStoreControl._stateManager.SetState(_hintStoreControl._stateExit);
            }

            /// <summary>
            /// Removal from the stack marks the retrieval as cancelled, so late results do not show
            /// dialogs or change state on a screen that is gone.
            /// </summary>
            private void OnRemovedFromScreenStack(object sender, EventArgs eventArgs)
            {
                // Detaching first means the handler runs at most once for this state object.
                _hintStoreControl._hintStoreView.Screen.RemovedFromScreenStack -= OnRemovedFromScreenStack;
                _retrievalCancelled = true;
            }
        }
    }
}
