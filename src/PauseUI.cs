using UnityEngine;

public class PauseUI: MenuPanel {
    float currentTimeScale = 1;

    public override void Show ()
    {
        // Keeps the scale found when the screen first opens, so Hide restores it rather than forcing 1.
        if (!gameObject.activeSelf) currentTimeScale = Time.timeScale;
        base.Show ();
        Time.timeScale = 0;
    }

    public override void Hide() {
        base.Hide();
        Time.timeScale = currentTimeScale;
    }

    public void OnSettings() {
        GameRoot.UI.settingsUI.Show();
    }

    public void OnReset() {
        this.Hide();
        GameRoot.UI.ClearAllMessages();
        GameRoot.Game.Gameplay.ReturnToMenu();
    }
}
