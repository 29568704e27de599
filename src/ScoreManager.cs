/*
 * Tracks a local best score and rank per board and forwards scores and achievements to an online
 * leaderboard handler. Start creates the Google Play handler, optionally connects, and loads each
 * board from PlayerPrefs. After a successful connection, every board is reloaded and then
 * refreshed from the service. Until then, scores are kept only locally and achievement calls are
 * dropped.
 */
using UnityEngine;
using System;

public class ScoreManager : MonoBehaviour
{
    //-------------------------
	// PUBLIC
	//-------------------------

    [Serializable]
    public class HighscoreBoard
    {
        public string uniqueBoardId;
        public string boardName;

        [HideInInspector] public int score;
        [HideInInspector] public int rank;

        /// <summary>
        /// Always the Android ID; iosLeaderboardId is not read by this property.
        /// </summary>
        public string leaderboardId { get { return androidLeaderboardId;} }
        
		public string iosLeaderboardId = string.Empty;
        public string androidLeaderboardId = string.Empty;

        /// <summary>
        /// Keys are this prefix plus _score or _rank; for example, board "main" stores under
        /// ScoreManager.main_score. Boards sharing a uniqueBoardId share storage.
        /// </summary>
        string prefsPrefix { get { return "ScoreManager." + uniqueBoardId; } }

        public void Save()
        {
            PlayerPrefs.SetInt(prefsPrefix + "_score", this.score);
            PlayerPrefs.SetInt(prefsPrefix + "_rank", this.rank);
        }

        public void Load()
        {
            this.score = PlayerPrefs.GetInt(prefsPrefix + "_score", 0);
            this.rank = PlayerPrefs.GetInt(prefsPrefix + "_rank", 0);
        }

        /// <summary>
        /// Writes -1 rather than deleting. The next Load then reads -1, so any score of 0 or more
        /// counts as a new best.
        /// </summary>
        public void Reset()
        {
            PlayerPrefs.SetInt(prefsPrefix + "_score", -1);
            PlayerPrefs.SetInt(prefsPrefix + "_rank", -1);
        }
    }

    public bool resetScoresOnLaunch;
    public HighscoreBoard[] highscoreBoards;

    public bool IsReady { get { return connected; } }
	
    //-------------------------
	// PRIVATE
	//-------------------------
    bool connected = false;

    /// <summary>
    /// Assigned only in Start, so Connect and the Show methods rely on Start having run first.
    /// </summary>
    ILeaderboardHandler handler;
	
	//-------------------------
    void Start()
    {
        // Setup handler
        handler = new LeaderboardHandlerGooglePlay();

        if (autoConnect)
        {
            Connect();
        }

        // Clear values when staring
        if (resetScoresOnLaunch)
        {
            foreach (var board in highscoreBoards)
            {
                board.Reset();
            }
        }

        // Load last stored values, so a lower score reported offline keeps the saved best
        foreach (var board in highscoreBoards)
        {
            board.Load();
        }
    }
	
	//-------------------------
    public void Connect(Action<bool> callback = null)
    {
        // If already connected to service – return
        if (this.IsReady)
        {
            // When already connected, the callback gets true at once and the handler is not
            // initialised again.
            if (callback != null) callback(true);
            return;
        }

        // Load all known info from playerprefs
        handler.Init(this, (result) =>
                          {
                              // On failure connected stays false, so a later Connect calls Init
                              // again.
                              if (result)
                              {
                                  connected = true;
                                  InitLeaderboard();
                              }


                              if (callback != null) callback(result);
                          });
    }

	public bool autoConnect;

	//-------------------------
    void InitLeaderboard()
    {
        foreach (var board in highscoreBoards)
        {
            board.Load(); // Load last stored values
            // Local values are loaded first, so the board keeps data if the service returns no
            // entry for this player.
            handler.UpdateBoardScore(board); // Force reload from leaderboard API
        }
    }

    //-------------------------
    public HighscoreBoard GetBoardById(string boardId)
    {
        // Returns the first board with a matching ID, or null.
        return Array.Find(highscoreBoards, (board) => { return board.uniqueBoardId == boardId; });
    }

	//-------------------------
    public void ReportBoardScore(string boardId, int score)
    {
        var board = this.GetBoardById(boardId);
        // Unknown IDs are ignored silently.
        if (board == null) return;
        this.ReportBoardScore(board, score);
    }

    //-------------------------
    public void ReportBoardScore(HighscoreBoard board, int score)
    {
        // If current score more or equal than reporting score - return
        if (board.score >= score) return;

        // Save locally
        board.score = score;
        // Saved before the connection check, so a best reached offline is kept locally. Nothing in
        // this class sends it to the service later.
        board.Save();

        // Ignore if not connected
        if (!connected) return;

        // Report to service
        handler.ReportBoardScore(board, score);
    }



    //-------------------------
    public void ReportAchievementProgress(string achievementId, int progress, int total, int increment)
    {
        // ignore if not connected
        if (!connected) return;
        
        // Calls made before a successful Connect are dropped, not queued.
        handler.ReportAchievementProgress(achievementId, progress, total, increment);
    }

    //-------------------------
    public void ApplyAchievement(string achievementId)
    {
        // ignore if not connected
        if (!connected) return;
        
        handler.ApplyAchievement(achievementId);
    }

    //-------------------------
    public void ShowLeaderboardUI()
    {
        // Unlike the report methods, the UI calls skip the connected check and go straight to the
        // handler.
        handler.ShowLeaderboardUI();
    }

    //-------------------------
    public void ShowAchievementUI()
    {
        handler.ShowAchievementUI();
    }
}
