/*
 * Freezes game time while a hint is open: once showing completes it saves Time.timeScale and sets
 * it to 0, restoring the saved value after hiding completes.
 */
using UnityEngine;
using UnityEngine.UI;

public class HintBox: MenuPanel {
    public Text titleLabel;
    public Text hintLabel;

    public void OnHintClose() {
        GameRoot.UI.CloseHint();
    }

    protected override void OnShowComplete ()
    {
        base.OnShowComplete ();
        timeScale = Time.timeScale;
        Time.timeScale = 0;
    }
    float timeScale = 0;

    protected override void OnHideComplete ()
    {
        base.OnHideComplete ();
        Time.timeScale = timeScale;
    }
}
