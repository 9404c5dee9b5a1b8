// Stand-in for the Voxel Busters native plug-in (VoxelBusters.NativePlugins): local
// notifications, billing and rate my app, written from the game's calls. No store is reached:
// billing answers with the products asked for, and a purchase is unpaid (FAILED) unless a test's
// own call sets PaidForTest. The settings come from the game's NPSettings.json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace VoxelBusters.NativePlugins
{
    public static class NPBinding
    {
        public static NotificationService NotificationService = new NotificationService();
        public static Billing Billing = new Billing();
        public static Utility Utility = new Utility();
    }

    public class NotificationService : UnityEngine.Object
    {
        public List<CrossPlatformNotification> Pending = new List<CrossPlatformNotification>();

        public void CancelAllLocalNotification()
        {
            Console.WriteLine("Notifications cancelled: " + Pending.Count);
            Pending.Clear();
        }

        public void ScheduleLocalNotification(CrossPlatformNotification notification)
        {
            Pending.Add(notification);
            Console.WriteLine("Notification scheduled for " + notification.FireDate + ": " + notification.AlertBody);
        }
    }

    public class Billing : UnityEngine.Object
    {
        public static event Action<IList, string> BillingProductsRequestFinishedEvent;
        public static event Action<IList> TransactionFinishedEvent;

        /// <summary>Only a test's own call sets this; the store stand-in is unpaid otherwise.</summary>
        public static bool PaidForTest;

        public void RequestForBillingProducts(List<BillingProduct> products)
        {
            Console.WriteLine("Billing products requested: " + products.Count);
            BillingProductsRequestFinishedEvent?.Invoke(products, null);
        }

        public void BuyProduct(string productIdentifier)
        {
            var transaction = new BillingTransaction
            {
                ProductIdentifier = productIdentifier,
                TransactionDateUTC = DateTime.UtcNow,
                TransactionDateLocal = DateTime.Now,
                TransactionState = PaidForTest ? eBillingTransactionState.PURCHASED : eBillingTransactionState.FAILED,
                VerificationState = PaidForTest ? eBillingTransactionVerificationState.SUCCESS : eBillingTransactionVerificationState.NOT_CHECKED,
                Error = PaidForTest ? null : "Not paid",
            };
            Console.WriteLine("Billing buy " + productIdentifier + ": " + transaction.TransactionState);
            TransactionFinishedEvent?.Invoke(new List<BillingTransaction> { transaction });
        }
    }

    public class BillingProduct
    {
        public string ProductIdentifier;
        public string LocalizedPrice;
        public override string ToString() => ProductIdentifier + " " + LocalizedPrice;
    }

    public enum eBillingTransactionState { PURCHASED, FAILED, RESTORED }

    public enum eBillingTransactionVerificationState { NOT_CHECKED, SUCCESS, FAILED }

    public class BillingTransaction
    {
        public string ProductIdentifier, TransactionIdentifier, TransactionReceipt, Error, RawPurchaseData;
        public DateTime TransactionDateUTC, TransactionDateLocal;
        public eBillingTransactionState TransactionState;
        public eBillingTransactionVerificationState VerificationState;
    }

    public class Utility : UnityEngine.Object
    {
        public RateMyApp RateMyApp = new RateMyApp();
    }

    public class RateMyApp
    {
        public void AskForReviewNow() => Console.WriteLine("Rate my app: review asked for");
    }

    public class CrossPlatformNotification
    {
        public string AlertBody;
        public DateTime FireDate;
        public IDictionary UserInfo;
        public iOSSpecificProperties iOSProperties;
        public AndroidSpecificProperties AndroidProperties;

        public class iOSSpecificProperties
        {
            public bool HasAction;
            public string AlertAction;
        }

        public class AndroidSpecificProperties
        {
            public string ContentTitle, TickerText;
        }
    }

    /// <summary>Reads the game's plug-in settings from NPSettings.json beside the program.</summary>
    public static class NPSettings
    {
        static Settings loaded;

        public static BillingSettings Billing => Loaded.Billing;
        public static UtilitySettings Utility => Loaded.Utility;

        static Settings Loaded => loaded ??= JsonSerializer.Deserialize<Settings>(
            File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "NPSettings.json")), new JsonSerializerOptions { IncludeFields = true });

        class Settings
        {
            public BillingSettings Billing;
            public UtilitySettings Utility;
        }

        public class BillingSettings
        {
            public List<BillingProduct> Products;
        }

        public class UtilitySettings
        {
            public RateMyAppSettings RateMyApp;
        }

        public class RateMyAppSettings
        {
            public bool IsEnabled;
        }
    }
}
