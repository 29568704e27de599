/*
 * Contract for a leaderboard and achievement backend: setup with a ScoreManager and bool
 * connection callback, score and achievement reporting, two UI views.
 */
using System;
public interface ILeaderboardHandler
{
    void Init(ScoreManager manager, Action<bool> onConnection);

    void UpdateBoardScore(ScoreManager.HighscoreBoard board);

    void ReportBoardScore(ScoreManager.HighscoreBoard board, int score);

    void ReportAchievementProgress(string achievementId, int progress, int total, int increment);

    void ApplyAchievement(string achievementId);

    void ShowLeaderboardUI();

    void ShowAchievementUI();
}
