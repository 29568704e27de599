/*
 * Shows a won car: Show instantiates its preview under carAnchor, sets the car's name, equips it
 * and plays a sound before the panel opens, and Hide destroys the preview. Continue equips the
 * stored car again and starts the next level if the round has ended.
 */
using UnityEngine;
using UnityEngine.UI;

public class WinUI: MenuPanel {
    public Transform carAnchor;
    public Text carName;

    GameObject lastPreview;
    string shownPlayerId;

    public void Show(string playerId) {
        var data = GameRoot.Players.GetPlayerData(playerId);
        var preview = GameObject.Instantiate(data.playerPreviewPrefab);
        preview.transform.parent = carAnchor;
        preview.transform.localScale = Vector3.zero;
        preview.transform.localPosition = Vector3.zero;
        // Scales against screen height, so a 1200-pixel-tall screen gives 0.5 and a 600-pixel one
        // gives 1.
        preview.transform.localScale = Vector3.one * 600 / Screen.height;
        lastPreview = preview;
        carName.text = GameRoot.Local.GetText(data.labelLong);
        GameRoot.Players.EquipCar(data.playerId);
        GameRoot.Sound.Play2DSound(SoundManager.SoundClipTypes.CoinPickups);
        shownPlayerId = playerId;
        base.Show();
    }

    public override void Hide ()
    {
        base.Hide();
        if(lastPreview != null) {
            Destroy(lastPreview.gameObject);
            lastPreview = null;
        }
    }

    public void OnContinue() {
        Hide();
        GameRoot.Players.EquipCar(shownPlayerId);
        if(GameRoot.Game.gameState == GameManager.GameplayStates.Ended) {
            GameRoot.Game.Gameplay.PlayNextLevel();
        }
    }
}
