// Stand-ins for the iOS native plug-in (Game Center and iCloud), compiled but not called in the
// Android build: each prints what it is asked.
using System;

public class ISN_Result
{
    public bool IsSucceeded { get; set; }
}

public class ISN_Singleton<T> where T : new()
{
    public static readonly T instance = new T();
}

public class iCloudManager : ISN_Singleton<iCloudManager>
{
    public void requestDataForKey(string key)
    {
        Console.WriteLine("[iCloud] data requested " + key);
    }
}

public class iCloudData
{
    public string stringValue { get; set; }
}

public static class GameCenterManager
{
    public static Action<ISN_Result> OnAuthFinished;

    public static void init()
    {
        Console.WriteLine("[GameCenter] init");
    }

    public static void showLeaderBoards()
    {
        Console.WriteLine("[GameCenter] leaderboards shown");
    }

    public static void showLeaderBoard(string leaderboardId)
    {
        Console.WriteLine("[GameCenter] leaderboard shown " + leaderboardId);
    }

    public static void reportScore(long score, string leaderboardId)
    {
        Console.WriteLine("[GameCenter] score " + score + " on " + leaderboardId);
    }

    public static void showAchievements()
    {
        Console.WriteLine("[GameCenter] achievements shown");
    }

    public static void submitAchievement(float percent, string achievementId)
    {
        Console.WriteLine("[GameCenter] achievement " + achievementId + " " + percent + "%");
    }
}
