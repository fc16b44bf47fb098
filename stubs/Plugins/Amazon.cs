// Stand-ins for the Amazon GameCircle SDK, compiled but not called in the Android build: each
// prints what it is asked.
using System;

public static class AGSClient
{
    public static event Action ServiceReadyEvent;
    public static event Action<string> ServiceNotReadyEvent;
}

public static class AGSLeaderboardsClient
{
    public static void ShowLeaderboardsOverlay()
    {
        Console.WriteLine("[GameCircle] leaderboards shown");
    }

    public static void SubmitScore(string leaderboardId, long score, int userData)
    {
        Console.WriteLine("[GameCircle] score " + score + " on " + leaderboardId);
    }
}

public static class AGSAchievementsClient
{
    public static void ShowAchievementsOverlay()
    {
        Console.WriteLine("[GameCircle] achievements shown");
    }

    public static void UpdateAchievementProgress(string achievementId, float progress, int userData)
    {
        Console.WriteLine("[GameCircle] achievement " + achievementId + " " + progress + "%");
    }
}
