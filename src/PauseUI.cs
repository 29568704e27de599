using UnityEngine;

public class PauseUI: MenuPanel {
    float currentTimeScale = 1;

    public override void Show ()
    {
        base.Show ();
        // Keeps the previous scale so Hide restores it rather than forcing 1.
        currentTimeScale = Time.timeScale;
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
