/*
 * Sells hint packs through an in-app billing service and credits the bought hints to the player.
 * Connect blocks until the billing service connects, then reports whether purchases are supported.
 * ConsumeAllPurchases runs Connect first, fetches the owned in-app items, and consumes each one
 * whose SKU maps to a hint count. After each successful consume it adds the hints, removes the
 * item from the service's inventory and marks the settings as having a purchase. The static
 * RequestId counter numbers every billing request across all instances.
 */
using System;
using System.Collections.Generic;
using FourWordsLibrary.GameUtils;
using FourWordsLibrary.Utils;
using play.billing.v3;

namespace FourWordsAndroid.Utils
{
    public class GameStore : GameStoreBase
    {
        /// <summary>
        /// Shared by all instances, so requests from any GameStore get distinct, increasing ids;
        /// each request takes the current value and then increments it.
        /// </summary>
        public static int RequestId { get; set; }
        public BillingService BillingService { get; private set; }
        readonly SettingsStorage _settingsStorage;
        readonly HintManager _hintManager;
        public override bool IsEnabled
        {
            // False both when no billing service was given and when the service reports purchases
            // as unsupported.
            get { return BillingService != null && BillingService.PurchasesSupported; }
        }

        public GameStore(BillingService billingService, HintManager hintManager, SettingsStorage settingsStorage) :
            base()
        {
            _hintManager = hintManager;
            _settingsStorage = settingsStorage;
            this.BillingService = billingService;           
        }

        public StoreConnectResult Connect()
        {
            // Reading Result blocks the calling thread until the connection attempt finishes.
            var result = BillingService.Connect().Result;
            if (!result)
            {
                return StoreConnectResult.NoConnection;
            }
            // A failed connection is reported before the support check, so NotSupported means the
            // connection itself worked.
            if (!BillingService.PurchasesSupported)
            {
                return StoreConnectResult.NotSupported;
            }
            return StoreConnectResult.Success;
        }

        public static string GetStatusMsg(StoreConnectResult storeConnectResult)
        {
            // Success yields no message; any value outside the three listed ones throws.
            switch (storeConnectResult)
            {
                case StoreConnectResult.Success:
                    return string.Empty;
                case StoreConnectResult.NoConnection:
                    return "Could not connect to store. Please try again later.";
                case StoreConnectResult.NotSupported:
                    return "In-app purchases are not supported on this market version. Please update app market.";
                default:
                    throw new ArgumentOutOfRangeException("storeConnectResult");
            }
        }

        public ConsumeResult ConsumeAllPurchases()
        {
            if (Connect() == StoreConnectResult.Success)
            {
                var getPurchasesResult =
                    BillingService.SendRequest<GetPurchasesResponse>(new GetPurchases("inapp", GameStore.RequestId++)).
                        Result;
                if (getPurchasesResult != null)
                {
                    var hintsObtained = 0;
                    foreach (var purchase in getPurchasesResult.PurchasedItems)
                    {
                        var hintCount = GetHintCount(purchase.Sku);
                        // SKUs outside the hint table give 0 and are left unconsumed.
                        if (hintCount > 0)
                        {
                            var response =
                                BillingService.SendRequest<Response>(new ConsumePurchase(purchase, GameStore.RequestId++))
                                              .Result;
                            // Hints are credited only after the store confirms the consume; an
                            // item whose consume fails stays owned and is found again on the next
                            // call.
                            if (response.Success)
                            {
                                // Give hints to user
                                _hintManager.AddHints(hintCount);
                                // For example, consuming hints_small and hints_medium adds 16 + 40
                                // = 56 to the total.
                                hintsObtained += hintCount;
                                BillingService.CurrentInventory.ErasePurchase(purchase.Sku);
                                if (!_settingsStorage.UserMadeIAP)
                                {
                                    _settingsStorage.UserMadeIAP = true;
                                }
                                
                            }
                        }
                    }
                    // Returns the total even when it is 0, for example when nothing is owned.
                    return new ConsumeResult(hintsObtained);
                }
                else
                {
                    // A missing purchase list is reported the same way as a failed connection.
                    return new ConsumeResult(StoreConnectResult.NoConnection);
                }
            }
            else
            {
                return new ConsumeResult(StoreConnectResult.NoConnection);
            }
        }

        /// <summary>
        /// The keys match the five SKUs in GetSkus; any other string, null included, gives 0.
        /// </summary>
        public static int GetHintCount(string sku)
        {
            switch (sku)
            {
                case "hints_extra_small":
                    return 6;
                case "hints_small":
                    return 16;
                case "hints_medium":
                    return 40;
                case "hints_large":
                    return 100;
                case "hints_extra_large":
                    return 200;
                default:
                    return 0;
            }
        }

        public static List<string> GetSkus()
        {
            var ids = new List<string>();
            ids.Add("hints_extra_small");
            ids.Add("hints_small");
            ids.Add("hints_medium");
            ids.Add("hints_large");
            ids.Add("hints_extra_large");
            return ids;
        }
    }

    public enum StoreConnectResult
    {
        Success,
        NoConnection,
        NotSupported
    }
}
