/*
 * Globals keeps the game's state in static fields: the current run (level, lives, right and wrong
 * answers, golden bananas, key flags) and lifetime counters. A single lazily created instance owns
 * the store product list and the native plugin callbacks. GetInstance is the entry point: its
 * first call loads the save file, counts a session, schedules a reminder notification one day
 * ahead and asks the store for products. Save copies seven fields into PlayerData (session, game
 * and win counts, the level 5 and 10 flags, help count and life-extender expiry), while the rest
 * live only in memory and StartOver resets them. Every purchase path ends in ProductPurchased, and
 * PlayerDataBinder limits what Load will deserialize to PlayerData.
 */
using UnityEngine;
using System.Collections;
using VoxelBusters.NativePlugins;
using System.Collections.Generic;
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public class Globals
{
    /// <summary>
    /// When true, BuyProductExt grants the purchase reward right after starting the store purchase,
    /// without waiting for the store callback.
    /// </summary>
    public static bool DEBUG_MODE;
    /// <summary>
    /// The level that atLevel starts at and that StartOver returns to.
    /// </summary>
    private static int START_LEVEL = 1;

    public static bool GL_MODE;
    /// <summary>
    /// Change it through SetLevelNum so that reaching level 5 or 10 records and saves the matching
    /// flag.
    /// </summary>
    public static int atLevel = START_LEVEL;
    public static int lives = 3;

    /// <summary>
    /// Stays null until the store answers the product request in
    /// BillingProductsRequestFinishedEvent.
    /// </summary>
    public static string localPrice;

    public static int flappyScore = 1;

    public static int extraLife;

    /// <summary>
    /// Only a Load that fully reads a save file clears this flag.
    /// </summary>
    public static bool firstTime = true;

    public static bool continueGame;
    public static bool wonGlGame;
    public static bool lostGlGame;

    public static bool continueGameNext;
    public static bool continueGameHelper;

    /// <summary>
    /// Created once by GetInstance, and the static purchase methods go through it, so GetInstance
    /// must have run before BuyProductExt.
    /// </summary>
    private static Globals instance;

    public static int skippedIndex;

    public static int numWrong;
    public static int numRight;
    public static int goldenBananas;
    public static int flappyScoreNow;
    public static int totalWins;
    public static bool passedLevel5;
    public static bool passedLevel10;

    public static int totalSessions;
    public static int totalGames;

    public static bool offeredVideoAd;

    private int m_productIter;
    /// <summary>
    /// Taken from the plugin's billing settings; BuyProduct always buys the entry at index 0.
    /// </summary>
    private List<BillingProduct> m_products;

    public static bool bananaKey1Found;
    public static bool bananaKey2Found;
    public static bool bananaKey3Found;

    public static int helpCount;

    /// <summary>
    /// Holds an absolute moment in GetRealTime seconds at which the extender ends, not a remaining
    /// duration; it is 0 until a purchase or a loaded save sets it.
    /// </summary>
    public static double lifeExtenderTimeLeft;

    public static bool isFGLLoading;

    /// <summary>
    /// The first call also runs Load, which bumps totalSessions and saves, and then registers
    /// notifications and billing; later calls only return the existing object.
    /// </summary>
    public static Globals GetInstance()
    {
        if (instance == null)
        {
            instance = new Globals();

            AnalyticsHelper.GetInstance ();
            //Is this the first time we're playing?
            Load();

            instance.SetupNotifications();
            instance.SetupIAPs();
        }

        return instance;
    }


    /// <summary>
    /// Returns seconds elapsed since a fixed UTC instant as a double, the same scale
    /// ProductPurchased uses for lifeExtenderTimeLeft.
    /// </summary>
    public static double GetRealTime()
    {
        DateTime epoch = new DateTime(1970, 1, 1, 8, 0, 0, DateTimeKind.Utc);
        return (DateTime.UtcNow - epoch).TotalSeconds;
    }

    /// <summary>
    /// Cancelling everything first leaves exactly one pending reminder, so each launch pushes the
    /// reminder to 24 * 60 * 60 = 86400 seconds after that launch.
    /// </summary>
    public void SetupNotifications()
    {
        if (NPBinding.NotificationService)
        {
            NPBinding.NotificationService.CancelAllLocalNotification();
            NPBinding.NotificationService.ScheduleLocalNotification(CreateNotification(24 * 60 * 60));

        }
    }

    /// <summary>
    /// Handlers are attached before RequestProducts so the asynchronous product result cannot
    /// arrive unheard.
    /// </summary>
    public void SetupIAPs()
    {
        m_products		=	NPSettings.Billing.Products;

        // Add product registration and store listeners before making functionalty specific requests
        Billing.BillingProductsRequestFinishedEvent   	+=	BillingProductsRequestFinishedEvent;
        Billing.TransactionFinishedEvent              +=  TransactionFinishedEvent;

        RequestProducts();
    }

    /// <summary>
    /// The product list comes back later through BillingProductsRequestFinishedEvent, and nothing
    /// is requested when the billing service is absent.
    /// </summary>
    public void RequestProducts()
    {
        if(NPBinding.Billing)
            NPBinding.Billing.RequestForBillingProducts(m_products);
    }

    /// <summary>
    /// Static wrapper for UI code; the real reward normally arrives through
    /// TransactionFinishedEvent once the store reports a verified purchase.
    /// </summary>
    public static void BuyProductExt()
    {
        AnalyticsHelper.LogEvent ("Buy Goodies Pressed");
        instance.BuyProduct();
        if (DEBUG_MODE)
        {
            instance.ProductPurchased();
        }
    }

    /// <summary>
    /// Sets the expiry one day from now instead of adding to what is left, so with GetRealTime at
    /// 1000 the value becomes 1000 + 86400 = 87400 even if time remained.
    /// </summary>
    public void ProductPurchased()
    {
        AnalyticsHelper.LogEvent ("Successful Purchase LE");
        lifeExtenderTimeLeft = GetRealTime() + (24 * 60 * 60);
        Save();
    }

    /// <summary>
    /// Requires m_products to hold at least one product, since index 0 is read directly.
    /// </summary>
    private void BuyProduct()
    {
        NPBinding.Billing.BuyProduct(m_products[ 0 ].ProductIdentifier);
    }


    /// <summary>
    /// Resets only per-run state and counts one more game; totalWins, totalSessions and the level 5
    /// and 10 flags carry over.
    /// </summary>
    public static void StartOver()
    {
        // Level 1 is neither 5 nor 10, so this call never touches the passed-level flags.
        SetLevelNum(START_LEVEL);
        SetNumWrong(0);
        SetLives(3);
        numRight = 0;
        SetGoldenBananas(0);
        bananaKey1Found = false;
        bananaKey2Found = false;
        bananaKey3Found = false;
        offeredVideoAd = false;
        helpCount = 0;

        ++totalGames;
        wonGlGame = false;
        lostGlGame = false;

        Save();
    }

    public static void ShowAd()
    {
        AdsorbAds.LoadNeutralAd("Unlock untimed mode","Watch an offer in a minute or less and unlock untimed mode!", false);
    }

    /// <summary>
    /// Writes to gameInfo.dat under Application.persistentDataPath, opening the file if it exists
    /// and creating it otherwise, then serializes from the start of the stream.
    /// </summary>
    public static void Save ()
    {
        BinaryFormatter bf = new BinaryFormatter ();
        FileStream file = null;
        if (File.Exists (Application.persistentDataPath + "/gameInfo.dat")) {
            file = File.Open (Application.persistentDataPath + "/gameInfo.dat", FileMode.Open);
        } else {
            file = File.Open (Application.persistentDataPath + "/gameInfo.dat", FileMode.Create);
        }
        PlayerData data = new PlayerData ();
        data.lifeExtenderTimeLeft = lifeExtenderTimeLeft;
        data.totalSessions = totalSessions;
        data.totalGames = totalGames;
        data.passedLevel5 = passedLevel5;
        data.passedLevel10 = passedLevel10;
        data.totalWins = totalWins;
        data.helpCount = helpCount;
        // The stream carries PlayerData's type name, which PlayerDataBinder checks when Load reads
        // it back.
        bf.Serialize (file, data);
        file.Close ();
    }

    /// <summary>
    /// firstTime stays true only when no readable save file exists. The Save at the end writes the
    /// file, so the next launch counts as a returning player.
    /// </summary>
    public static void Load ()
    {
        // With no file, the fields keep their defaults and firstTime stays true.
        if (File.Exists (Application.persistentDataPath + "/gameInfo.dat")) {
            BinaryFormatter bf = new BinaryFormatter ();
            // Restricts deserialization to PlayerData; any other type in the stream throws
            // SerializationException, which the catch below absorbs.
            bf.Binder = new PlayerDataBinder ();
            FileStream file = File.Open (Application.persistentDataPath + "/gameInfo.dat", FileMode.Open);
            try {
                PlayerData data = (PlayerData)bf.Deserialize (file);

                lifeExtenderTimeLeft = data.lifeExtenderTimeLeft;
                totalSessions = data.totalSessions;
                totalGames = data.totalGames;
                totalWins = data.totalWins;
                passedLevel5 = data.passedLevel5;
                passedLevel10 = data.passedLevel10;
                helpCount = data.helpCount;
                // Runs only after every field was read, so a failed read leaves firstTime true.
                firstTime = false;
            } catch (SerializationException) {
                // A corrupt, truncated or foreign save is read as none, and the Save below replaces it.
            } finally {
                file.Close ();
            }
        }

        // Counted on every load, including the very first, so a fresh install saves totalSessions
        // as 1.
        totalSessions++;
        Save ();
    }


    /// <summary>
    /// Asks only when RateMyApp is enabled in the plugin settings.
    /// </summary>
    public static void Rate()
    {
        if (NPSettings.Utility.RateMyApp.IsEnabled) {
            NPBinding.Utility.RateMyApp.AskForReviewNow ();
        }
    }

    /// <summary>
    /// Increments and saves at once, so a win counts even if the app closes right after.
    /// </summary>
    public static void WonGame()
    {
        AnalyticsHelper.LogEvent ("Won!");
        totalWins++;
        Save ();
    }

    public static void SetContinueGame(bool cont)
    {
        continueGame = cont;
    }

    public static bool GetContinueGame()
    {
        return continueGame;
    }

    public static void SetContinueGameNext(bool cont)
    {
        continueGameNext = cont;
    }

    public static bool GetContinueGameNext()
    {
        return continueGameNext;
    }

    public static void SetContinueGameHelper(bool cont)
    {
        continueGameHelper = cont;
    }

    public static bool GetContinueGameHelper()
    {
        return continueGameHelper;
    }

    /// <summary>
    /// The flags are set and saved only on the first arrival: SetLevelNum(5) with passedLevel5
    /// false sets it and saves, while a later SetLevelNum(5) does neither.
    /// </summary>
    public static void SetLevelNum(int num)
    {
        atLevel = num;
        if (atLevel == 5 && !passedLevel5) {
            Debug.Log ("At level 5");
            passedLevel5 = true;
            Save ();
        }
        if (atLevel == 10 && !passedLevel10) {
            Debug.Log ("At level 10");
            passedLevel10 = true;
            Save ();
        }
    }

    public static int GetLevelNum()
    {
        return atLevel;
    }

    public static void SetLives(int num)
    {
        lives = num;
    }

    public static int GetLives()
    {
        return lives;
    }

    public static void SetSkippedIndex(int num)
    {
        skippedIndex = num;
    }

    public static int GetSkippedIndex()
    {
        return skippedIndex;
    }

    /// <summary>
    /// The right and wrong counters live only in memory and are never saved.
    /// </summary>
    public static void IncrementNumWrong()
    {
        numWrong += 1;
    }

    public static void IncrementNumRight()
    {
        numRight += 1;
    }

    public static void SetNumWrong(int num)
    {
        numWrong = num;
    }

    public static int GetNumWrong()
    {
        return numWrong;
    }

    public static void SetNumWRight(int num)
    {
        numRight = num;
    }

    public static int GetNumRight()
    {
        return numRight;
    }

    public static void SetFlappyScore(int num)
    {
        flappyScore = num;
    }

    public static int GetFlappyScore()
    {
        return flappyScore;
    }

    public static int GetGoldenBananas()
    {
        return goldenBananas;
    }

    public static void SetGoldenBananas(int num)
    {
        goldenBananas = num;
    }

    /// <summary>
    /// UnityEngine.Random.Range with int bounds excludes the upper bound, giving 0 to 8, so each of
    /// the nine cases can be picked and the body set above is always replaced.
    /// </summary>
    private CrossPlatformNotification CreateNotification(long _fireAfterSec)
    {
        int whichNotification = UnityEngine.Random.Range(0, 9);
        string alertBodyString = "What the FAIL is going on?";
        string title = "Fail Well?";
        string ticker = "It's always a good time to fail.";
        switch(whichNotification)
        {
            case 0:
            {
                alertBodyString = "Shut UP and Tune IN!!!!";
                break;
            }
            case 1:
            {
                alertBodyString = "Fail Have You Been All My Life?";

                break;
            }
            case 2:
            {
                alertBodyString = "Summer Spring Winter FAIL!";

                break;
            }
            case 3:
            {
                    alertBodyString = "A+ Student, FAIL- Player";

                    break;
            }
            case 4:
            {
                alertBodyString = "Fail again. Fail better. Fail harder.";

                break;
            }
            case 5:
            {
                alertBodyString = "Dare to FAIL or fail to dare.";

                break;
            }
            case 6:
            {
                alertBodyString = "Failure is the condiment that gives success its flavor.";

                break;
            }
            case 7:
            {
                alertBodyString = "You know you wanna.. Shut the FAIL up!";

                break;
            }
            case 8:
            {
                alertBodyString = "Are you DTF (Down to FAIL)?";

                break;
            }

        }
        // The chosen body also travels in the notification's user info under the key "data".
        IDictionary userInfo                                    =   new Dictionary<string, string>();
        userInfo["data"]                                = alertBodyString;

        // The iOS alert gets an action button, and Android gets its own title and ticker text.
        CrossPlatformNotification.iOSSpecificProperties _iOSProperties  = new CrossPlatformNotification.iOSSpecificProperties();
        _iOSProperties.HasAction                                        = true;
        _iOSProperties.AlertAction                                      = "FAIL NOW";
        CrossPlatformNotification.AndroidSpecificProperties _androidProperties
            = new CrossPlatformNotification.AndroidSpecificProperties();
        _androidProperties.ContentTitle = title;
        _androidProperties.TickerText = ticker;

        CrossPlatformNotification notification                          = new CrossPlatformNotification();
        notification.AlertBody                                          = alertBodyString;
        // The fire date uses the device's local clock, DateTime.Now, plus the delay in seconds.
        notification.FireDate                                           = System.DateTime.Now.AddSeconds(_fireAfterSec);
        notification.UserInfo                                           = userInfo;
        notification.iOSProperties                                      = _iOSProperties;
        notification.AndroidProperties                                  = _androidProperties;

        return notification;
    }


    private void BillingProductsRequestFinishedEvent(IList _regProductsList, string _error)
    {
        Debug.Log("Received Billing Products Request Event");

        // A null error means the request succeeded and the list can be read.
        if (_error == null)
        {
            foreach (BillingProduct _each in _regProductsList)
            {
                Debug.Log(_each.ToString());
                Debug.Log (_each.LocalizedPrice);
                // Each product overwrites the value, so with several products the last one's price
                // is kept.
                localPrice = _each.LocalizedPrice;
            }
        }
        else
        {
            Debug.Log("Error = "+_error);

        }
    }

    /// <summary>
    /// Handles a batch of transactions, each one on its own.
    /// </summary>
    void TransactionFinishedEvent (IList _finishedTransactions)
    {
        Debug.Log("New Transaction Event Received. Transactions Received = "+_finishedTransactions.Count);

        foreach (BillingTransaction _each in _finishedTransactions)
        {
            string                                  _productIdentifier                  = _each.ProductIdentifier;
            DateTime                                _transactionDateUTC                 = _each.TransactionDateUTC;
            DateTime                                _transactionDateLocal               = _each.TransactionDateLocal;
            string                                  _transactionIdentifier              = _each.TransactionIdentifier;
            string                                  _transactionReceipt                 = _each.TransactionReceipt;
            eBillingTransactionState                _transactionState                   = _each.TransactionState;
            eBillingTransactionVerificationState    _verificationState                  = _each.VerificationState;
            string                                  _error                              = _each.Error;
            string                                  _loggedData                         = _each.RawPurchaseData;

            // Reward player for successful purchase attempt
            if(_transactionState == eBillingTransactionState.PURCHASED
               && _verificationState == eBillingTransactionVerificationState.SUCCESS)
            {
                // Each qualifying transaction restarts the one-day window from now, so two
                // rewarded transactions in one batch still give one day.
                ProductPurchased();
            }

            // Failed purchases are only reported to analytics and grant nothing.
            if (_transactionState == eBillingTransactionState.FAILED) {
                AnalyticsHelper.LogEvent ("Failed Purchase LE");
            }

            if (!string.IsNullOrEmpty(_error))
            {
                Debug.Log("Error Description = "+_error);
            }

            Debug.Log("Product Identifier = "+_productIdentifier);
            Debug.Log("Transaction State "+_transactionState);
            Debug.Log("Transaction Verification State "+_verificationState);
            Debug.Log("Transaction Date[UTC] = "+_transactionDateUTC);
            Debug.Log("Transaction Date[Local] = "+_transactionDateLocal);
            Debug.Log("Transaction Identifier = "+_transactionIdentifier);
            Debug.Log("Transaction Receipt = "+_transactionReceipt);
            Debug.Log("Raw Purchase Data = "+_loggedData);
        }
    }





}

/// <summary>
/// Save and Load copy fields between this record and Globals one by one, so a new persisted value
/// needs a field here and a line in both methods.
/// </summary>
[Serializable]
class PlayerData
{
    public float lifeExtenderTime;
    public double lifeExtenderTimeLeft;
    public int totalSessions;
    public int totalGames;
    public bool passedLevel5;
    public bool passedLevel10;
    public int totalWins;
    public int helpCount;
}

/// <summary>
/// Load installs this binder so that only PlayerData can be created from the save file.
/// </summary>
sealed class PlayerDataBinder : SerializationBinder
{
    public override Type BindToType(string assemblyName, string typeName)
    {
        // Only the full type name is compared; assemblyName is not checked.
        if (typeName == typeof(PlayerData).FullName)
        {
            return typeof(PlayerData);
        }
        throw new SerializationException("Unexpected type in save data: " + typeName);
    }
}
