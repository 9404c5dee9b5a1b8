// Stand-in for the AdsorbAds ad SDK: prints each ad request; no ad is shown.
using System;

public static class AdsorbAds
{
    public static void LoadNeutralAd(string title, string message, bool autoShow) =>
        Console.WriteLine("AdsorbAds neutral ad: " + title + " / " + message);

    public static void LoadHelperAd(string title, string message, string reward, string button, bool autoShow) =>
        Console.WriteLine("AdsorbAds helper ad: " + title + " / " + message + " " + reward + " / " + button);
}
