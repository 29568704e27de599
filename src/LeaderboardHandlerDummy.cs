/*
 * Stands in for an online leaderboard service. Every call logs a warning. Init also reports a
 * random connection result, and the two board methods write a random rank and save the board
 * locally.
 */
using UnityEngine;
using System;

public class LeaderboardHandlerDummy : ILeaderboardHandler
{
    /// <summary>
    /// Chance that Init reports failure. It is static and halves after each Init, so successive
    /// connects fail with probability about 0.5, then 0.25, then 0.125, and so on.
    /// </summary>
    static float ErrorChance = 0.5f;

    private ScoreManager m_Manager;

    public void Init(ScoreManager manager, Action<bool> onConnection)
    {
        m_Manager = manager;
        Debug.LogWarning("LeaderboardHandlerDummy > Init(" + m_Manager + ")");
        onConnection(UnityEngine.Random.value > ErrorChance); ErrorChance /= 2.0f;
    }

    //-------------------------
    public void UpdateBoardScore(ScoreManager.HighscoreBoard board)
    {
        Debug.LogWarning("LeaderboardHandlerDummy > ReportBoardScore('" + board.uniqueBoardId + "')");
        // Integer Random.Range excludes its upper bound, so the fake rank is 1 to 9999. Save then
        // writes score and rank to the board's PlayerPrefs keys.
        board.rank = UnityEngine.Random.Range(1, 10000);
        board.Save();
    }

    //-------------------------
    public void ReportBoardScore(ScoreManager.HighscoreBoard board, int score)
    {
        Debug.LogWarning("LeaderboardHandlerDummy > ReportBoardScore('" + board.uniqueBoardId + "', " + score + ")");

        // The score is stored as given, with no check against the saved one.
        // ScoreManager.ReportBoardScore only calls the handler for a new best.
        board.score = score;
        board.rank = UnityEngine.Random.Range(1, 10000);
        board.Save();
    }

    //-------------------------
    public void ReportAchievementProgress(string achievementId, int progress, int total, int increment)
    {
        Debug.LogWarning("LeaderboardHandlerDummy > ReportAchievementProgress('" + achievementId + "', " + progress + ", " + total + ", " + increment + ")");
    }

    //-------------------------
    public void ApplyAchievement(string achievementId)
    {
        Debug.LogWarning("LeaderboardHandlerDummy > ApplyAchievement('" + achievementId + "')");
    }

    //-------------------------
    public void ShowLeaderboardUI()
    {
        Debug.LogWarning("LeaderboardHandlerDummy > ShowLeaderboardUI()");
    }

    //-------------------------
    public void ShowAchievementUI()
    {
        Debug.LogWarning("LeaderboardHandlerDummy > ShowAchievementUI()");
    }
}
