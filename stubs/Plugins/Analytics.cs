// Stand-ins for the Kontagent (Upsight) analytics SDK and the AdX install tracking SDK: each prints
// what it is asked.
using System;
using System.Collections.Generic;
using System.Linq;

public static class KontagentBinding
{
    public static void startSession(string apiKey, bool enableTestMode)
    {
        Console.WriteLine("[Kontagent] session started " + apiKey);
    }

    public static void stopSession()
    {
        Console.WriteLine("[Kontagent] session stopped");
    }

    public static void enableDebug()
    {
        Console.WriteLine("[Kontagent] debug enabled");
    }

    public static void customEvent(string name, Dictionary<string, string> optionalParams)
    {
        Console.WriteLine("[Kontagent] event " + name + " " + string.Join(" ", optionalParams.Select(p => p.Key + "=" + p.Value)));
    }
}

public static class AdXTracking
{
    public static void reportAppOpen(string clientId, string iTunesId)
    {
        Console.WriteLine("[AdX] app open " + clientId);
    }
}
