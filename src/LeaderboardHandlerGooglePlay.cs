/*
 * Connects to Google Play Games through Unity's Social API and maps the leaderboard-handler calls
 * onto it. Init activates the platform, signs the user in and, on success, passes completed
 * achievements to the gameplay code. A score report that the server accepts triggers a board
 * refresh, which copies the local player's score and rank into the board and saves it. Results
 * arrive in asynchronous callbacks, so board fields change some time after a call returns.
 */
using UnityEngine;
using System;
using GooglePlayGames;

public class LeaderboardHandlerGooglePlay : ILeaderboardHandler
{
    #region ILeaderboardHandler implementation

    public void Init (ScoreManager manager, Action<bool> onConnection)
    {
        PlayGamesPlatform.Activate();
        // Authenticate player via Google Play Game Service
        Social.localUser.Authenticate((success) => {

            // If login success – load achievements for current player
            if (success)
            {
                Social.LoadAchievements((achievements) => {
                    
                    // Only completed achievements are passed on. Partial progress held by the
                    // server is not synced here.
                    if (achievements.Length > 0)
                    {
                        foreach (var achievement in achievements) {
                            if (achievement.completed) {
                               GameRoot.Game.Gameplay.SyncAchievement(achievement.id, Convert.ToSingle(achievement.percentCompleted), achievement.completed);
                            }
                        }
                    }
                });

                // Success is reported as soon as the achievement request is sent, without waiting
                // for it. The sync can therefore finish after the caller already treats the
                // service as connected.
                onConnection(true);
            }
            else
            {
                onConnection(false);
            }
        });
    }

	//-------------------------
	public void UpdateBoardScore (ScoreManager.HighscoreBoard board)
    {
        // Check current score from online board
        Social.LoadScores(board.leaderboardId, (scores) =>
        {
            // Scans the returned entries for the signed-in user's ID. If the user has no entry,
            // the board keeps the values it already had.
            if (scores.Length == 0) return;

            // Find current player's score
            foreach (var score in scores)
            {
                if (score.userID == Social.localUser.id)
                {
                    board.score = (int)score.value;
                    board.rank = score.rank;
                    board.Save();
                }
            }
        });
	}

	//-------------------------
	public void ReportBoardScore (ScoreManager.HighscoreBoard board, int score)
    {
        Social.ReportScore(score, board.leaderboardId, (success) =>
        {
            if (success)
            {
                // Rank only comes from the server, so after a successful report the board is
                // reloaded rather than storing the reported value directly.
                UpdateBoardScore(board);
            }
        });
	}

	//-------------------------
	public void ReportAchievementProgress(string achievementId, int progress, int total, int increment)
    {
        // Only the increment reaches the service; progress and total are not used here.
        PlayGamesPlatform.Instance.IncrementAchievement(achievementId, increment, null);
	}

	//-------------------------
	public void ApplyAchievement (string achievementId)
    {
        // An empty ID is skipped. Otherwise the achievement is reported as 100% complete and the
        // result is ignored.
        if (achievementId != string.Empty)
        {
            Social.ReportProgress(achievementId, 100.0f, (success) => {});
        }
	}

	//-------------------------
	public void ShowLeaderboardUI()
    {
        Social.ShowLeaderboardUI();
    }

	//-------------------------
	public void ShowAchievementUI()
    {
        Social.ShowAchievementsUI();
    }

    #endregion

}
