/*
 * Tracks wall-clock time in Unix seconds kept in PlayerPrefsExt: install time, the time of the
 * last save, and the offline gap since then. playTime adds seconds since app start to aliveTime,
 * which is recalculated at startup and on unpause. PauseGame and SaveAll store the current time as
 * the pause moment.
 */
using UnityEngine;

public class TimeExtension : GameplayExtension {

	public delegate void TimeUpdateDelegate(long aliveTime, long pausedTime, long offlineTime);
	public event TimeUpdateDelegate OnTimeUpdated;

	public long playTime {
		get {
			// With aliveTime set in UnpauseGame, this equals the seconds since install, e.g. 4880
			// + 120 = 5000 right after an unpause at 120 s since startup.
			return aliveTime + Mathf.FloorToInt(Time.realtimeSinceStartup);
		}
	}

	public float currentTime {
		get {
			return Time.realtimeSinceStartup;
		}
	}

	private const string InstallTimeKey = "Time.InstallTime";
	private const string PausedTimeKey = "Time.PausedTime";

	private long installTime;
	private long aliveTime;
	private long pausedTime;
	private long offlineTime;

	public override void Initialize () {
		base.Initialize ();
		
		long timeSpan = GetTimeSpan();
		
		// On first run the key is missing, so the install time is now and aliveTime is 0; it is
		// stored only once SaveAll runs.
		installTime = PlayerPrefsExt.GetLong(InstallTimeKey, timeSpan);
		aliveTime = timeSpan - installTime;
		pausedTime = PlayerPrefsExt.GetLong(PausedTimeKey, timeSpan);
		// Seconds since the last save, or 0 when nothing has been saved yet.
		offlineTime = timeSpan - pausedTime;
	}

	public override void PostInitialize ()
	{
		UpdateTime();
	}
	
	void UpdateTime () {
		if (OnTimeUpdated != null) {
			OnTimeUpdated(aliveTime, pausedTime, offlineTime);
		}
	}
	
	public override void PauseGame ()
	{
		SaveAll();
	}
	
	public override void SaveAll ()
	{
		pausedTime = GetTimeSpan();
		
		PlayerPrefsExt.SetLong(InstallTimeKey, installTime);
		PlayerPrefsExt.SetLong(PausedTimeKey, pausedTime);
	}

	public override void UnpauseGame() {
		long timeSpan = GetTimeSpan();
		
		installTime = PlayerPrefsExt.GetLong(InstallTimeKey, timeSpan);
		// playTime adds the time since startup, so aliveTime keeps to the time alive at startup
		aliveTime = timeSpan - installTime - Mathf.FloorToInt(Time.realtimeSinceStartup);
		pausedTime = PlayerPrefsExt.GetLong(PausedTimeKey, timeSpan);
		offlineTime = timeSpan - pausedTime;
	}

	void LoadTimeData () {
		long timeSpan = GetTimeSpan();
		installTime = PlayerPrefsExt.GetLong(InstallTimeKey, timeSpan);
		aliveTime = timeSpan - installTime;
		// Unlike Initialize, this defaults pausedTime to 0 and leaves offlineTime unchanged.
		pausedTime = PlayerPrefsExt.GetLong(PausedTimeKey, 0);
	}
	
	long GetTimeSpan() {
		// Seconds since the Unix epoch, truncated toward zero.
		return (long) (System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0)).TotalSeconds;
	}

	long GetTimeSpan(System.DateTime utcDate) {
		return (long) (utcDate - new System.DateTime(1970, 1, 1, 0, 0, 0)).TotalSeconds;
	}
}
