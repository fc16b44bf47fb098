// Stand-in for the AdColony video ads SDK: prints what it is asked.
using System;

public static class AdColony
{
    public static void Configure(string clientOptions, string appId, params string[] zoneIds)
    {
        Console.WriteLine("[AdColony] configured " + clientOptions + " app " + appId + " zones " + string.Join(",", zoneIds));
    }

    public static void ShowVideoAd()
    {
        Console.WriteLine("[AdColony] video ad shown");
    }
}
