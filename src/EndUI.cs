/*
 * Drives the end-of-round screen: Show picks a localized title from how the round ended, fills the
 * win-only time bonus, best-time and result widgets, then calls UpdateState to choose the reward
 * button. UpdateState hides every reward widget first, then turns on at most one, chosen from gift
 * readiness, money against the prize machine cost, a random roll and several overriding
 * conditions. Claiming a gift or watching a video sets canShowVideo false and forcePrizeLeft true,
 * then subscribes HandleGiftShowComplete. Once the gift overlay finishes showing, UpdateState
 * rebuilds the buttons with those flags and then resets them.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndUI: MenuPanel {
    public Text endMessageLabel;
    public GameObject replayButton;
    public GameObject giftButton;
    public GameObject prizeButton;
    public GameObject disabledGiftButton;
    public Text giftTimerLabel;
    public GameObject videoAdButton;
    public Text videoAdRewardLabel;
    public GameObject disabledSpinButton;
    public Text needSpinLabel;
    public GameObject timeBonusPanel;
    public Text timeBonusLabel;
    public GameObject ratePanel;
    public GameObject winGamePanel;
    /// <summary>
    /// Minimum seconds of Time.time between forced video offers; with 120 and an offer at 300, the
    /// video is forced again only from 420 on.
    /// </summary>
    public float videoAdFrequency = 120f;
    /// <summary>
    /// Cleared by gift, video and prize actions so the rebuild that follows them skips the video
    /// button; reset to true at the end of each UpdateState.
    /// </summary>
    private bool canShowVideo = true;
    /// <summary>
    /// Starts at 0, so the first forced offer needs Time.time to reach videoAdFrequency.
    /// </summary>
    private float lastVideoAd;
    public Text gameplayTimer;
    public GameObject bestTimeGroup;
    public Button nextLevelButton;

    private GiftExtension cachedGiftExtension;
    /// <summary>
    /// Looks the extension up on first use and keeps it; the lookup is repeated while the cached
    /// value is still null.
    /// </summary>
    public GiftExtension giftExt {
        get {
            if (cachedGiftExtension == null) {
                cachedGiftExtension = GameRoot.Game.GetExtension<GiftExtension>();
            }
            return cachedGiftExtension;
        }
    }

    public override void Show() {
        base.Show();

        string titleKey = "Menu.GameEndKilled0";
        switch(GameRoot.Game.gameEndType) {
            case GameManager.EndGameType.Killed:
                // Killed rounds pick one of two titles at random, roughly evenly.
                titleKey = (Random.value > 0.5f) ? "Menu.GameEndKilled0" : "Menu.GameEndKilled1";
            break;
            case GameManager.EndGameType.Busted:
                titleKey = "Menu.GameEndBusted";
            break;
            case GameManager.EndGameType.Win:
                titleKey = "Menu.GameEndWin";
            break;
            case GameManager.EndGameType.Timeout:
                titleKey = "Menu.GameEndTimeout";
            break;
            default:
                // Any end type without its own case gets an empty key.
                titleKey = string.Empty;
            break;
        }
        endMessageLabel.text = GameRoot.Local.GetText(titleKey);

        if(GameRoot.Game.gameEndType == GameManager.EndGameType.Win) {
            int timeBonus = GameRoot.Game.Gameplay.timeBonus;
            if (timeBonus > 0) {
                timeBonusPanel.SetActive(true);
                // N0 adds group separators for the current culture, so under en-US a bonus of 1500
                // shows as " +1,500".
                timeBonusLabel.text = " +" + timeBonus.ToString("N0");
            } else {
                timeBonusPanel.SetActive(false);
            }

            var data = GameRoot.Game.Gameplay.selectedLevel;
            // Compares times as whole hundredths: last 12.344 and best 12.341 both round to 1234,
            // so the group stays hidden; a best time of 0 counts as no record and shows it.
            bestTimeGroup.SetActive(
                Mathf.RoundToInt(data.lastTime*100) 
                < Mathf.RoundToInt(data.bestTime*100) 
                || data.bestTime == 0
            );

            // The win popup appears only for the level whose uid is "24", and only while its best
            // time is still 0.
            if(data.bestTime == 0 && data.uid == "24") {
                ShowWinPopup();
            }

            if(gameplayTimer != null) {
                gameplayTimer.text = GameRoot.Local.GetString(
                    "{Menu.TrackResult}: {0}",
                    UIManager.FormatTime(data.lastTime, UIManager.TimeFormat.SecMs)
                );
            }

            nextLevelButton.interactable = true;

        } else {
            timeBonusPanel.SetActive(false);
            bestTimeGroup.SetActive(false);
            if(gameplayTimer != null) {
                gameplayTimer.text = string.Empty;
            }
            nextLevelButton.interactable = false;
        }

        // Reset before UpdateState so a fresh end screen can offer a video.
        canShowVideo = true;
        UpdateState();
    }

    void ShowWinPopup() {
        winGamePanel.SetActive(true);
    }

    public void UpdateState() {

        // Everything starts hidden so each call shows at most one reward widget; a Reset end
        // leaves them all hidden.
        disabledGiftButton.SetActive(false);
        videoAdButton.SetActive(false);
        giftButton.SetActive(false);
        prizeButton.SetActive(false);
        disabledSpinButton.SetActive(false);
        ratePanel.SetActive(false);

        if(GameRoot.Game.gameEndType == GameManager.EndGameType.Reset) {
            return;
        }

        var giftLeft = giftExt.giftTimeLeft;
        // A ready gift, with no time left, takes priority over every other choice.
        if(giftLeft <= 0) {
            giftButton.SetActive(true);
        } else {
            // Enough money for the prize machine shows the prize button instead of the random
            // pick.
            if (GameRoot.Game.Gameplay.money >= Config.PrizeMachineCost) {
                prizeButton.SetActive(true);
            } else {
                // Integer Random.Range excludes 5, giving 0 to 4: 0 and 1 (two in five) show the
                // gift countdown, 2 the video, 3 the spin shortfall, 4 the rating panel. Each
                // later override replaces the earlier ones, so a due video beats the rating
                // prompt, which beats the forced spin.
                int buttonType = Random.Range(0, 5);
                if(forcePrizeLeft) buttonType = 3;
                // Forces the rating panel only while the RateUs flag is unset and total play time
                // exceeds Config.RateMinPlayTime.
                if(!PlayerPrefsExt.GetBool(PlayerPrefsExt.PrefKeys.RateUs, false) && GameRoot.Game.Time.playTime > Config.RateMinPlayTime) buttonType = 4;
                if(Time.time - lastVideoAd >= videoAdFrequency && GameRoot.Ads.isVideoAdReady) buttonType = 2;

                switch(buttonType) {
                    case 0:
                    case 1:
                        disabledGiftButton.SetActive(true);
                        giftTimerLabel.text = GameRoot.Local.GetString(UIManager.FormatTime(giftLeft, UIManager.TimeFormat.HourMinText));
                        break;
                    case 2:
                        // A roll of 2 with no ready ad, or straight after a gift or video, shows
                        // nothing; lastVideoAd moves only when the button is actually shown.
                        if(GameRoot.Ads.isVideoAdReady && canShowVideo) {
                            lastVideoAd = Time.time;
                            videoAdButton.SetActive(true);
                            videoAdRewardLabel.text = GameRoot.Ads.currentVideoBonus.ToString("N0");
                        }
                        break;
                    case 3:
                        disabledSpinButton.SetActive(true);
                        // Always positive here, since this branch runs only when money is below
                        // the cost; a cost of 500 with 320 money shows 180.
                        needSpinLabel.text = (Config.PrizeMachineCost - GameRoot.Game.Gameplay.money).ToString("N0");
                        break;
                    case 4: {
                        // rateus
                        if(!PlayerPrefsExt.GetBool(PlayerPrefsExt.PrefKeys.RateUs, false)) {
                            ratePanel.SetActive(true);
                        }
                        break;
                    }
                }
            }
        }

        // Both flags are one-shot: they only affect the rebuild that directly follows the gift,
        // video or prize action.
        canShowVideo = true;
        forcePrizeLeft = false;
    }

    void onGiftHideComplete() {
        UpdateState();
    }

    void ClaimGift() {
        var amount = giftExt.GenerateGift();
        canShowVideo = false;
        giftExt.ClaimGift();
        // Steers the next rebuild to the spin shortfall button unless the rating or video
        // overrides apply.
        forcePrizeLeft = true;
        // Subscribed before the overlay opens so that its show-complete event triggers the
        // rebuild.
        GameRoot.UI.giftPanel.onShowComplete += HandleGiftShowComplete;
        GameRoot.UI.ShowGiftOverlay(amount);
    }

    public void OnClaimNormalGift() {
        ClaimGift();
    }
    bool forcePrizeLeft = false;

    void HandleGiftShowComplete (MenuPanel panel)
    {
        // Unsubscribes itself, so each claim or video leads to exactly one rebuild.
        GameRoot.UI.giftPanel.onShowComplete -= HandleGiftShowComplete;
        UpdateState();
    }

    public void OnActivatePrize() {
        Hide();
        GameRoot.UI.prizeMachine.Show();
        canShowVideo = false;
    }

    public void OnExitPrizeMachine() {
        GameRoot.UI.prizeMachine.Hide();
    }

    public void OnShowVideoAd() {
        canShowVideo = false;
        forcePrizeLeft = true;
        GameRoot.Ads.ShowVideo(OnVideoShown);
    }

    void OnVideoShown() {
        int amount = GameRoot.Ads.currentVideoBonus;
        // Shows the same gift overlay as a claimed gift, with the ad bonus as the amount, and
        // rebuilds the buttons the same way.
        GameRoot.Game.Gameplay.AddVideoReward();
        GameRoot.UI.giftPanel.onShowComplete += HandleGiftShowComplete;
        GameRoot.UI.ShowGiftOverlay(amount);
    }

    public override void Hide ()
    {
        base.Hide();
    }

    public void OnRateUs() {
        // Storing the flag keeps the rating panel from being chosen again, since both the override
        // and case 4 require it to be unset.
        PlayerPrefsExt.SetBool(PlayerPrefsExt.PrefKeys.RateUs, true);
        PlayerPrefsExt.SavePrefs();
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.racey.track.game");
    }

    public void OnMoreGames() {
        GameRoot.Ads.ShowMoreGames();
    }
}
