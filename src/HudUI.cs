/*
 * Runs the in-race HUD: Show resets every widget, caches the gameplay extension and mission
 * manager, starts a polling coroutine and subscribes to bonus coin events. The coroutine refreshes
 * health, coins, remaining time, checkpoint and busted progress every 0.15 seconds until Hide
 * unsubscribes and stops it. Because WaitForSeconds runs on scaled time, the refresh stalls while
 * Time.timeScale is 0.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Pathfinding;

public class HudUI: MenuPanel {
    public Slider healthBar;
    public Text coinsText;
    public Text timerText;
    public Slider bustedProgress;
    public GameObject[] hideAtStart;
    public Text levelLabel;
    public Text checkpointLabel;
    public Text videoAdWarning;
    public Transform bonusCoinEffectPrefab;
    public Animator startAnimation;
    public GameObject pauseButton;

    private int lastVideoTimer = 0;
    private RaceyTrackExtension gameplay;
    private MissionManager missionManager;

    public override void Show() {
        base.Show();
        // Stops a loop left over from an earlier Show so only one refresh coroutine runs.
        StopAllCoroutines();

        if(healthBar != null) {
            healthBar.value = 1f;
        }

        gameplay = GameRoot.Game.Gameplay;
        bustedProgress.value = 0f;
        bustedProgress.gameObject.SetActive(false);

        levelLabel.text = GameRoot.Local.GetString("{Menu.Level} {0}", GameRoot.Game.Gameplay.selectedLevel.uid);
        missionManager = MissionManager.instance;
        timerText.text = string.Empty;
        checkpointLabel.text = string.Empty;
        videoAdWarning.gameObject.SetActive(false);
        lastVideoTimer = 0;

        StartCoroutine(UpdateRoutine());
        GameRoot.Game.Gameplay.onBonusCoinAdded += HandleonBonusCoinAdded;
        startAnimation.gameObject.SetActive(true);
        startAnimation.SetTrigger("Start");
        pauseButton.SetActive(false);
    }

    void HandleonBonusCoinAdded ()
    {
        GameRoot.Game.defaultSpawnPool.Spawn(bonusCoinEffectPrefab, GameRoot.Player.transform.position, Quaternion.identity);
    }

    IEnumerator UpdateRoutine() {
        while(true) {

            if(healthBar != null) {
                healthBar.value = gameplay.hp;
            }

            coinsText.text = gameplay.moneyFormatted;
            // Shows time left rather than time elapsed: a limit of 120 with 30.5 seconds played
            // displays 89.5 seconds.
            timerText.text = UIManager.FormatTime(Config.MaxGameplayTime - gameplay.gameplayTime, UIManager.TimeFormat.SecMs);

            if(missionManager.activeMission != null) {
                checkpointLabel.text = GameRoot.Local.GetString("{Menu.Checkpoint}", missionManager.activeMission.currentCheckpoint, missionManager.activeMission.markers.Length);
            }

            // The start animation is hidden once five seconds of gameplay have passed.
            if(gameplay.gameplayTime >= 5) {
                startAnimation.gameObject.SetActive(false);
            }

            if(gameplay.canSpawnMobs) {
                var progress = gameplay.bustedProgress;
                bustedProgress.value = Mathf.Clamp01(progress);
                // The bar shows only while progress is above 0; the pause button turns on once
                // mobs can spawn, and only Show turns it off again.
                bustedProgress.gameObject.SetActive(progress > 0);
                pauseButton.SetActive(true);
            } else {
                bustedProgress.gameObject.SetActive(false);
            }
            yield return new WaitForSeconds(0.15f);
        }
    }

    public override void Hide ()
    {
        base.Hide ();
        bustedProgress.gameObject.SetActive(false);
        GameRoot.Game.Gameplay.onBonusCoinAdded -= HandleonBonusCoinAdded;
        StopAllCoroutines();
    }
}
