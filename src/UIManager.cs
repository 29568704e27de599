/*
 * Gives access to shared UI: a hint box created on demand under the active state's UI, a single
 * overlay slot, a message box with an optional rate limit, gift and preloader panels, and a static
 * time formatter for timers.
 */
using UnityEngine;
using UnityEngine.Events;
using SmartLocalization;

public class UIManager : MonoBehaviour
{
	public MenuPanel preloaderUI;
	public MenuPanel settingsUI;
	public MenuPanel pauseUI;
	public MultilineMessageBox messageBox;
	public PrizeMachineUI prizeMachine;
	public WinUI winPanel;
	public GiftUI giftPanel;
	public HintBox hintBoxPrefab;
	/// <summary>
	/// Instantiated from the prefab on the first ShowHint and reused afterwards.
	/// </summary>
	private HintBox hintBox;

	private GameObject currentOverlay;
	private float limitedMessageTime = 0f;

	public enum TimeFormat {
		Sec,
		SecMs,
		MinSec,
		MinSecMs,
		HourMinSec,
		HourMinSecMs,
		HourMinText
	}

	public void ShowHint(string hintText, string hintTitle = "")
	{
		if (hintBox == null)
		{
			hintBox = Instantiate(hintBoxPrefab);
			hintBox.GetComponent<RectTransform>().SetParent(GameRoot.States.activeState.stateUI.transform, false);
		}

		if (hintBox.titleLabel != null)
		{
			hintBox.titleLabel.text = hintTitle;
		}

		hintBox.hintLabel.text = hintText;
		hintBox.Show();
	}

	public void CloseHint()
	{
		if (hintBox != null)
			hintBox.Hide();
	}

	public void ShowOverlay(GameObject overlay)
	{
		// Only one overlay stays active: a different current overlay is deactivated before the new
		// one is shown, and passing null just clears the slot.
		if (currentOverlay != overlay && currentOverlay != null)
		{
			currentOverlay.SetActive(false);
			currentOverlay = null;
		}

		if (overlay != null)
		{
			overlay.SetActive(true);
			currentOverlay = overlay;
		}
	}

	public void ShowOverlay(MenuPanel overlay)
	{
		ShowOverlay(overlay.gameObject);
		overlay.Show();
	}

	public void HideOverlay(GameObject overlay)
	{
		// Does nothing unless the given object is the current overlay.
		if (currentOverlay == overlay && currentOverlay != null)
		{
			overlay.SetActive(false);
			currentOverlay = null;
		}
	}

	public void ShowMessage(string text)
	{
		messageBox.ShowMessage(text);
	}

	public void ShowMessageLimited(string text, float timeout = 1f)
	{
		// Messages that arrive before the timeout expires are dropped, not queued; real time is
		// used, so the limit still runs while time scale is zero.
		if (Time.realtimeSinceStartup > limitedMessageTime)
		{
			messageBox.ShowMessage(text);
			limitedMessageTime = Time.realtimeSinceStartup + timeout;
		}
	}

	public void ClearAllMessages()
	{
		messageBox.Clear();
	}

	public void ShowGiftOverlay(int amount)
	{
		ShowGiftOverlay(amount, string.Empty);
	}

	public void ShowGiftOverlay(int amount, string message)
	{
		giftPanel.Show(amount, message);
	}

	public void HidePreloader()
	{
		preloaderUI.Hide();
	}

	public void ShowWarningMessage(string message)
	{

	}

	/// <summary>
	/// Splits the time into hours, minutes, whole seconds and hundredths; 3725.5 gives 1 h, 2 min,
	/// 5 s and 50, and MinSecMs drops the hours, returning "02 : 05 : 50".
	/// </summary>
	public static string FormatTime(float time, TimeFormat format = TimeFormat.MinSecMs)
	{
		float currentTime = time;

		var hours = Mathf.FloorToInt(currentTime / 3600f);
		currentTime -= hours * 3600f;

		var minutes = Mathf.FloorToInt(currentTime / 60f);
		currentTime -= minutes * 60f;

		int seconds = Mathf.FloorToInt(currentTime);
		currentTime -= seconds;

		// This holds hundredths of a second, from 0 to 99.
		int milliseconds = Mathf.FloorToInt(currentTime * 100f);

		switch (format)
		{
			case TimeFormat.Sec:
				return time.ToString("N0");
			case TimeFormat.SecMs:
				// Minutes are folded into the seconds here, but hours are not.
				return (minutes * 60 + seconds).ToString("D2") + "′" + milliseconds.ToString("D2") + "″";
			case TimeFormat.MinSec:
				return minutes.ToString("D2") + " : " + seconds.ToString("D2");
			case TimeFormat.MinSecMs:
				return minutes.ToString("D2") + " : " + seconds.ToString("D2") + " : " + milliseconds.ToString("D2");
			case TimeFormat.HourMinSec:
				return hours.ToString("D") + " : " + minutes.ToString("D2") + " : " + seconds.ToString("D2");
			case TimeFormat.HourMinSecMs:
				return hours.ToString("D") + " : " + minutes.ToString("D2") + " : " + seconds.ToString("D2") + " : " + milliseconds.ToString("D2");
			case TimeFormat.HourMinText:
				// Returns the literal {Menu.Hour} and {Menu.Min} tokens; under an hour the minutes
				// are rounded up from total seconds, so 61 s shows 2.
				return hours > 0 ? hours.ToString("D") + " {Menu.Hour} " + minutes.ToString("D") + " {Menu.Min}" : Mathf.CeilToInt((minutes * 60 + seconds) / 60f).ToString("D") + " {Menu.Min}";
		}

		return time.ToString("N0");
	}
}
