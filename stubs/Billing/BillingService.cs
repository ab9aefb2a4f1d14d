// Stand-in for the Play in-app billing service. It connects at once and says purchases are
// supported; it knows the five hint packs and their prices. Buying never takes money: a Buy
// always answers unpaid (response code 6, an error). It holds no purchases unless a test's own
// call to AddPurchase adds one; ConsumePurchase removes a held purchase and succeeds.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;

namespace play.billing.v3
{
    public interface IPlayListener
    {
        void Connected();
        void Disconnected();
    }

    public class BillingService : Java.Lang.Object
    {
        private static readonly Dictionary<string, string> Products = new Dictionary<string, string>
        {
            { "hints_extra_small", "$0.99" },
            { "hints_small", "$1.99" },
            { "hints_medium", "$3.99" },
            { "hints_large", "$7.99" },
            { "hints_extra_large", "$12.99" }
        };

        private readonly IPlayListener _listener;
        private readonly List<Purchase> _purchases = new List<Purchase>();

        public bool Connected { get; private set; }
        public bool PurchasesSupported { get; private set; }
        public Inventory CurrentInventory { get; set; }

        public BillingService(Activity activity, IPlayListener listener, string appKey)
        {
            _listener = listener;
            CurrentInventory = new Inventory();
        }

        public Task<bool> Connect()
        {
            if (!Connected)
            {
                Connected = true;
                PurchasesSupported = true;
                // The listener is told of the connection before Connect returns. An Android
                // service connection reports it later, on the main thread.
                _listener.Connected();
            }
            return Task.FromResult(true);
        }

        public Task<T> SendRequest<T>(BillingRequest<T> request) where T : Response
        {
            return Task.FromResult(request.Answer(this));
        }

        /// <summary>
        /// No activity result belongs to this stand-in, since it starts no purchase screen.
        /// </summary>
        public bool HandleActivityResult(int requestCode, int resultCode, Intent data)
        {
            return false;
        }

        /// <summary>
        /// For a test's own use only: the store now holds a purchase of this pack.
        /// </summary>
        public void AddPurchase(string sku)
        {
            lock (_purchases) _purchases.Add(new Purchase { Sku = sku });
        }

        internal List<Purchase> HeldPurchases()
        {
            lock (_purchases) return new List<Purchase>(_purchases);
        }

        internal bool Consume(Purchase purchase)
        {
            lock (_purchases) return _purchases.Remove(purchase);
        }

        internal List<SkuDetail> Details(IEnumerable<string> skus)
        {
            return skus.Where(Products.ContainsKey).Select(sku => new SkuDetail { Sku = sku, Price = Products[sku] }).ToList();
        }
    }

    public class Inventory
    {
        /// <summary>
        /// The stand-in keeps no inventory apart from its held purchases.
        /// </summary>
        public void ErasePurchase(string sku)
        {
        }
    }

    public class Response
    {
        public int ResponseCode;

        public bool Success
        {
            get { return ResponseCode == 0; }
        }
    }

    public class GetPurchasesResponse : Response
    {
        public List<Purchase> PurchasedItems = new List<Purchase>();
    }

    public class GetSkuDetailsResponse : Response
    {
        public List<SkuDetail> Details = new List<SkuDetail>();
    }

    public class Purchase
    {
        public string Sku;
    }

    public class SkuDetail
    {
        public string Sku;
        public string Price;
    }

    public abstract class BillingRequest<T> where T : Response
    {
        protected BillingRequest(int requestId)
        {
            RequestId = requestId;
        }

        public int RequestId { get; private set; }

        internal abstract T Answer(BillingService service);
    }

    public class Buy : BillingRequest<Response>
    {
        public Buy(string sku, int requestId, string itemType = "inapp", string extraData = "") : base(requestId)
        {
        }

        internal override Response Answer(BillingService service)
        {
            return new Response { ResponseCode = 6 };
        }
    }

    public class GetPurchases : BillingRequest<GetPurchasesResponse>
    {
        public GetPurchases(string itemType, int requestId) : base(requestId)
        {
        }

        internal override GetPurchasesResponse Answer(BillingService service)
        {
            return new GetPurchasesResponse { PurchasedItems = service.HeldPurchases() };
        }
    }

    public class ConsumePurchase : BillingRequest<Response>
    {
        private readonly Purchase _item;

        public ConsumePurchase(Purchase item, int requestId) : base(requestId)
        {
            _item = item;
        }

        internal override Response Answer(BillingService service)
        {
            // In Play billing, code 8 means the item is not owned. Purchase keeps default
            // reference equality, so only an object taken from GetPurchases is removed; a new
            // Purchase with the same Sku gets 8.
            return new Response { ResponseCode = service.Consume(_item) ? 0 : 8 };
        }
    }

    public class GetSkuDetails : BillingRequest<GetSkuDetailsResponse>
    {
        private readonly List<string> _skus;

        public GetSkuDetails(string itemType, int requestId, List<string> SKUs) : base(requestId)
        {
            _skus = SKUs;
        }

        internal override GetSkuDetailsResponse Answer(BillingService service)
        {
            return new GetSkuDetailsResponse { Details = service.Details(_skus) };
        }
    }

    public partial class Resource
    {
        public partial class String
        {
            public static int ApplicationName;
            public static int Hello;
        }
    }
}
